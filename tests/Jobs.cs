// One test a job of shared/design.md, through the example's levels and console lines, then the rules
// that the jobs rest on. The engine stand-in is one, so the tests run one at a time.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh instance, so the constructor runs before every test and Dispose after it.
/// The game keeps its state in statics and prefs that live across tests, so the constructor puts
/// that state back to a known start each time.
/// </summary>
public class Jobs : System.IDisposable
{
    /// <summary>
    /// Console output from the game is captured here, so tests can look for the lines it logs, such
    /// as opened URLs, intent calls and ad calls.
    /// </summary>
    readonly StringWriter printed = new StringWriter();
    /// <summary>
    /// Holds the real console writer so Dispose can hand output back to it.
    /// </summary>
    readonly TextWriter console = System.Console.Out;

    public Jobs()
    {
        // Prefs are cleared before Program.Start, so the game starts with no save. Tests that need
        // a save pass one to OpenGarage, which stores it and starts again.
        PlayerPrefs.DeleteAll();
        // A fixed seed makes the enemy lanes, pickups and bomb rolls the same on every run. The
        // bomb tests still assert ranges rather than exact counts.
        Random.InitState(7);
        // Job19 leaves timeScale at 0 through PauseGame 0. Without this reset the next test would
        // start frozen.
        Time.timeScale = 1;
        // Job06 and Job22 set HasQuit, so it is cleared before each test.
        Engine.HasQuit = false;
        // The chosen car is static and carries over into the next race. It is reset so a car
        // picked in one test, such as car3 in Job12, does not appear in another.
        PlayerController.CarModelNumber = 1;
        // Proxy sets http_proxy and its Dispose does not clear it. Clearing it here keeps later
        // tests from sending requests to a stopped listener.
        System.Environment.SetEnvironmentVariable("http_proxy", null);
        // Output is redirected before Start, so the startup lines (ad init, banner, full-page
        // load) checked by Job20 and Job22 land in printed.
        System.Console.SetOut(printed);
        Program.Start();
    }

    public void Dispose() => System.Console.SetOut(console);

    /// <summary>
    /// Lines run in order. As used here they take the forms "click &lt;object&gt; &lt;method&gt;
    /// [arg]", "frames &lt;n&gt;", "key Escape" and "gui &lt;label&gt;".
    /// </summary>
    static void Do(params string[] lines) { foreach (var line in lines) Program.Step(line); }
    static T Get<T>(string name) => Program.Find(name).GetComponent<T>();
    static bool Active(string name) => Program.Find(name).activeSelf;
    static string Text(string name) => Get<Text>(name).text;

    /// <summary>
    /// The save is a '|' separated string. Job10 and the save rule show its layout: coins first,
    /// then car2 to car6, then extra_1 and extra_2. For example, buying car2 for 1000 turns
    /// "3000|0|0|0|0|0|0|0" into "2000|1|0|0|0|0|0|0".
    /// </summary>
    static void OpenGarage(string save = null)
    {
        // The save is written before Program.Start so the new start reads it. Without a save, the
        // current state is reused.
        if (save != null) { PlayerPrefs.SetString("RCS_Save", save); Program.Start(); }
        Do("click Menu SetActive false", "click ChooseCar SetActive true", "frames 1", "click ChooseCar GetCoins");
    }

    /// <summary>
    /// Job06 calls this without opening the garage, so PlayGame also works straight from the main
    /// menu. The level name is checked here, so a failed load is reported at this point and not
    /// later.
    /// </summary>
    static void Race(string save = null)
    {
        if (save != null) OpenGarage(save);
        Do("click ChooseCar PlayGame", "frames 2");
        Assert.Equal("GamePlay", Application.loadedLevelName);
    }

