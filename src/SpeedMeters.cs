/*
 * Draws a speedometer dial and a rotated needle with immediate-mode GUI on every OnGUI pass. Start
 * sets the needle size and starts the needle angle at NeedleZero. OnGUI places the dial relative
 * to the bottom of the screen, centres the needle on it and rotates it about its centre by
 * actualspeedoMeterNeedleAngle. That angle is public, so it can be changed from outside.
 */
using UnityEngine;

public class SpeedMeters : MonoBehaviour
{

	public static SpeedMeters instance;

	public Texture2D speedoMeter;
	public Vector2 speedoMeterPosition;
	public Texture2D speedoMeterNeedle;
	public Vector2 speedoMeterNeedleSize;
	public float speedoMeterNeedleAngle;
	public float actualspeedoMeterNeedleAngle;
	public Vector2 pivot;
	public Rect speedoMeterRect;
	public Rect speedoMeterNeedleRect;
	public float speedoMeterDimension = 1.0f;
	public int NeedleZero = 54;

	
	void Awake () {
		instance = this;
	}

	void Start ()
	{
		// These assignments replace inspector values. The OnGUI fallback to the texture size
		// applies only if the size later becomes zero.
		speedoMeterNeedleSize.x = 16;
		speedoMeterNeedleSize.y = 128;
		speedoMeterNeedleAngle = 48.8f;

		actualspeedoMeterNeedleAngle = NeedleZero;
	}
	
	void OnGUI ()
	{
		if (speedoMeter) 
		{
			float vSpeed = 0.0f;

			// GUI y grows downward, so y counts up from the bottom. With a screen height of 720, a
			// dial 200 high and position.y 10, y is 720 - 200 - 10 + 4 = 514.
			Rect speedoMeterRect = new Rect (speedoMeterPosition.x + vSpeed, Screen.height - speedoMeter.height - speedoMeterPosition.y + 4, speedoMeter.width * speedoMeterDimension, speedoMeter.height * speedoMeterDimension);
			GUI.DrawTexture (speedoMeterRect, speedoMeter);

			if (speedoMeterNeedle) 
			{
				if (speedoMeterNeedleSize == Vector2.zero) 
				{
					speedoMeterNeedleSize.x = speedoMeterNeedle.width;
					speedoMeterNeedleSize.y = speedoMeterNeedle.height;
				}

				// The needle is centred on the dial. A dial at x 20 and 200 wide, with a needle 16
				// wide at dimension 1, gives x = 20 + 100 - 8 = 112.
				speedoMeterNeedleRect = new Rect (speedoMeterRect.x + speedoMeterRect.width / 2 - speedoMeterNeedleSize.x * speedoMeterDimension * 0.5f, speedoMeterRect.y 					+ speedoMeterRect.height / 2 - speedoMeterNeedleSize.y * speedoMeterDimension * 0.5f, speedoMeterNeedleSize.x * speedoMeterDimension,
				                                  speedoMeterNeedleSize.y * speedoMeterDimension);
				pivot = new Vector2 (speedoMeterNeedleRect.xMin + speedoMeterNeedleRect.width * 0.5f, speedoMeterNeedleRect.yMin + speedoMeterNeedleRect.height * 0.5f);

				// RotateAroundPivot changes GUI.matrix, so restoring it keeps later GUI drawing
				// unrotated.
				Matrix4x4 lastMatrix = GUI.matrix;
				GUIUtility.RotateAroundPivot (actualspeedoMeterNeedleAngle, pivot);
				GUI.DrawTexture (speedoMeterNeedleRect, speedoMeterNeedle);
				GUI.matrix = lastMatrix;
			}
		}
	}
}
