/*
 * Copies per-car tuning values set in the Inspector into the PlayerController and GPManager
 * singletons at Start, so whichever car object is present decides the speeds, braking, turbo and
 * brake timer for the run.
 */
using UnityEngine;

public class CarProperties : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        PlayerController.instance.MinSpeed = MinSpeed;
        PlayerController.instance.MaxSpeed = MaxSpeed;
        PlayerController.instance.TurboSpeed = TurboSpeed;

        PlayerController.instance.brakePower = brakePower;
        PlayerController.instance.TurboScore = TurboScore;

        GPManager.instance.BrakeTimer = BrakeTimer;
    }

    public float MinSpeed = 35f;
    public float MaxSpeed = 100f;
    public float TurboSpeed = 300f;
    public float brakePower = 10f;
    public float TurboScore = 5f;
    public float BrakeTimer = 5f;
}