    /// <summary>Forty enemy cars under the bridge, one frame: how many bombs they drop.</summary>
    static int BombsUnderTheBridge(int score)
    {
        // The score is set before the cars are spawned because the bomb chance depends on it.
        // Job16 expects about one car in six at 0 points, and the cap rule expects one in two at a
        // high score.
        PlayerController.instance.ScorePoints = score;
        var prefab = Resources.Load("Cars/car0", typeof(Transform));
        // The cars are parented under PcCars, the parent the game and these tests use for enemy
        // cars. Each one is placed 60 units ahead on the z axis.
        for (int i = 0; i < 40; i++)
            ((Transform)Object.Instantiate(prefab, new Vector3(0, 0, 60), Quaternion.identity)).parent = GPManager.instance.PcCars;
        // Bombs already in the scene are counted first, so only the ones dropped in the next frame
        // are returned.
        int before = Bombs();
        // Over one frame each of the 40 cars gets a single roll. At one in two that is about 20
        // bombs, and at one in six about 7.
        Do("frames 1");
        return Bombs() - before;
    }

    /// <summary>
    /// Instantiate names a copy after its prefab with "(Clone)" appended, so this counts live bomb
    /// instances.
    /// </summary>
    static int Bombs() => Engine.Scene.Count(g => g.name == "Bomb(Clone)");

    /// <summary>
    /// Returns a snapshot of the direct children. Job17 compares two snapshots to show that no car
    /// was added or removed while paused.
    /// </summary>
    static List<Transform> Children(string name)
    {
        var t = Program.Find(name).transform;
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
    }

