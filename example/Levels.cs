// Unity's part: the two levels the scripts load by name, wired as the inspector would, and the
// prefabs under Resources. The art is blank named placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.Load after the old scene is cleared. The objects it makes join
/// Engine.Scene as they are constructed, and Load wakes the root objects only after the builder
/// returns, so every field set here is in place before any Awake runs.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Must run before Engine.Load, whose dictionary lookup throws for a level name not registered
    /// here.
    /// </summary>
    public static void Register()
    {
        Engine.Levels["MainMenu"] = MainMenu;
        Engine.Levels["GamePlay"] = GamePlay;
    }

    /// <summary>
    /// Parenting through Transform.parent keeps the world position, so a new object stays at the
    /// origin whatever its parent's position. An inactive object is skipped by Wake, so its
    /// behaviours get no Awake until it is turned on.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        if (!active) g.SetActive(false);
        return g;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();
    static Texture2D Tex(string name, int size = 64) => new Texture2D(size, size) { name = name };

    static void MainMenu()
    {
        var manager = Add<MainMenu_Manager>("MainMenu");
        var menu = Obj("Menu");
        // The garage starts off, so its Garage_choseCar gets Awake and Start only after a
        // SetActive(true) click shows it.
        var garage = Obj("ChooseCar", null, false);
        // Indexes the language lists below, which all keep the same order (English, Arabic,
        // Chinese), as the flag icons do.
        manager.DefaultLanguage = 0;
        manager.LoadingScreen = Obj("LoadingScreen", null, false);
        manager.AppRating = new MainMenu_Manager.RateApp {
            HideMessage = 3, MarketLink = "market://details?id=", PackageName = "com.example.racecars", UIText = Obj("RateText") };
        manager.LanguageButton = new MainMenu_Manager.LanguagesButtonIcons {
            UIImage = Add<RawImage>("LanguageButton", menu.transform), Icons = new List<Texture2D> { Tex("flag_en"), Tex("flag_ar"), Tex("flag_cn") } };
        manager.TutorialWindow = new MainMenu_Manager.Tutorials {
            ImagePrev = Add<RawImage>("TutorialImage"), IndexPageUI = Add<Text>("TutorialPage"),
            Images = Enumerable.Range(1, 4).Select(i => Tex("tutorial" + i)).ToArray() };
        manager.MenuItem = new List<MainMenu_Manager.MenuItems> {
            Item("Play", menu, "Play", "العب", "开始"),
            Item("Garage", menu, "Garage", "المرآب", "车库"),
            Item("NewGame", menu, "Start a new game", "ابدأ لعبة جديدة الآن", "开始 新 的 游戏") };
        var label = Add<ChangeLanguage>("LanguageLabel", menu.transform);
        label.gameObject.AddComponent<Text>();
        label.Languages = new List<string> { "Language", "اللغة", "语言" };

        var cars = Obj("Cars", garage.transform);
        cars.transform.position = new Vector3(0, -2.5f, 5);
        // Six models, car1 to car6, with only car1 shown. They are created after Cars is moved, so
        // they stay at the origin because Obj keeps world positions.
        for (int i = 1; i <= 6; i++) Obj("car" + i, cars.transform, i == 1);
        var g = garage.AddComponent<Garage_choseCar>();
        g.ExtraSlot2Block = Obj("ExtraSlot2Block", garage.transform);
        g.MainMenuObj = menu;
        g.ChoseCaeMenuObj = garage;
        g.No_Enough_Coins_Window = Obj("NoEnoughCoins", garage.transform, false);
        g.AlreadyPurchased_Window = Obj("AlreadyPurchased", garage.transform, false);
        g.RightChangeCarButton = Add<Button>("Right", garage.transform);
        g.LeftChangeCarButton = Add<Button>("Left", garage.transform);
        g.LeftChangeCarButton.interactable = false;
        g.PlayButton = Add<Button>("PlayCar", garage.transform);
        g.Panel_Buy = Obj("BuyPanel", garage.transform, false);
        g.Car_Coins = Add<Text>("CarPrice", g.Panel_Buy.transform);
        g.User_Coins1 = Add<Text>("Coins1", garage.transform);
        g.User_Coins2 = Add<Text>("Coins2", garage.transform);
        g.DetailsCar = Add<RawImage>("Details", garage.transform);
        g.Cars = cars.transform;
        // Positions, detail images and prices each hold six entries, one per car in order, and the
        // positions step by 4.
        g.CarsPosition = new float[] { 0, -4, -8, -12, -16, -20 };
        g.CarsDetailsImage = Enumerable.Range(1, 6).Select(i => Tex("details_car" + i)).ToArray();
        g.CarCash = new[] { "0", "1000", "2500", "4000", "6000", "8000" };
        g.changespeed = 8;

        Obj("Share").AddComponent<ShareTextWithImage>();
        Add<InputField>("ShareInput").text = "Beat my score!";
        var ads = Add<StartApp_Ads>("Ads");
        ads.ShowBanner = true;
        ads.CheckInternetWindow = Obj("InternetNotice", null, false);
        ads.SendMessageVideoCompleted = garage.transform;
        ads.MessageVideoCompleted = "GetCoins";
        Add<StartAppBackPlugin>("Back");
    }

    static MainMenu_Manager.MenuItems Item(string name, GameObject parent, params string[] texts) =>
        new MainMenu_Manager.MenuItems { ItemTitle = name, UIItem = Add<Text>(name, parent.transform), Languages = texts.ToList() };

    static void GamePlay()
    {
        // Engine.Asset takes Explosion and Bomb out of the scene at once, so they are neither
        // updated nor found by name, though each car keeps their transforms.
        var explosion = Obj("Explosion");
        Engine.Asset("Explosion", explosion);
        var bomb = Obj("Bomb");
        Engine.Asset("Bomb", bomb);
        // Thirty car prefabs, Cars/car0 to Cars/car29, are made for Resources.Load. Being out of
        // the scene, their PCController gets no Awake until Instantiate copies one and wakes the
        // copy.
        for (int i = 0; i < 30; i++)
        {
            var car = Add<PCController>("car" + i);
            car.Explosion = explosion.transform;
            car.Bomb = bomb.transform;
            Engine.Asset("Cars/car" + i, car.gameObject);
        }
        var weapons = new[] { "MachineGun", "Rocket", "Mine" };
        // Pickup paths use the same names as ListWeaponsPackages, so each listed name finds a
        // prefab at WeaponsPickUp/ plus the name.
        foreach (var w in weapons) Engine.Asset("WeaponsPickUp/" + w, Obj(w));

        var gp = Add<GPManager>("GPManager");
        gp.gameObject.AddComponent<AudioSource>().Play();
        var player = Obj("Player");
        player.tag = "Player";
        player.AddComponent<PlayerController>();
        player.AddComponent<AudioSource>();
        // Six inactive bodies, car1 to car6, that PlayerController.StartGame chooses from by
        // CarModelNumber. car1 gets MinSpeed 35, MaxSpeed 100 and BrakeTimer 5, and car6 gets 60,
        // 200 and 10.
        for (int i = 1; i <= 6; i++)
        {
            var tuning = Obj("car" + i, player.transform, false).AddComponent<CarProperties>();
            tuning.MinSpeed = 30 + 5 * i;
            tuning.MaxSpeed = 80 + 20 * i;
            tuning.BrakeTimer = 4 + i;
        }
        // With the player at the origin, this box sits at (0, 3, 60) and moves with the player.
        // For Physics.Raycast it spans x -6 to 6, y 2.5 to 3.5 and z 50 to 70.
        var sky = Add<BoxCollider>("Bridge", player.transform);
        sky.transform.position = new Vector3(0, 3, 60);
        sky.size = new Vector3(12, 1, 20);
        gp.Player = player.transform;
        gp.PcCars = Obj("PcCars").transform;
        gp.WeaponsPackages = Obj("Pickups").transform;
        gp.Positions = Obj("Positions").transform;
        for (int i = 0; i < 3; i++) Obj("Lane" + i, gp.Positions).transform.position = new Vector3(3 * i - 3, 0, 0);
        gp.OffestY = 60;
        gp.CreateCars = gp.CreateWeapons = true;
        gp.ButtonNormalTexture = new Sprite { name = "button_normal" };
        // Brake and Slot1 start usable, while Slot2 and Slot3 start locked and get the locked
        // sprite.
        gp.BrakeButton = SlotButton("Brake", true);
        gp.Slot1Button = SlotButton("Slot1", true);
        gp.Slot2Button = SlotButton("Slot2", false);
        gp.Slot3Button = SlotButton("Slot3", false);
        gp.ListWeaponsPackages = weapons;

        // The window is a child of the pause menu, so both must be on before GPUIAnimation or
        // GamePlayMenuManager gets Awake.
        var pause = Obj("PauseMenu", null, false);
        var window = Obj("Window", pause.transform, false);
        gp.GamePlayMenu = pause;
        gp.WindowMenu = window;
        var animation = pause.AddComponent<GPUIAnimation>();
        pause.AddComponent<Animation>();
        animation.GamePlayManager = pause;
        animation.Window_menu = window;
        var menu = window.AddComponent<GamePlayMenuManager>();
        menu.SendMessageToObject = gp.transform;
        menu.MenuItem = new List<GamePlayMenuManager.MenuItems> {
            new GamePlayMenuManager.MenuItems { ItemTitle = "Resume", UiItem = Add<Text>("Resume", window.transform), Languages = new List<string> { "Resume", "استئناف", "继续" } },
            new GamePlayMenuManager.MenuItems { ItemTitle = "Quit", UiItem = Add<Text>("ToMenu", window.transform), Languages = new List<string> { "Back to the menu", "عودة إلى القائمة الرئيسية", "返回 主 菜单 吧" } } };

        var meter = Add<SpeedMeters>("SpeedMeters");
        meter.speedoMeter = Tex("dial", 256);
        meter.speedoMeterPosition = new Vector2(20, 10);
        meter.speedoMeterNeedle = new Texture2D(16, 128) { name = "needle" };
    }

    static Button SlotButton(string name, bool interactable)
    {
        var b = Add<Button>(name);
        b.interactable = interactable;
        b.gameObject.AddComponent<Image>().sprite = new Sprite { name = interactable ? "button_normal" : "button_locked" };
        return b;
    }
}
