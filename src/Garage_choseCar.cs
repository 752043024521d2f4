/*
 * Runs the garage scene. Start loads the save string into static fields. The arrow buttons step
 * CarNum through six cars and slide the Cars row over several frames. The purchase methods spend
 * coins, set ownership flags and save. The statics outlive the scene, so GPManager reads the slot
 * flags during gameplay, and PlayGame hands the chosen car over through PlayerController.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garage_choseCar : MonoBehaviour {

    public static Garage_choseCar instance;

    public GameObject ExtraSlot2Block, MainMenuObj, ChoseCaeMenuObj, No_Enough_Coins_Window, AlreadyPurchased_Window;
    public Button RightChangeCarButton;
    public Button LeftChangeCarButton;
    public Button PlayButton;

    public GameObject Panel_Buy;
    public Text Car_Coins;
    public Text User_Coins1;
    public Text User_Coins2;
    public RawImage DetailsCar;

    public Transform Cars;
    public  float[] CarsPosition;
    public Texture2D[] CarsDetailsImage;
    public string[] CarCash;
    public int CarNum = 1;
    int rightORleft = 1;

    public bool ChangeCarProgress;
    public float changespeed = 1;

    /// <summary>
    /// An ownership flag holds "1" once bought. Car 1 has no flag and is treated as always owned.
    /// </summary>
    public static string extra_1 = "0", extra_2 = "0", car2 = "0", car3 = "0", car4 = "0", car5 = "0", car6 = "0";
    public static int allCoins = 0;

    public string GameSave;

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        // Hides the ad banner if one was created earlier.
        if (StartApp_Ads.BannerCreated)
        {
            StartApp_Ads.instance.CallAd("hidebanner");
        }

        GameSave = PlayerPrefs.GetString("RCS_Save");
        if (GameSave != string.Empty && GameSave != null)
        {
            // The save holds eight pipe-separated fields: coins, car2 to car6, extra_1 and
            // extra_2. For example, "1200|1|0|0|0|0|1|0" means 1200 coins with car 2 and slot 1
            // owned.
            string[] SaverArray = GameSave.Split('|');
            allCoins = int.Parse(SaverArray[0]);
            car2 = SaverArray[1];
            car3 = SaverArray[2];
            car4 = SaverArray[3];
            car5 = SaverArray[4];
            car6 = SaverArray[5];
            extra_1 = SaverArray[6];
            extra_2 = SaverArray[7];
        }
        else
        {
            // With no save, every field resets; the rebuilt string reaches PlayerPrefs only when
            // SaveGame runs.
            allCoins = 0;
            car2 = "0";
            car3 = "0";
            car4 = "0";
            car5 = "0";
            car6 = "0";
            extra_1 = "0";
            extra_2 = "0";
            GameSave = allCoins + "|" + car2 + "|" + car3 + "|" + car4 + "|" + car5 + "|" + car6 + "|" + extra_1 + "|" + extra_2;
        }

        if (extra_1 == "1") {
            ExtraSlot2Block.SetActive(false);
        }

    }

    public void SaveGame() {
        GameSave = allCoins + "|" + car2 + "|" + car3 + "|" + car4 + "|" + car5 + "|" + car6 + "|" + extra_1 + "|" + extra_2;
        PlayerPrefs.SetString("RCS_Save", GameSave);
    }

    /// <summary>
    /// Refreshes both coin labels after a balance change and hides the slot lock once extra_1 is
    /// owned.
    /// </summary>
    public void GetCoins() {
        User_Coins1.text = allCoins.ToString();
        User_Coins2.text = allCoins.ToString();

        if (extra_1 == "1")
        {
            ExtraSlot2Block.SetActive(false);
        }
    }

    public void CheckAfterBoughtSomething()
    {
        GetCoins();
        Sale_Car();
    }

	// Update is called once per frame
	void Update () {
        // Escape on the car menu goes back to the main menu. While that menu is open, each frame
        // advances any slide in progress.
        if (Input.GetKeyDown(KeyCode.Escape) && ChoseCaeMenuObj.activeSelf) {
            MainMenuObj.SetActive(true);
            ChoseCaeMenuObj.SetActive(false);
        }

        if (ChoseCaeMenuObj.activeSelf) {
            ChangeCar();
        }
	}

    /// <summary>
    /// index is +1 for right or -1 for left and is kept in rightORleft for MoveCar. CarNum is
    /// clamped to 1 to 6: stepping left from 1 gives 0, which resets to 1, disables the left arrow
    /// and hides the buy panel.
    /// </summary>
    public void ChangeCarButton(int index) {
        if (ChangeCarProgress == false)
        {
            CarNum = CarNum + index;
            rightORleft = index;

            if (CarNum < 2) {
                CarNum = 1;
                LeftChangeCarButton.interactable = false;

                Panel_Buy.SetActive(false);
                PlayButton.interactable = true;
            } else if(CarNum > 1) {
                LeftChangeCarButton.interactable = true;
                Sale_Car();
            }

            if (CarNum > 5) {
                CarNum = 6;
                RightChangeCarButton.interactable = false;
            }else if (CarNum < 6) {
                RightChangeCarButton.interactable = true; 
            }

            // Shows the target car while the previous one stays visible during the slide;
            // MoveCarDone hides the rest afterwards.
            for (int x = 0; x < Cars.childCount; x++) {
                if (x == CarNum - 1) {
                    Cars.GetChild(x).gameObject.SetActive(true);
                }
             }

            DetailsCar.texture = CarsDetailsImage[CarNum - 1];

            ChangeCarProgress = true;
        }


    }

    void ChangeCar() {
        if (ChangeCarProgress) {
            MoveCar();
        }
    }

    /// <summary>
    /// Moves the whole Cars row along x at changespeed units per second until it passes the
    /// CarsPosition target: right steps move toward negative x, left steps toward positive x. If
    /// the target already lies on the far side, the next frame ends the slide.
    /// </summary>
    void MoveCar() { 

        if (rightORleft == 1) {
            if (Cars.transform.position.x >= CarsPosition[CarNum - 1])
            {
                Cars.transform.position -= new Vector3(changespeed * Time.deltaTime, 0, 0);
            }
            else
            {
                MoveCarDone();
            }
        } else if(rightORleft == -1) {
            if (Cars.transform.position.x <= CarsPosition[CarNum - 1])
            {
                Cars.transform.position += new Vector3(changespeed * Time.deltaTime, 0, 0);
            }
            else
            {
                MoveCarDone();
            }
        }

    }
 
    void MoveCarDone() {
        ChangeCarProgress = false;
        // Snaps exactly onto the target, removing the overshoot from the last frame's step, at a
        // fixed y and z.
        Cars.transform.position = new Vector3(CarsPosition[CarNum - 1],-2.5f ,5);

        for (int x = 0; x < Cars.childCount; x++) {
            // Children are matched by name, so they must be named car1 to car6.
            if (Cars.GetChild(x).name != "car" + CarNum) {
                Cars.GetChild(x).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// An unowned car from 2 to 6 shows its CarCash price and disables Play; car 1 and owned cars
    /// hide the buy panel.
    /// </summary>
    void Sale_Car() {
        if (((car2 == "0" && CarNum == 2) || (car3 == "0" && CarNum == 3) ||
            (car4 == "0" && CarNum == 4) || (car5 == "0" && CarNum == 5) || (car6 == "0" && CarNum == 6))) {
            PlayButton.interactable = false;

            Car_Coins.text = CarCash[CarNum - 1];
            Panel_Buy.SetActive(true);
        }else {
            PlayButton.interactable = true;
            Panel_Buy.SetActive(false);
        }
    }

    public void Buy_This_Car() {
       
        // The price is compared with float.Parse but subtracted with int.Parse, so CarCash entries
        // must be integer strings. For example, 1200 coins buying a "1000" car leaves 200, sets
        // the car's flag, saves and refreshes the panel.
        if (allCoins >= float.Parse(CarCash[CarNum - 1])) {
            allCoins -= int.Parse(CarCash[CarNum - 1]);

            if (CarNum == 2)
            {
                car2 = "1"; //Car 2
            }
            else if (CarNum == 3) {
                car3 = "1"; //Car 3
            }else if (CarNum == 4) {
                car4 = "1"; //Car 4
            }else if (CarNum == 5) {
                car5 = "1"; //Car 5
            }else if (CarNum == 6) {
                car6 = "1"; //Car 6
            }
            SaveGame();
            CheckAfterBoughtSomething();
        }else {
            No_Enough_Coins_Window.SetActive(true);
        }

    }

    /// <summary>
    /// Each extra weapon slot costs 5000 coins.
    /// </summary>
    int ExtrnalSlotPrice = 5000;
    public void BuyExtraWeaponsSlot(int slot) {
        if (slot == 1 && extra_1 == "0")
        {
            if (allCoins >= ExtrnalSlotPrice)
            {
                allCoins -= ExtrnalSlotPrice;
                if (allCoins < 0)
                {
                    allCoins = 0;
                }
                extra_1 = "1";

                SaveGame();
                GetCoins();
            }
            else
            {
                No_Enough_Coins_Window.SetActive(true);
            }
        }
        else if (slot == 1) {
            AlreadyPurchased_Window.SetActive(true);
        }


        if (slot == 2 && extra_2 == "0")
        {
            if (allCoins >= ExtrnalSlotPrice)
            {
                allCoins -= ExtrnalSlotPrice;
                if (allCoins < 0)
                {
                    allCoins = 0;
                }
                // Buying slot 2 also marks slot 1 as owned, so this one purchase opens both slots.
                extra_1 = "1";
                extra_2 = "1";

                SaveGame();
                GetCoins();
            }
            else
            {
                No_Enough_Coins_Window.SetActive(true);
            }
        } else if (slot == 2) {
            AlreadyPurchased_Window.SetActive(true);
        }

    }

    public void PlayGame() {
        // The chosen car reaches the gameplay scene through this static field.
        PlayerController.CarModelNumber = CarNum;
        Application.LoadLevel("GamePlay");
    }
}
