/*
 * Drives a traffic car forward at a rising speed while the game runs, and removes it once the
 * player is 15 units past it. It may drop one bomb when a raycast finds something above it. Damage
 * lowers Health until the car explodes and awards score.
 */
using UnityEngine;

public class PCController : MonoBehaviour {
    public bool Stop;

    public int Health = 15;
    public float MaxSpeed = 30, speed = 20;

    public Transform Explosion, Bomb;

    int EarnCoins = 10;
    Transform playerCar;

    bool ThrowBomb;

    // Use this for initialization
    void Start() {
        
	}
	
    // Get Damage -------------------------------------
    void GetDamage(int damage) {
        // Health starts at 15, so three hits of 5 destroy the car and add EarnCoins (10) to the
        // score.
        Health = Health - damage;
        if (Health > 0) {
        }else {
            // Explsion
            if (Explosion != null) {
                Instantiate(Explosion, transform.position, Quaternion.identity);
            }

            // Score ...
            PlayerController.instance.ScorePoints += EarnCoins;

            // Destroy ...
            Destroy(gameObject); 
        }
    }

    // Explosion --------------------------------------
    void ExplosionNow() {
        if (Explosion != null)
        {
            Instantiate(Explosion, transform.position, Quaternion.identity);
        }
    }

	// Update is called once per frame
	void Update () {
        // Cars parented under an object tagged Player stay still, and every car needs a parent for
        // this check.
        if (Stop == false && GPManager.StopGame == false && transform.parent.tag != "Player") {

            // Speed
            if (speed < MaxSpeed) {
                // Speed rises 0.3 per frame, not per second, so going from 20 to 30 takes 34
                // frames and ends at about 30.2.
                speed = speed + 0.3f;
            }

            // Move forward
            transform.position = transform.position + transform.forward * (speed) * Time.deltaTime;

            if (playerCar != null)
            {
                if (playerCar.position.z > transform.position.z + 15.0f)
                {
                    // Destroy ...
                    Destroy(gameObject);
                }
            } else if(GameObject.FindWithTag("Player")) {
                playerCar = GameObject.FindWithTag("Player").transform;
            }
                
            // Bomb --------------
            RaycastHit hit;
            // The ThrowBomb flag allows each car one attempt.
            if (ThrowBomb == false && Physics.Raycast(transform.position, Vector3.up, out hit, 5))
            {
                ThrowingBomb();
            }
        }
	}

    void ThrowingBomb() {
        ThrowBomb = true;
        // The bomb chance grows with score. allPoints is ScorePoints/100 rounded and capped at 4,
        // and a bomb drops only when rand is 0. A score of 0 gives 1 in 6, 300 gives 1 in 3, and
        // 400 or more gives 1 in 2.
        int allPoints = (int)Mathf.Round(PlayerController.instance.ScorePoints / 100.0F);
        if (allPoints > 4) {
            allPoints = 4;
        }
        int rand = Random.Range(0, 6 - allPoints);
        if (rand <= 0)
        {
            Transform bomb = Instantiate(Bomb, transform.position, Quaternion.FromToRotation(Vector3.forward, -Vector3.up)) as Transform;
            bomb.position = new Vector3(transform.position.x, 0.7f, transform.position.z - 1.0f);
            bomb.eulerAngles = new Vector3(-90, 180, 0);
        }
    }

}
