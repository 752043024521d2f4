using UnityEngine;

public class PlayerController : MonoBehaviour {
    public static PlayerController instance;
    /// <summary>
    /// The car chosen in the garage; Garage_choseCar.PlayGame sets it before the race loads.
    /// </summary>
    public static int CarModelNumber = 1;

    // Copied in by the chosen car's CarProperties.
    public float MinSpeed, MaxSpeed, TurboSpeed, brakePower, TurboScore;
    public float speed;
    public int ScorePoints;

    void Awake() {
        instance = this;
    }

    public void StartGame() {
        // Only the chosen car among the children car1 to car6 is shown, so only its CarProperties
        // copies its tuning in.
        for (int x = 0; x < transform.childCount; x++) {
            Transform car = transform.GetChild(x);
            if (car.name.StartsWith("car")) {
                car.gameObject.SetActive(car.name == "car" + CarModelNumber);
            }
        }

        GetComponent<AudioSource>().Play();
    }

	// Update is called once per frame
	void Update () {
        if (GPManager.StopGame == false) {
            // Speed
            if (speed < MinSpeed) {
                speed = MinSpeed;
            }
            if (speed < MaxSpeed) {
                speed = speed + 0.3f;
            }

            // Move forward
            transform.position = transform.position + transform.forward * (speed) * Time.deltaTime;

            SpeedMeters.instance.actualspeedoMeterNeedleAngle = SpeedMeters.instance.NeedleZero + speed;
        }
	}
}