    /// <summary>
    /// Added to a scene object so that NextLevel or GetCoins, when called by name on that object,
    /// are counted. Both methods are private and reached only by name.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public int calls;
        void NextLevel() => calls++;
        void GetCoins() => calls++;
    }

    /// <summary>A loopback proxy that answers every request with Status and counts them.</summary>
    sealed class Proxy : System.IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back when the proxy address is
        /// set.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Requests is incremented on the accept loop's thread through Interlocked. Status is read
        /// for each reply, so Job21 can switch it to 503 while the loop runs.
        /// </summary>
        public int Requests, Status = 200;

        public Proxy()
        {
            listener.Start();
            // Points http_proxy at this listener, so the game's HTTP requests arrive here.
            System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            // Serves one connection at a time until the listener is stopped.
            Task.Run(async () =>
            {
                while (true)
                {
                    using var client = await listener.AcceptTcpClientAsync();
                    var stream = client.GetStream();
                    // Only the arrival of a request is counted. Its content, read as up to 8192
                    // bytes, is ignored.
                    await stream.ReadAsync(new byte[8192]);
                    Interlocked.Increment(ref Requests);
                    // Content-Length 0 and Connection: close end the reply at once. The using
                    // declaration closes the client after it is sent.
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 " + Status + " X\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                }
            });
        }

        public void Dispose() => listener.Stop();
    }

    /// <summary>
    /// Choosing language 1 switches the flag and menu labels. The restart at the end shows that the
    /// choice is kept across a new start.
    /// </summary>
    [Fact]
    public void Job01_LanguageOfTheMainMenu()
    {
        Assert.Equal("Play", Text("Play"));
        Do("click MainMenu ChoseLanguage 1");
        Assert.Equal("flag_ar", Get<RawImage>("LanguageButton").texture.name);
        Assert.Equal("\uFE90\uFECC\uFEDF\uFE8D", Text("Play"));
        Assert.Equal("\n" + ArabicFixer.Fix("ابدأ لعبة جديدة الآن"), Text("NewGame"));
        // In Arabic the NewGame label gets a leading line break and a line spacing of -1.
        Assert.Equal(-1, Get<Text>("NewGame").lineSpacing);
        Assert.Equal(ArabicFixer.Fix("اللغة"), Text("LanguageLabel"));
        Program.Start();
        Assert.Equal("\uFE90\uFECC\uFEDF\uFE8D", Text("Play"));
    }

    /// <summary>
    /// Quality is level 2 with empty prefs. Setting 0 survives a restart.
    /// </summary>
    [Fact]
    public void Job02_GraphicsQuality()
    {
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Do("click MainMenu SetQuality 0");
        Program.Start();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// Pages wrap both ways: -1 from page 1 goes to 4/4, and +1 from 4 goes back to 1/4.
    /// </summary>
    [Fact]
    public void Job03_TutorialPagesWrapRound()
    {
        Assert.Equal("1/4", Text("TutorialPage"));
        Do("click MainMenu Change_Tutorial_Page -1");
        Assert.Equal("4/4", Text("TutorialPage"));
        Assert.Equal("tutorial4", Get<RawImage>("TutorialImage").texture.name);
        Do("click MainMenu Change_Tutorial_Page 1");
        Assert.Equal("1/4", Text("TutorialPage"));
    }

    [Fact]
    public void Job04_StartALevel()
    {
        // After 5 frames the loading screen is up and LevelNum is 1, but the level is still
        // MainMenu. Two more frames load GamePlay.
        Do("click MainMenu StartOver GamePlay", "frames 5");
        Assert.True(Active("LoadingScreen"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNum"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Do("frames 2");
        Assert.Equal("GamePlay", Application.loadedLevelName);
        // ContinuePlaying from the menu reaches GamePlay within 7 frames.
        Do("click GPManager MainMenu", "frames 1", "click MainMenu ContinuePlaying GamePlay", "frames 7");
        Assert.Equal("GamePlay", Application.loadedLevelName);
    }

    [Fact]
    public void Job05_RateTextHides()
    {
        // The rate text is shown by frame 170 and hidden by frame 185.
        Do("frames 170");
        Assert.True(Active("RateText"));
        Do("frames 15");
        Assert.False(Active("RateText"));
    }

    [Fact]
    public void Job06_LinksAndQuit()
    {
        Do("click MainMenu RateTheApp", "click MainMenu CompanySite", "click MainMenu Facebook", "click MainMenu PrivacyPolicy");
        // The four menu links are asserted as consecutive lines, in click order.
        Assert.Contains("OpenURL market://details?id=com.example.racecars\nOpenURL http://www.studio.example/\n" +
            "OpenURL https://www.facebook.com/ExampleStudioPage/\nOpenURL http://www.studio.example/Privacy_Policy/privacy_policy_en.html", printed.ToString());
        Do("click MainMenu AppQuit");
        Assert.True(Engine.HasQuit);
        // Cleared so the in-race QuitGame is checked on its own.
        Engine.HasQuit = false;
        Race();
        Do("click GPManager QuitGame");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void Job07_Share()
    {
        // Three share calls: the game link, a text from the ShareInput field, and an image path
        // with text.
        Do("click MainMenu btn_ShareGameLink", "click Share Btn_ShareTextOnly ShareInput", "click Share Btn_ShareImageWithText /sdcard/shot.jpg");
        var lines = printed.ToString();
        Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, Race Cars Shooting\nmarket://details?id=com.example.racecars)", lines);
        Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, Beat my score!)", lines);
        Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse(/sdcard/shot.jpg))", lines);
        Assert.Contains("android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", lines);
        // Exactly three chooser launches, one for each share call.
        Assert.Equal(3, lines.Split('\n').Count(l => l.StartsWith("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser(")));
    }

    [Fact]
    public void Job08_GarageSaveAndCoins()
    {
        // The banner exists from startup. Opening the garage removes it and logs the removal.
        Assert.True(StartApp_Ads.BannerCreated);
        // The seventh field (extra_1) is 1, which hides ExtraSlot2Block. 12000 coins show in both
        // coin labels.
        OpenGarage("12000|0|0|0|0|0|1|0");
        Assert.Equal("12000", Text("Coins1"));
        Assert.Equal("12000", Text("Coins2"));
        Assert.False(Active("ExtraSlot2Block"));
        Assert.False(StartApp_Ads.BannerCreated);
        Assert.Contains("StartApp removeBanner", printed.ToString());
    }

    [Fact]
    public void Job09_BrowseCars()
    {
        OpenGarage();
        // Moving to car 2 enables Left. Car 2 is not owned, so the buy panel shows its price of
        // 1000 and PlayCar is disabled.
        Do("click ChooseCar ChangeCarButton 1");
        Assert.True(Get<Button>("Left").interactable);
        Assert.Equal("details_car2", Get<RawImage>("Details").texture.name);
        Assert.True(Active("BuyPanel"));
        Assert.Equal("1000", Text("CarPrice"));
        Assert.False(Get<Button>("PlayCar").interactable);
        // After 40 frames the row of cars has slid to x = -4. Car n sits at -4 × (n − 1), so car 6
        // is at -20, as the car number rule checks.
        Do("frames 40");
        Assert.Equal(-4f, Program.Find("Cars").transform.position.x);
        Assert.Equal(new[] { "car2" }, Children("Cars").Where(c => c.gameObject.activeSelf).Select(c => c.name));
    }

    [Fact]
    public void Job10_BuyACar()
    {
        OpenGarage("3000|0|0|0|0|0|0|0");
        // 3000 − 1000 leaves 2000, and field two (car2) becomes 1. The buy panel closes and
        // PlayCar is enabled.
        Do("click ChooseCar ChangeCarButton 1", "frames 40", "click ChooseCar Buy_This_Car");
        Assert.Equal("2000|1|0|0|0|0|0|0", PlayerPrefs.GetString("RCS_Save"));
        Assert.Equal("2000", Text("Coins1"));
        Assert.False(Active("BuyPanel"));
        Assert.True(Get<Button>("PlayCar").interactable);
        // With 2000 coins car3 cannot be bought. The notice appears and the save is unchanged.
        Do("click ChooseCar ChangeCarButton 1", "frames 40", "click ChooseCar Buy_This_Car");
        Assert.True(Active("NoEnoughCoins"));
        Assert.Equal("2000|1|0|0|0|0|0|0", PlayerPrefs.GetString("RCS_Save"));
    }

    [Fact]
    public void Job11_ExtraWeaponSlots()
    {
        // Slot 1 with 1000 coins fails. Slot 2 with 6000 leaves 1000 and sets both extra fields,
        // so slot 2 costs 5000 and grants slot 1 as well.
        OpenGarage("1000|0|0|0|0|0|0|0");
        Do("click ChooseCar BuyExtraWeaponsSlot 1");
        Assert.True(Active("NoEnoughCoins"));
        OpenGarage("6000|0|0|0|0|0|0|0");
        Do("click ChooseCar BuyExtraWeaponsSlot 2");
        Assert.Equal("1000|0|0|0|0|0|1|1", PlayerPrefs.GetString("RCS_Save"));
        Assert.False(Active("ExtraSlot2Block"));
        Do("click ChooseCar BuyExtraWeaponsSlot 1");
        Assert.True(Active("AlreadyPurchased"));
        // In the race both bought slots are usable and shown with the normal sprite.
        Race();
        foreach (var slot in new[] { "Slot2", "Slot3" })
        {
            Assert.True(Get<Button>(slot).interactable);
            Assert.Equal("button_normal", Get<Image>(slot).sprite.name);
        }
    }

    [Fact]
    public void Job12_PlayTheChosenCar()
    {
        // Field three marks car3 as owned. Two steps right select it, and the race shows only car3
        // under Player, with its speeds and brake timer.
        OpenGarage("0|0|1|0|0|0|0|0");
        Do("click ChooseCar ChangeCarButton 1", "frames 40", "click ChooseCar ChangeCarButton 1", "frames 40");
        Race();
        Assert.Equal(new[] { "car3" }, Children("Player").Where(c => c.gameObject.activeSelf && c.name.StartsWith("car")).Select(c => c.name));
        Assert.Equal(45, PlayerController.instance.MinSpeed);
        Assert.Equal(140, PlayerController.instance.MaxSpeed);
        Assert.Equal(7, GPManager.instance.BrakeTimer);
    }

    [Fact]
    public void Job13_EscapeLeavesTheGarage()
    {
        OpenGarage();
        // Escape in the garage hides ChooseCar and shows Menu again after one frame.
        Do("key Escape", "frames 1");
        Assert.True(Active("Menu"));
        Assert.False(Active("ChooseCar"));
    }

    [Fact]
    public void Job14_Race()
    {
        // Two frames into the race the player's speed is 35.3. One enemy starts 59 to 60 units
        // ahead in one of the lanes -3, 0 or 3.
        Race();
        var player = PlayerController.instance;
        var car = Children("PcCars").Single();
        Assert.Equal(35.3f, player.speed, 3);
        Assert.InRange(car.position.z - player.transform.position.z, 59, 60);
        Assert.Contains(car.position.x, new[] { -3f, 0f, 3f });
        // After 60 frames the enemy drives at about 30 and is still ahead of the player.
        Do("frames 60");
        Assert.InRange(car.GetComponent<PCController>().speed, 30, 30.3f);
        Assert.True(car.position.z > player.transform.position.z);
        // After 190 more frames the spawn interval is 2.3, the player is at about 100, and the
        // first enemy is gone. Unity reports a destroyed object as equal to null.
        Do("frames 190");
        Assert.Equal(2.3f, GPManager.instance.RandomCarCreateTime, 3);
        Assert.InRange(player.speed, 100, 100.3f);
        Assert.True(car == null);
    }

    [Fact]
    public void Job15_WeaponPickups()
    {
        // A single pickup spawns 59 to 60 units ahead, at height 1 and tilted 70 and -180 degrees.
        Race();
        var pickup = Children("Pickups").Single();
        Assert.Contains(pickup.name, new[] { "MachineGun(Clone)", "Rocket(Clone)", "Mine(Clone)" });
        Assert.Equal(1, pickup.position.y);
        Assert.InRange(pickup.position.z - PlayerController.instance.transform.position.z, 59, 60);
        Assert.Equal((70f, -180f), (pickup.eulerAngles.x, pickup.eulerAngles.y));
    }

    [Fact]
    public void Job16_EnemyDamageAndBombs()
    {
        Race();
        var car = Children("PcCars").Single();
        // 5 damage leaves 10 health, so an enemy starts at 15. Another 10 destroys it, awards 10
        // points and leaves an explosion.
        Do("click " + car.name + " GetDamage 5");
        Assert.Equal(10, car.GetComponent<PCController>().Health);
        Do("click " + car.name + " GetDamage 10", "frames 1");
        Assert.True(car == null);
        Assert.Equal(10, PlayerController.instance.ScorePoints);
        Assert.Contains(Engine.Scene, g => g.name == "Explosion(Clone)");
        // About one car in six drops a bomb at 0 points, once: none come later.
        Assert.InRange(BombsUnderTheBridge(0), 1, 20);
        // Bombs are dropped only in the frame checked above. Thirty more frames add none.
        int bombs = Bombs();
        Do("frames 30");
        Assert.Equal(bombs, Bombs());
    }

    [Fact]
    public void Job17_Pause()
    {
        Race();
        // Escape opens the pause menu and window and stops both audio sources. Over 300 paused
        // frames the same cars stay where they are.
        Do("frames 30", "key Escape", "frames 2");
        Assert.True(Active("PauseMenu") && Active("Window"));
        Assert.False(Get<AudioSource>("GPManager").isPlaying);
        Assert.False(Get<AudioSource>("Player").isPlaying);
        var cars = Children("PcCars");
        var z = cars[0].position.z;
        Do("frames 300");
        Assert.Equal(cars, Children("PcCars"));
        Assert.Equal(z, cars[0].position.z);
        Do("click PauseMenu PlayAnimation Open");
        Assert.True(Get<Animation>("PauseMenu").IsPlaying("Open"));
        // Resume restarts audio and motion. ResetGame then reloads GamePlay, destroying the old
        // cars.
        Do("click PauseMenu ResumeGame", "frames 1");
        Assert.False(Active("PauseMenu"));
        Assert.True(Get<AudioSource>("GPManager").isPlaying && Get<AudioSource>("Player").isPlaying);
        Assert.True(cars[0].position.z > z);
        Do("click PauseMenu ResetGame", "frames 1");
        Assert.True(cars[0] == null);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Do("click GPManager MainMenu", "frames 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void Job18_Speedometer()
    {
        Race();
        Do("frames 1");
        // The needle angle is 54 plus the speed. At a speed of 40 it would print as 94.
        float angle = 54 + PlayerController.instance.speed;
        Assert.Contains("DrawTexture (20, 458, 256, 256) dial", Engine.Drawing);
        // Invariant formatting keeps '.' as the decimal point in any culture. The "0.##" format
        // drops trailing zeros.
        Assert.Contains(System.FormattableString.Invariant($"DrawTexture (140, 522, 16, 128) needle turned {angle:0.##} about (148, 586)"), Engine.Drawing);
    }

    [Fact]
    public void Job19_RaceMenu()
    {
        // Language 2 is chosen before the race, so the pause labels use it.
        Do("click MainMenu ChoseLanguage 2");
        Race();
        Do("key Escape", "frames 3");
        Assert.Equal("继续", Text("Resume"));
        Assert.Equal("\n返回 主 菜单 吧", Text("ToMenu"));
        var receiver = Program.Find("GPManager").AddComponent<Receiver>();
        // PauseGame stops time. NextLevel is passed on to GPManager, which the receiver counts,
        // and brings timeScale back to 1.
        Do("click Window PauseGame 0");
        Assert.Equal(0, Time.timeScale);
        Do("click Window NextLevel");
        Assert.Equal(1, receiver.calls);
        Assert.Equal(1, Time.timeScale);
        // Restart reloads the level, destroying GPManager and the receiver added to it.
        Do("click Window Restart", "frames 1");
        Assert.True(receiver == null);
        Do("click Window GoToMainMenu MainMenu", "frames 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void Job20_Ads()
    {
        // The ad init and bottom banner lines are logged during startup, before any test step.
        Assert.Contains("StartApp init\nStartApp addBanner AUTOMATIC BOTTOM", printed.ToString());
        var receiver = Program.Find("ChooseCar").AddComponent<Receiver>();
        // Each ad button is followed by frames so its load and show lines appear. After the video,
        // exactly one counted message reaches ChooseCar and a completion label is drawn.
        Do("gui Hide Banner", "frames 1", "gui Load Full Page", "frames 1", "gui Load Offer Wall", "frames 1", "gui Load Video", "frames 3");
        Assert.Contains("StartApp removeBanner\nStartApp loadAd FULLPAGE\nStartApp showAd FULLPAGE\nStartApp loadAd OFFERWALL\nStartApp showAd OFFERWALL\n" +
            "StartApp setVideoListener\nStartApp loadAd REWARDED_VIDEO\nStartApp showAd REWARDED_VIDEO", printed.ToString());
        Assert.Equal(1, receiver.calls);
        Assert.Contains("Label (0, 420, 200, 300) Video Completed", Engine.Drawing);
        // With ShowBanner_Top set, a banner call adds the banner at the top. An unknown ad name is
        // only drawn as a label.
        Get<StartApp_Ads>("Ads").ShowBanner_Top = true;
        Do("click Ads CallAd banner", "click Ads CallAd nothing", "frames 1");
        Assert.EndsWith("StartApp addBanner AUTOMATIC TOP\n", printed.ToString());
        Assert.Contains("Label (0, 420, 200, 300) nothing", Engine.Drawing);
    }

    [Fact]
    public void Job21_InternetCheck()
    {
        // The notice is shown at start. Once the check gets a 200 reply through the proxy it
        // hides.
        Assert.True(Active("InternetNotice"));
        using var proxy = new Proxy();
        Do("click Ads CheckForInternet", "frames 1");
        Assert.False(Active("InternetNotice"));
        // After the replies turn to 503, the notice returns within 310 frames. No further requests
        // follow in the next 620 frames.
        proxy.Status = 503;
        Do("frames 310");
        Assert.True(Active("InternetNotice"));
        int requests = proxy.Requests;
        Do("frames 620");
        Assert.Equal(requests, proxy.Requests);
    }

    [Fact]
    public void Job22_BackButton()
    {
        Assert.Contains("StartApp loadAd FULLPAGE", printed.ToString());
        // The first Escape in the menu is passed to the loaded full-page ad and does not quit. The
        // second one quits.
        Do("key Escape", "frames 2");
        Assert.Contains("StartApp onBackPressed Back FULLPAGE", printed.ToString());
        Assert.False(Engine.HasQuit);
        Do("key Escape", "frames 2");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void Rule_CarNumberStaysWithinOneToSix()
    {
        OpenGarage();
        // -1 from car 1 stays at 1, with Left disabled. Six +1 steps stop at 6, with Right
        // disabled.
        Do("click ChooseCar ChangeCarButton -1", "frames 40");
        Assert.Equal(1, Garage_choseCar.instance.CarNum);
        Assert.False(Get<Button>("Left").interactable);
        for (int i = 0; i < 6; i++) Do("click ChooseCar ChangeCarButton 1", "frames 40");
        Assert.Equal(6, Garage_choseCar.instance.CarNum);
        Assert.False(Get<Button>("Right").interactable);
        Assert.Equal(-20f, Program.Find("Cars").transform.position.x);
    }

    [Fact]
    public void Rule_SaveFieldsKeepTheirOrderAcrossAReload()
    {
        OpenGarage();
        Assert.Equal("0", Text("Coins1"));
        OpenGarage("9000|0|0|0|0|0|0|0");
        // Three steps right select car4. Buying it and slot 1 spends all 9000 coins.
        Do("click ChooseCar ChangeCarButton 1", "frames 40", "click ChooseCar ChangeCarButton 1", "frames 40",
           "click ChooseCar ChangeCarButton 1", "frames 40", "click ChooseCar Buy_This_Car", "click ChooseCar BuyExtraWeaponsSlot 1");
        Program.Start();
        OpenGarage();
        // After a restart each field is still in its own place: only car4 and extra_1 are set, and
        // coins are 0.
        Assert.Equal(new[] { "0", "0", "1", "0", "0", "1", "0" }, new[] { Garage_choseCar.car2, Garage_choseCar.car3,
            Garage_choseCar.car4, Garage_choseCar.car5, Garage_choseCar.car6, Garage_choseCar.extra_1, Garage_choseCar.extra_2 });
        Assert.Equal("0", Text("Coins2"));
    }

    [Fact]
    public void Rule_EnemyLaneNeverRepeatsAndTheIntervalStopsAtItsFloor()
    {
        Race();
        // Weapon pickups are turned off so that only enemy cars spawn under PcCars.
        GPManager.instance.CreateWeapons = false;
        var lanes = new List<float>();
        var seen = new HashSet<Transform>(Children("PcCars"));
        for (int f = 0; f < 3600; f++)
        {
            // seen.Add returns true only the first time a car is met. Each car's lane is therefore
            // recorded once, in order of appearance.
            foreach (var car in Children("PcCars").Where(seen.Add)) lanes.Add(car.position.x);
            Do("frames 1");
        }
        Assert.True(lanes.Count > 60);
        // Every pair of neighbouring entries is compared, so no two cars in a row share a lane.
        Assert.DoesNotContain(lanes.Zip(lanes.Skip(1)), pair => pair.First == pair.Second);
        Assert.Equal(0.3f, GPManager.instance.RandomCarCreateTime);
    }

    [Fact]
    public void Rule_BombChanceIsCappedAtOneInTwo()
    {
        Race();
        // With 40 cars and a chance of one in two, about 20 bombs are expected. The range 10 to 32
        // allows for the spread.
        Assert.InRange(BombsUnderTheBridge(100000), 10, 32);
    }

    /// <summary>
    /// Arabic input comes back reversed in joined forms, and "لا" becomes a single character. Latin
    /// and Chinese text is unchanged. In a mixed line the word order is reversed, so the Arabic
    /// letter moves to the end.
    /// </summary>
    [Theory]
    [InlineData("سلام", "\uFEE1\uFEFC\uFEB3")]
    [InlineData("مرحبا", "\uFE8E\uFE92\uFEA3\uFEAE\uFEE3")]
    [InlineData("لا", "\uFEFB")]
    [InlineData("Play 开始", "Play 开始")]
    [InlineData("ب 42 ok", "ok 42 \uFE8F")]
    public void Rule_ArabicFixerJoinsAndReverses(string text, string fixedText) => Assert.Equal(fixedText, ArabicFixer.Fix(text));
}
