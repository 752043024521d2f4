/*
 * Runs one gameplay session. StartGame clears the static StopGame flag, unlocks the weapon slot
 * buttons bought in the garage and starts the player. While StopGame is false, Update spawns
 * traffic cars and weapon pickups on their own timers. Both spawners pick among three lane anchors
 * under Positions and share the last-used lane, so two spawns in a row never use the same lane.
 * The menu methods pause, resume or reload by toggling StopGame and the audio.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPManager : MonoBehaviour {
    public static GPManager instance;
    /// <summary>
    /// Static so traffic cars can read it. It starts true, so nothing moves before StartGame runs,
    /// and it survives scene reloads.
    /// </summary>
    public static bool StopGame = true;

    public Transform Player;
    public Transform PcCars, WeaponsPackages;
    public Transform Positions;
    public float RandomCarCreateTime = 2.5f;
    public float RandomWeaponCreateTime = 8f;
    public float OffestY = 5;

    public GameObject GamePlayMenu, WindowMenu;
    public bool CreateCars, ActiveRandomTime;
    public bool CreateWeapons, ActiveRandomWeaponTime;

    public Sprite ButtonNormalTexture;
    public Button BrakeButton, Slot1Button, Slot2Button, Slot3Button;
    public bool Button2Enable, Button3Enable;
    public float BrakeTimer;

    public string[] ListWeaponsPackages;

    float timerWeapon, timer;
    bool GameStoped;
    int oldCarPositionCreated;

    void Awake() {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        StartGame();
	}

    /// <summary>
    /// Every 2 seconds while running, this cuts the car spawn interval by 0.1, down to a floor of
    /// 0.3. From 2.5 that takes 22 steps, about 44 seconds. It reschedules itself even while the
    /// game is paused.
    /// </summary>
    void Timer_ChangeCreateCar() {
        if (RandomCarCreateTime > 0.3f && StopGame == false) {
            RandomCarCreateTime = RandomCarCreateTime - 0.1f;
            if (RandomCarCreateTime < 0.3f) RandomCarCreateTime = 0.3f;
        }
        Invoke("Timer_ChangeCreateCar", 2);
    }

    void StartGame() {
        StopGame = false;
        GameStoped = false;

        // A slot opens if it is set in the Inspector or bought in the garage, whose static flags
        // carry over from the menu scene.
        Button2Enable = Button2Enable || Garage_choseCar.extra_1 == "1";
        Button3Enable = Button3Enable || Garage_choseCar.extra_2 == "1";
        if (Button2Enable) {
            Slot2Button.interactable = true;
            Slot2Button.GetComponent<Image>().sprite = ButtonNormalTexture;
        }
        if (Button3Enable) {
            Slot3Button.interactable = true;
            Slot3Button.GetComponent<Image>().sprite = ButtonNormalTexture;
        }

        PlayerController.instance.StartGame();

        Invoke("Timer_ChangeCreateCar", 2);
    }
	
	// Update is called once per frame
	void Update () {
        if (StopGame == false)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OpenGamePlayMenu();
            }
            
            if (CreateCars == true)
            {
                CreateRandomCars();
            }

            if (CreateWeapons == true) {
                CreateRandomWeapons();
            }
        }
        else if (GameStoped == false) {
            // Reached when StopGame is raised without GameStoped, so the message is logged once.
            // OpenGamePlayMenu sets both flags, so pausing from the menu does not log.
            GameStoped = true;

            print("Stop game");
        }
	}

    void CreateRandomCars()
    {
        if (Time.time > timer)
        {
            float r = RandomCarCreateTime;
            if (ActiveRandomTime)
            {
                // The float overload of Random.Range picks a delay between 1 and the current
                // interval.
                r = Random.Range(1, RandomCarCreateTime);
            }

            timer = Time.time + r;

            // The integer Random.Range excludes its upper bound, so lanes are 0 to 2. The loop
            // redraws until the lane differs from the last spawn of either kind.
            int posNum = Random.Range(0, 3);
            while (posNum == oldCarPositionCreated)
            {
                posNum = Random.Range(0, 3);
            }

            oldCarPositionCreated = posNum;
            Vector3 pos =Positions.GetChild(posNum).transform.position;
            // Picks one of the Resources prefabs car0 to car29.
            int FilesNum = Random.Range(0,30);
            Transform carCreate = Instantiate(Resources.Load("Cars/car" + FilesNum, typeof(Transform))) as Transform;
            carCreate.parent = PcCars;
            // The car is placed OffestY ahead of the player on z, at the player's height and the
            // lane's x.
            carCreate.position = new Vector3(pos.x, Player.position.y, Player.position.z + OffestY);
        }
    }

    void CreateRandomWeapons() {
        if (Time.time > timerWeapon)
        {
            float r = RandomWeaponCreateTime;
            if (ActiveRandomWeaponTime)
            {
                r = Random.Range(1, RandomWeaponCreateTime);
            }

            timerWeapon = Time.time + r;

            int posNum = Random.Range(0, 3);
            while (posNum == oldCarPositionCreated)
            {
                posNum = Random.Range(0, 3);
            }

            oldCarPositionCreated = posNum;
            Vector3 pos = Positions.GetChild(posNum).transform.position;
            // ListWeaponsPackages needs at least one entry, or the index below fails.
            int FilesNum = Random.Range(0, ListWeaponsPackages.Length);
            Transform weaponCreate = Instantiate(Resources.Load("WeaponsPickUp/" + ListWeaponsPackages[FilesNum], typeof(Transform))) as Transform;
            weaponCreate.parent = WeaponsPackages;
            // Pickups use a fixed height of 1 and a fixed tilt rather than the player's height.
            weaponCreate.position = new Vector3(pos.x, 1, Player.position.z + OffestY);
            weaponCreate.eulerAngles = new Vector3(70, -180, 0);
        }
    }

    public void OpenGamePlayMenu() {
        GameStoped = true;
        StopGame = true;
        GetComponent<AudioSource>().Pause();
        PlayerController.instance.transform.GetComponent<AudioSource>().Pause();
        GamePlayMenu.SetActive(true);
        WindowMenu.SetActive(true);
    }

    /// <summary>
    /// Only the flags and audio are restored here; GPUIAnimation.ResumeGame hides the menu panels
    /// before calling this.
    /// </summary>
    public void ResumeGame() {
        GameStoped = false;
        StopGame = false;
        GetComponent<AudioSource>().Play();
        PlayerController.instance.transform.GetComponent<AudioSource>().Play();
    }

    public void ResetGame() {
        GameStoped = false;
        StopGame = false;
        // The flags are cleared before reloading the current scene by name, because StopGame is
        // static and would otherwise still be true in the new scene.
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void MainMenu() {
        Application.LoadLevel("MainMenu");
    }

    public void QuitGame() {
        Application.Quit();
    }
}
