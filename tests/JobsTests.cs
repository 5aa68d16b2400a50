/*
 * Drives the game end to end in the way a player would: the tests launch or start play, step
 * frames, tap buttons and send pointer, key and dialog events through the World helpers. They then
 * check which views are shown, what texts and slider values read, and which lines were printed,
 * often counting only lines after a mark taken just before an action. The printed lines include
 * bridge calls, analytics events and audio lines, and some tests also check the order they came
 * in. Tests that change state shared by the whole process restore it in finally blocks:
 * environment variables, installed packages, screen size and event handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Game.Enemies;
using Game.Events;
using Game.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>One test a job, driven through the example's scene as a user does.</summary>
public class JobsTests
{
    /// <summary>
    /// The leaderboard id the game passes to the bridge; the settings, death and sign-in tests
    /// build their expected output from it.
    /// </summary>
    const string Leaderboard = "YOUR_LEADERBOARD_ID";

    /// <summary>
    /// The cases trace the rule for the opening video: it shows only when the tutorial is done and
    /// NoAds is off, so (true, false) expects the video, while (false, false) and (true, true)
    /// expect none.
    /// </summary>
    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, false, false)]
    [InlineData(true, true, false)]
    public void Start_ShowsStore1_ThenMusicAdsSignIn_AndTheInitialVideoAfterTheTutorialWithAds(bool tutorialDone, bool noAds, bool video)
    {
        // The lambda stores the tutorial and no-ads flags in PlayerPrefs as part of this launch.
        Launch(true, () => { PlayerPrefs.SetInt("TutorialDone", tutorialDone ? 1 : 0); PlayerPrefs.SetInt("NoAds", noAds ? 1 : 0); });
        Run(1);
        Assert.True(Shown("Store1"));
        // Index gives each line's position in the printed output, and the two asserts below
        // require all six lines to appear, in this order.
        int[] at = new[] { "logEventGoogleAnalytics(LoadScreen, Start", "Resources.UnloadUnusedAssets", "audio: main plays main (loop)",
            "Bridge.fetchHZInterstitialAd(scoremenu)", "Bridge.initGameCenterManager()", "ShowInitialVideo" }.Select(Index).ToArray();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
        // The interstitial must appear after the ShowInitialVideo line exactly when the case
        // expects the video.
        Assert.Equal(video, Said("Bridge.showHZInterstitialAd(scoremenu)", at[5]));
        Do("pause");
        Assert.Equal(0, Time.timeScale);
        Do("resume");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Store1_ChoosesTheAdOrNormalWeapon_BuysInApp_OpensSettings_ContinuesToStore2()
    {
        Launch();
        Run(1);
        Tap("buyAdWeapon");
        Run(0.2f);
        Assert.True(Shown("Store1/buyAdWeaponSelected"));
        Assert.False(Shown("Store1/buyNormalWeaponSelected"));
        Assert.False(Shown("Store1/buyAdWeaponAdIcon"));
        // The countdown may already have ticked up to two seconds, so 30:00, 29:59 and 29:58 all
        // pass.
        Assert.Matches("^(30:00|29:5[89])$", Text("Store1/buyAdWeaponText"));
        int mark = Mark;
        Tap("buyInAppWeapon");
        // The in-app tap is judged only by the buy request the bridge receives, counted from the
        // mark taken just before it.
        Assert.True(Said("Bridge.buyProduct(com.om.fps.soldier.sniper.strike.weapon1)", mark));
        Tap("buyNormalWeapon");
        Assert.True(Shown("Store1/buyNormalWeaponSelected"));
        Assert.False(Shown("Store1/buyAdWeaponSelected"));
        Tap("settings");
        Assert.True(Shown("Settings"));
        Tap("close");
        Tap("continue");
        Run(0.2f);
        Assert.True(Shown("Store2"));
        Assert.False(Shown("Store1"));
    }

    [Fact]
    public void Store2_ChoosesTheAdArmor_GoesBack_ThenContinuesToTheGameWithTheHud()
    {
        Launch();
        Run(1);
        Tap("continue");
        Run(0.2f);
        Tap("buyAdArmor");
        Run(0.2f);
        Assert.True(Shown("Store2/buyAdArmorSelected"));
        Assert.False(Shown("Store2/buyNormalArmorSelected"));
        Assert.True(Shown("Store2/buyAdArmorText"));
        // Choosing the ad armor leaves the health choice at its normal default.
        Assert.True(Shown("Store2/buyNormalHealthSelected"));
        Tap("back");
        Run(0.2f);
        Assert.True(Shown("Store1"));
        Tap("continue");
        Run(0.2f);
        // From Store1 it takes two continues, one for each store, to reach the game.
        Tap("continue");
        Run(0.2f);
        Assert.True(Shown("Gameplay") && Shown("HUD") && !Shown("Store2"));
        // The ad armor chosen in Store2 carries into the game as 150 armor, while life stays at
        // 100.
        Assert.Equal(150, Value("HUD/armor"));
        Assert.Equal(100, Value("HUD/life"));
    }

    [Fact]
    public void Settings_SwitchesSoundWithItsMarks_ShowsTheVersion_RateUs_Leaderboard_AndCloses()
    {
        Launch();
        Run(1);
        Tap("settings");
        Assert.Equal("v1.0.0", Text("Settings/version"));
        Assert.True(Shown("Settings/soundOn") && !Shown("Settings/mute"));
        Tap("sound");
        // The sound switch drives AudioListener.pause as well as the two marks, so muting affects
        // all audio.
        Assert.True(Shown("Settings/mute") && !Shown("Settings/soundOn") && AudioListener.pause);
        Tap("sound");
        Assert.True(Shown("Settings/soundOn") && !AudioListener.pause);
        int mark = Mark;
        Tap("rate");
        Tap("leaderboard");
        // Both links are checked from the same mark, so either may come first.
        Assert.True(Said("Bridge.openUrl(https://play.google.com/store/apps/details?id=com.example.sniper.strike)", mark));
        Assert.True(Said("Bridge.showLeaderboard(" + Leaderboard + ")", mark));
        Tap("close");
        Assert.False(Shown("Settings"));
        Assert.True(Shown("Store1"));
    }

    [Fact]
    public void Tutorial_ShowsItsStepsOnTheFirstGame_AndTapToContinueStartsTheWavesForGood()
    {
        Launch();
        Run(1);
        Tap("continue");
        Run(0.2f);
        Tap("continue");
        Run(0.2f);
        string[] steps = { "lifeTutorial", "padTutorial", "grenadesTutorial", "shootTutorial", "tapToContinue" };
        foreach (string step in steps)
        {
            // Each step must appear within 1.5 s, and Assert.Single then requires that no other
            // step shows beside it.
            Assert.True(Until(() => Shown("Tutorial/" + step), 1.5f), step);
            Assert.Single(steps, s => Shown("Tutorial/" + s));
        }
        // Six more seconds with the last step showing must bring no robots: the waves wait for the
        // tap.
        Run(6);
        Assert.Empty(Robots);
        Tap("tapToContinue");
        Assert.False(Shown("Tutorial"));
        Assert.True(Until(() => Robots.Count > 0, 7));
        Assert.True(Said("logEventGoogleAnalytics(Game, Level1, Start"));

        // The second launch passes false, and after a game has already been played the tutorial
        // must not show.
        Launch(false);
        Run(1);
        Tap("continue");
        Run(0.2f);
        Tap("continue");
        Run(0.2f);
        Assert.False(Shown("Tutorial"));
    }

    [Fact]
    public void Play_TheStickTurnsTheView_AndShotsKillARobotForItsScore()
    {
        Play();
        Scene.Stick.Position = new Vector2(1, 0);
        Run(0.1f);
        // Full right stick for 0.1 s must turn the player 10 to 14 degrees of yaw, about 100 to
        // 140 degrees a second.
        Assert.InRange(Scene.Player.transform.eulerAngles.y, 10, 14);
        Assert.True(Until(() => Robots.Count > 0, 8));
        EnemyController robot = Robots[0];
        int mark = Mark;
        // Hunt is given up to 6 s, together with the condition that ends it once the robot is
        // dead.
        Hunt(6, () => !Alive(robot));
        Assert.False(Alive(robot));
        // The kill used at least one bullet and did not empty the magazine, so the count lies
        // between 1 and 19.
        Assert.InRange(int.Parse(Text("HUD/bullets")), 1, 19);
        // The expected score depends on the robot's type: 100 for normal, 150 for fast, 300 for
        // heavy.
        Assert.Equal(new Dictionary<Game.Enemies.Type, string> { { Game.Enemies.Type.NORMAL, "100" },
            { Game.Enemies.Type.FAST, "150" }, { Game.Enemies.Type.HEAVY, "300" } }[robot.Type], Text("HUD/score"));
        Assert.True(Said("plays robotDeath", mark));
        Assert.True(Until(() => !robot.gameObject.activeInHierarchy, 2));
    }

    [Theory]
    [InlineData("tryAgain", "Bridge.showHZIncentivizedAd(continueforfree)", "HUD")]
    [InlineData("mainMenu", "Bridge.showHZInterstitialAd(mainmenu)", "Store1")]
    public void Death_ShowsScoreAndHighScore_ReportsIt_TryAgainPlaysOn_AndOnEvenGamesTheButtonsOfferAnAd(string button, string ad, string next)
    {
        Play();
        // First score some kills, then wait up to 90 s for the robots to kill the player.
        Hunt(12, () => Text("HUD/score") != "0");
        Assert.True(Until(() => Shown("Death"), 90));
        Run(0.1f); // the player sees it
        Assert.False(Shown("HUD"));
        Assert.Empty(Robots);
        // The hidden HUD no longer listens for hits; shown again, it does.
        Image red = View("HUD/deathLeft").GetComponent<Image>();
        red.color = new Color(1, 1, 1, 0); // as if its last flash had faded
        // Robots is empty, yet an EnemyController is still among the live objects; it serves only
        // as the sender of the hit.
        EnemyController pooled = Host.Objects.Select(g => g.GetComponent<EnemyController>()).First(e => e != null);
        EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerHit, pooled, new MessageWrapperFloat(10));
        Assert.Equal(0, red.color.a);
        string score = Text("Death/score");
        Assert.NotEqual("0", score);
        // On the first death the score is also the high score, and the new-high-score badge shows.
        Assert.Equal(score, Text("Death/highScore"));
        Assert.True(Shown("Death/newHighScoreItem"));
        Assert.True(Said("Bridge.reportScore(" + score + ", " + Leaderboard + ")"));

        int mark = Mark;
        Tap("tryAgain");
        Run(0.3f);
        // Try again after the first death starts a new game with no ad; the button's ad comes with
        // the second death below.
        Assert.False(Said("Bridge.showHZ", mark));
        Assert.True(Shown("HUD") && !Shown("Death"));
        Assert.Equal("0", Text("HUD/score"));
        Assert.Equal(100, Value("HUD/life"));
        Assert.Equal(100, Value("HUD/armor"));
        // The flash coming back proves that the HUD listens for hits again once it is shown.
        Assert.True(Until(() => red.color.a > 0, 90));
        Assert.True(Until(() => Shown("Death"), 90));
        Run(0.1f);
        Assert.Equal("0", Text("Death/score"));
        Assert.Equal(score, Text("Death/highScore"));
        // A score of 0 in the second game keeps the first high score and shows no badge.
        Assert.False(Shown("Death/newHighScoreItem"));

        mark = Mark;
        Tap(button);
        Run(0.5f);
        Assert.True(Said(ad, mark));
        Assert.True(Shown(next) && !Shown("Death"));
        // Main menu leads to Store1, so two continues lead back into a game before robots are
        // awaited.
        if (next == "Store1")
        {
            Tap("continue");
            Run(0.5f);
            Tap("continue");
            Run(0.5f);
        }
        Assert.True(Until(() => Robots.Count > 0, 8));
    }

    [Fact]
    public void Billing_RegistersAndLoads_ShowsPrices_FailsUnpaid_AndAPaidResultUnlocks()
    {
        Launch();
        Run(1);
        foreach (string item in new[] { "weapon1", "grenades1", "health1", "armor1" })
        {
            Assert.True(Said("Bridge.addProduct(com.om.fps.soldier.sniper.strike." + item + ")"));
            Assert.True(Said("Bridge.IsProductPurchased(com.om.fps.soldier.sniper.strike." + item + ")"));
        }
        // The store must be loaded before product details are requested.
        Assert.True(Index("Bridge.loadStore()") < Index("Bridge.RetrieveProducDetails()"));
        int mark = Mark;
        // With no payment made, the in-app buy fails with a message and the normal choice stays
        // selected.
        Tap("buyInAppGrenades");
        Run(0.1f);
        Assert.True(Said("Bridge.showMessage(Purchase Failed, ", mark));
        Assert.True(Shown("Store1/buyNormalGrenadesSelected"));

        // Reporting the grenade product as consumed through the bridge callback unlocks it: it
        // becomes selected and marked OK, its price is hidden, and a 0.99 USD purchase is logged.
        LabCave.Bridge.OnProductConsumed(true, "com.om.fps.soldier.sniper.strike.grenades1", "");
        Run(0.1f);
        Assert.True(Shown("Store1/buyInAppGrenadesSelected") && Shown("Store1/buyInAppGrenadesOKText"));
        Assert.False(Shown("Store1/buyInAppGrenadesPrice"));
        Assert.True(Said("Bridge.logRealMoneyPurchase(com.om.fps.soldier.sniper.strike.grenades1, 1, Store, 0.99, USD, null)"));
    }

    [Fact]
    public void Ads_AreFetched_AndAShopVideoStopsTimeAndSoundWhileItShows()
    {
        Launch();
        Run(1);
        foreach (string fetch in new[] { "InterstitialAd(scoremenu)", "InterstitialAd(mainmenu)", "IncentivizedAd(store)", "IncentivizedAd(continueforfree)" })
            Assert.True(Said("Bridge.fetchHZ" + fetch), fetch);
        // The down and the up are sent separately so that the state can be checked in between: one
        // frame after the down, time and sound must be stopped, and 0.1 s after the up both must
        // be back.
        Do("down buyAdGrenades");
        Assert.True(Said("Bridge.showHZIncentivizedAd(store)"));
        Host.Step();
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Do("up buyAdGrenades");
        Run(0.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Said("logEventGoogleAnalytics(Ads, Show Rewarded, store"));
    }

    [Fact]
    public void Analytics_SendsTheInstallEventOnce_AndReportsScreensAndEvents()
    {
        Launch();
        Run(0.5f);
        // The install event must be sent exactly once on the first launch and not at all on the
        // second.
        Assert.Equal(1, Count("logEventGoogleAnalytics(Install, -, -_ftue, null)"));
        Assert.True(Said("logScreenGoogleAnalytics(Store1ScreenController, null)"));
        Assert.True(Said("logEventGoogleAnalytics(LoadScreen, Start, Start_ftue, null)"));
        Launch(false);
        Run(0.5f);
        Assert.False(Said("logEventGoogleAnalytics(Install"));
        Assert.True(Said("logEventGoogleAnalytics(LoadScreen"));
    }

    [Fact]
    public void GamesService_LeaderboardAsksToLogInWhenSignedOut_AndEscapeAsksToQuit()
    {
        bool refuse = true;
        Launch();
        // The lambda reads refuse when it runs, so setting refuse to false before answering yes
        // lets that sign-in succeed.
        RefuseSignIn(() => refuse);
        Run(1);
        Tap("settings");
        int mark = Mark;
        Tap("leaderboard");
        Assert.True(Said("Dialog.Create(Leaderboard, ", mark));
        Assert.False(Said("showLeaderboard", mark));
        refuse = false;
        Do("dialog yes");
        Run(0.1f);
        Assert.True(Said("Bridge.showLeaderboard(" + Leaderboard + ")", mark));

        // Escape asks whether to quit: no keeps the game running, and yes quits at once, with no
        // frame stepped after it.
        Do("key escape");
        Do("dialog no");
        Run(0.1f);
        Assert.False(Host.QuitRequested);
        Do("key escape");
        Do("dialog yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Social_ChecksInstalledApps_OpensTheAppWhenInstalled_AndLooksUpTheAppId()
    {
        // The app-store lookup goes through http_proxy: here a local proxy that answers it.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint below.
        proxy.Start();
        Task<string> lookup = Task.Run(() =>
        {
            using TcpClient client = proxy.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream);
            // Only the request line is kept; the header lines are read up to the empty line that
            // ends them, and one JSON reply is written with Connection: close.
            string request = reader.ReadLine();
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string body = "{\"resultCount\":1,\"results\":[{\"trackId\":123456789}]}";
            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
            return request;
        });
        // The earlier http_proxy value is kept so that the finally block can put it back.
        string offline = Environment.GetEnvironmentVariable("http_proxy");
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        // One social app is marked installed, so its button should open the app link while the
        // other two open web pages.
        LabCave.Bridge.InstalledPackages.Add("com.twitter.android");
        try
        {
            Launch();
            Run(0.2f);
            // Three installed-app checks are expected, one for each social button.
            Assert.Equal(3, Count("Bridge.CheckIsPackageInstalled("));
            Tap("settings");
            Tap("twitter");
            Tap("facebook");
            Tap("google");
            Assert.True(Said("Bridge.openUrl(twitter://user?user_id=1000000003)"));
            Assert.True(Said("Bridge.openUrl(https://www.facebook.com/ExampleStudioC)"));
            Assert.True(Said("Bridge.openUrl(https://plus.google.com/100000000000000000003)"));
            Assert.True(lookup.Wait(10000));
            // A request sent through a proxy carries the full URL in its request line, so the
            // bundle id being looked up can be checked here.
            Assert.Equal("GET http://itunes.apple.com/lookup?bundleId=com.example.sniper.free HTTP/1.1", lookup.Result);
            // The reply arrives on another thread, so the test sleeps 20 ms between frames, up to
            // 500 times or about 10 s, until the result line is printed.
            for (int i = 0; i < 500 && !Said("trackID"); i++)
            {
                Thread.Sleep(20);
                Host.Step();
            }
            Assert.True(Said("trackID: 123456789"));
            // Host.Errors collects exceptions thrown by scripts and callbacks, so it must still be
            // empty.
            Assert.Empty(Host.Errors);
        }
        finally
        {
            LabCave.Bridge.InstalledPackages.Remove("com.twitter.android");
            Environment.SetEnvironmentVariable("http_proxy", offline);
            proxy.Stop();
        }
    }

    [Fact]
    public void Audio_PlaysMusicAndClicksOnTwoLines_AndMutedStaysMutedAfterAVideo()
    {
        Launch();
        Run(1);
        Assert.True(Said("audio: main plays main (loop)"));
        int mark = Mark;
        Tap("buyNormalWeapon");
        // Clicks play on the second audio line, apart from the music on main.
        Assert.True(Said("audio: second plays button", mark));
        Tap("settings");
        Tap("sound");
        Tap("close");
        // The ad weapon's video completes while sound is muted, and sound must stay muted after it
        // until the switch is tapped again.
        Tap("buyAdWeapon");
        Run(0.2f);
        Assert.True(Said("incentivized_result_complete", mark));
        Assert.True(AudioListener.pause);
        Tap("settings");
        Tap("sound");
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void Instagram_SharesTheImageAsAPng_AndReportsSuccess()
    {
        // A folder named after the process id keeps parallel test processes apart; STUB_SHARE_DIR
        // points the share at it, and the finally block removes it.
        string dir = Path.Combine(Path.GetTempPath(), "sniper-tests-share-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("STUB_SHARE_DIR", dir);
        var results = new List<InstagramPostResult>();
        Action<InstagramPostResult> add = results.Add;
        AndroidInstagramManager.OnPostingCompleteAction += add;
        try
        {
            Launch();
            Run(0.1f);
            // Sharing an 8 by 4 texture must report exactly one RESULT_OK and leave exactly one
            // PNG in the folder.
            AndroidInstagramManager.Instance.Share(new Texture2D(8, 4), "My score");
            Run(0.1f);
            Assert.Equal(new[] { InstagramPostResult.RESULT_OK }, results);
            Assert.Single(Directory.GetFiles(dir, "*.png"));
        }
        finally
        {
            AndroidInstagramManager.OnPostingCompleteAction -= add;
            Environment.SetEnvironmentVariable("STUB_SHARE_DIR", null);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void SmallComponents_FitTheGrid_PickTheBackground_TurnTheSky_AndFadeInRobots()
    {
        // The resolution is restored in finally, so the grid and background checked below must
        // already have been set from it during the launch.
        Screen.SetResolution(1136, 640); // an iPhone5
        try
        {
            Launch();
            Run(0.5f);
        }
        finally { Screen.SetResolution(1920, 1080); }
        Vector2 cell = View("Store1/grid").GetComponent<GridLayoutGroup>().cellSize;
        // Width: (1136 - 80 - 40) / 3 gives about 338.67 per cell for three columns; height: (640
        // - 300 - 20) / 2 gives 160 for two rows; both are checked to one decimal.
        Assert.Equal((1136 - 80 - 40) / 3f, cell.x, 1);
        Assert.Equal((640 - 300 - 20) / 2f, cell.y, 1);
        Assert.Equal("storeIphone", View("Store1/background").GetComponent<Image>().sprite.name);
        float sky = RenderSettings.skybox.GetFloat("_Rotation");
        Run(1);
        // The skybox rotation must grow by 6 in one second.
        Assert.Equal(sky + 6, RenderSettings.skybox.GetFloat("_Rotation"), 1);

        Play();
        // During play the main camera is switched off.
        Assert.False(Host.Objects.Single(g => g.name == "mainCamera").GetComponent<Camera>().enabled);
        Assert.True(Until(() => Robots.Count > 0, 8));
        Material skin = Robots[0].GetComponentInChildren<SkinnedMeshRenderer>().material;
        // A new robot fades in: its skin starts partly transparent with its life bar full, and
        // within 0.5 s the skin is fully opaque.
        Assert.True(skin.color.a < 1);
        Slider life = Robots[0].GetComponentInChildren<Slider>();
        Assert.Equal(life.maxValue, life.value);
        Run(0.5f);
        Assert.True(skin.color.a >= 1);
    }
}
