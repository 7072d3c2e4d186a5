/*
 * Drives the Offroad Buggy Racing scene through the host's text commands and checks the menu's
 * shop and tracks windows, the race countdown, checkpoints, laps, places, finish and pause against
 * PlayerPrefs, UI texts and which objects are shown. Each case seeds saved progress with Prefs
 * before Engine.Load and then issues commands through Do or Output. A click line calls a named
 * Type.Method on an object with an optional argument, run plays that many seconds, and touch pairs
 * an object with another it meets. Race and Touch chain these into a started race and a row of
 * checkpoint hits, while Game and Player look the live race objects up again after every load.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuggyGameTests : GameTest
{
    const string Scene = "Offroad Buggy Racing";

    static GameManager Game => Get<GameManager>("GameManager");
    /// <summary>
    /// The player's car is the first object carrying a CheckpointScript. Rivals are reached by
    /// their clone names instead, such as Buggy_02_ai(Clone).
    /// </summary>
    static string Player => Engine.objects.First(g => g.GetComponent<CheckpointScript>() != null).name;

    /// <summary>
    /// Hides the menu's Origin window, shows the named one, then plays 0.02 s so the window's
    /// scripts can fill their texts before the asserts read them.
    /// </summary>
    static void OpenWindow(string window) => Do("click Origin GameObject.SetActive false", $"click {window} GameObject.SetActive true", "run 0.02");

    /// <summary>Starts a race from the menu and runs the countdown.</summary>
    static void Race(int level, int mission)
    {
        // Level and mission are saved before the scene loads, just as the menu's own progress is,
        // and the start click then begins that race.
        Prefs(("level", level), ("mission", mission));
        Engine.Load(Scene);
        Do("click Menu MenuScript.OnStartGameClick", "run 3");
    }

    static void Touch(string car, params int[] checkpoints)
    {
        // Checkpoint paths are built from the name of the parent of GameManager.checkpoints, such
        // as Level0, so the same numbers reach the checkpoints of whichever level is loaded.
        foreach (int cp in checkpoints)
            Do($"touch {car} {Game.checkpoints.parent.name}/Checkpoints/CP{cp}");
    }

    [Fact]
    public void MenuOpensWithSavedProgress()
    {
        Prefs(("playerMoney", 700), ("playerCarID", 4), ("car_4_owned", 1), ("car_4_stats", 1355));
        Engine.Load(Scene);
        var pool = Obj("CarPool").transform;
        // The pool holds 11 cars, indices 0 to 10, and only the saved car 4 is expected active,
        // standing on the ShopUAZ spot.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 11).Where(i => pool.GetChild(i).gameObject.activeSelf));
        Assert.Equal(Obj("ShopUAZ").transform.position, pool.GetChild(4).position);
        Assert.True(Get<AudioSource>("_SOUNDS/MusicMenu").isPlaying);
        Assert.True(Shown("Origin"));
        Assert.False(Shown("Shop"));
        OpenWindow("Shop");
        Assert.Equal("700", Text("moneyShop"));
        Assert.False(Shown("carBuyPanel"));
        // With the packing checked in PackedStatsHoldOneDigitEach, 1355 gives stat 0 the hundreds
        // digit 3, so the fill is expected up to cell2 and not at cell3.
        Assert.True(Shown("shopBars0/cell2/fill"));
        Assert.False(Shown("shopBars0/cell3/fill"));
    }

    [Fact]
    public void BrowsingCarsShowsEachCarsShopEntry()
    {
        Prefs(("playerMoney", 1200));
        Engine.Load(Scene);
        OpenWindow("Shop");
        Do("click Menu MenuScript.OnPrevCarClick", "run 0.02");
        // Going back from car 0 is expected to show pool index 10. Its price of 27000 is over the
        // 1200 saved, so the buy button is dimmed to alpha 127.
        Assert.Equal(Obj("ShopJeep").transform.position, Obj("CarPool").transform.GetChild(10).position);
        Assert.Equal("27000", Text("carCost"));
        Assert.Equal(127, Get<Image>("carBuyBtn").color.a);
        // Two steps forward go 10 to 0 to 1. Car 1 costs 350, which 1200 covers, so the button is
        // full alpha, and since car 1 is not owned its route button and upgrade rows stay hidden.
        Do("click Menu MenuScript.OnNextCarClick", "click Menu MenuScript.OnNextCarClick", "run 0.02");
        Assert.Equal("350", Text("carCost"));
        Assert.Equal(255, Get<Image>("carBuyBtn").color.a);
        Assert.False(Shown("btnToTracks"));
        Assert.False(Shown("shopItemTexts0"));
        Assert.True(Shown("shopBars1/cell5"));
        Assert.False(Shown("shopBars1/cell6"));
        Assert.True(Shown("shopBars1/cell1/fill"));
        Assert.False(Shown("shopBars1/cell2/fill"));
    }

    [Fact]
    public void UpgradeRowShowsNextPriceOrFullAndDimsWhatMoneyCantBuy()
    {
        Prefs(("playerMoney", 400), ("car_0_stats", 1403));
        Engine.Load(Scene);
        OpenWindow("Shop");
        // Reading 1403 the same way gives stats 4, 0 and 3. A stat at 4 shows FULL, and levels 0
        // and 3 show 350 and 600. With 400 money the 350 row is bright and the 600 row is dimmed.
        Assert.Equal(new[] { "FULL", "350", "600" }, Enumerable.Range(0, 3).Select(i => Text("shopItemTexts" + i)));
        Assert.False(Shown("shopItemButtons0"));
        Assert.Equal(255, Get<Image>("shopItemButtons1").color.a);
        Assert.Equal(127, Get<Image>("shopItemButtons2").color.a);
    }

    [Fact]
    public void BuyingACarSpendsMoneyAndSavesIt()
    {
        Prefs(("playerMoney", 1200));
        Engine.Load(Scene);
        OpenWindow("Shop");
        // Step to car 1 and buy it: 1200 minus its 350 leaves 850, and ownership is saved as
        // car_1_owned.
        string log = Output("click Menu MenuScript.OnNextCarClick", "click Menu MenuScript.OnBuyCarClick", "run 0.02");
        Assert.Contains("Player Buys Car N = 1", log);
        Assert.Contains("Ad: after buying a car", log);
        Assert.Equal(850, PlayerPrefs.GetInt("playerMoney"));
        Assert.Equal(1, PlayerPrefs.GetInt("car_1_owned"));
        Assert.False(Shown("carBuyPanel"));
        // Car 2 costs more than the 850 left, so the purchase is refused: no key is written and
        // the money is unchanged.
        Do("click Menu MenuScript.OnNextCarClick", "click Menu MenuScript.OnBuyCarClick");
        Assert.False(PlayerPrefs.HasKey("car_2_owned"));
        Assert.Equal(850, PlayerPrefs.GetInt("playerMoney"));
    }

    [Fact]
    public void UpgradesStopAtTheLimitAndThePrice()
    {
        Prefs(("playerMoney", 1000), ("car_0_stats", 1413));
        Engine.Load(Scene);
        // From 1413, Steer is stat 2 at level 3, and its 600 price takes 1000 to 400 and the units
        // digit to 4.
        string log = Output("click Menu MenuScript.OnBuyStatClick 2");
        Assert.Contains("Player Buys Stat = Steer", log);
        Assert.Contains("Ad: after an upgrade", log);
        Assert.Equal((1414, 400), (PlayerPrefs.GetInt("car_0_stats"), PlayerPrefs.GetInt("playerMoney")));
        // Stat 0 is already at 4 and buys nothing. Stat 1 goes from 1 to 2 for 400, leaving 0 and
        // giving 1424, so the second stat 1 click finds no money.
        Do("click Menu MenuScript.OnBuyStatClick 0", "click Menu MenuScript.OnBuyStatClick 1", "click Menu MenuScript.OnBuyStatClick 1");
        Assert.Equal((1424, 0), (PlayerPrefs.GetInt("car_0_stats"), PlayerPrefs.GetInt("playerMoney")));
    }

    [Fact]
    public void PackedStatsHoldOneDigitEach()
    {
        // An int converts to CarStats and back. Index 0 reads the hundreds digit and index 2 the
        // units, so 2342 reads as 3, 4, 2. Writing 5 at index 7 is expected to yield 1345.
        MenuScript.CarStats stats = 2342;
        Assert.Equal(new[] { 3, 4, 2 }, new[] { stats[0], stats[1], stats[2] });
        stats[7] = 5;
        Assert.Equal(1345, (int)stats);
    }

    [Fact]
    public void LevelsWindowShowsTrackRaceStarsAndRecord()
    {
        Prefs(("playerMoney", 100), ("0_1_star", 1), ("0_3_star", 1), ("0_1_recordMin", 1), ("0_1_recordSec", 2), ("0_1_recordMillis", 3));
        Engine.Load(Scene);
        OpenWindow("Levels");
        // No record keys exist for track 0 mission 0, which is the window's first entry, so
        // noRecord is shown.
        Assert.True(Shown("noRecord"));
        // Going back from track 0 is expected to show track 4, priced 1500 against 100 money. The
        // buy button is dimmed, and an unowned track hides its race panel and play button.
        Do("click Menu MenuScript.OnPrevRouteClick", "run 0.02");
        Assert.True(Shown("routesImages4"));
        Assert.Equal("1500", Text("routeCost"));
        Assert.Equal(127, Get<Image>("routeBuyBtn").color.a);
        Assert.False(Shown("racePanel"));
        Assert.False(Shown("btnToPlay"));
        // Back to track 0, then one race back and two forward, ending on mission 1, which has the
        // saved record.
        Do("click Menu MenuScript.OnNextRouteClick", "click Menu MenuScript.OnPrevRaceClick", "click Menu MenuScript.OnNextRaceClick", "click Menu MenuScript.OnNextRaceClick", "run 0.02");
        Assert.True(Shown("missionsTexts1"));
        Assert.True(Shown("racePanel"));
        // The five star slots follow track 0's missions, so the keys 0_1_star and 0_3_star light
        // slots 1 and 3 only.
        Assert.Equal(new[] { false, true, false, true, false }, Enumerable.Range(0, 5).Select(i => Shown($"routeStars/route{i}/star")));
        Assert.True(Shown("missionStar"));
        // Minutes 1, seconds 2 and millis 3 are shown as two, two and three digits.
        Assert.Equal("01:02:003", Text("prevRecord"));
        Assert.False(Shown("noRecord"));
    }

    [Fact]
    public void BuyingATrackSavesIt()
    {
        Prefs(("playerMoney", 500));
        Engine.Load(Scene);
        OpenWindow("Levels");
        // Track 1 costs 400, so 500 drops to 100 and the race panel opens for the now-owned track.
        string log = Output("click Menu MenuScript.OnNextRouteClick", "click Menu MenuScript.OnBuyRouteClick", "run 0.02");
        Assert.Contains("Player Buys Track N = 1", log);
        Assert.Equal((1, 100), (PlayerPrefs.GetInt("track_1_owned"), PlayerPrefs.GetInt("playerMoney")));
        Assert.True(Shown("racePanel"));
        Assert.Equal("100", Text("moneyTracks"));
    }

    [Fact]
    public void RewardAndCheatAddMoneyAndRewindWipesProgress()
    {
        Prefs(("car_3_owned", 1));
        Engine.Load(Scene);
        OpenWindow("Shop");
        // Starting with no money saved, the rewarded 150 and the cheat together come to 1150, and
        // the shop's money text follows at once.
        string log = Output("click Menu MenuScript.RewardMoney 150", "click Menu MenuScript.CheatMoney", "run 0.02");
        Assert.Contains("Player Watched Rewarded Video", log);
        Assert.Equal(1150, PlayerPrefs.GetInt("playerMoney"));
        Assert.Equal("1150", Text("moneyShop"));
        // The rewind deletes every key, including car ownership, and returns to the Origin window.
        Do("click Menu MenuScript.CheatRewind");
        Assert.False(PlayerPrefs.HasKey("playerMoney"));
        Assert.False(PlayerPrefs.HasKey("car_3_owned"));
        Assert.True(Shown("Origin"));
    }

    [Fact]
    public void RaceStartsWithTheCarsStatsAndCountsDown()
    {
        Prefs(("car_8_owned", 1), ("playerCarID", 8), ("level", 1), ("mission", 1));
        Engine.Load(Scene);
        Do("click Menu MenuScript.OnStartGameClick");
        var car = Get<RCCCarControllerV2>("Jeep_01_p(Clone)");
        // Car 8 is expected to spawn as Jeep_01_p(Clone) with these handling values, at Start0
        // under StartsReverse for level 1 mission 1.
        Assert.Equal((4250f, 130f, 42f), (car.engineTorque, car.maxspeed, car.steerAngle));
        Assert.Equal(Obj("Level1/StartsReverse/Start0").transform.position, car.transform.position);
        Assert.False(Shown("Menu"));
        Assert.False(Shown("Level0"));
        Assert.True(Get<AudioSource>("_SOUNDS/MusicGame").isPlaying);
        Assert.Equal("3", Text("UI321Text"));
        // A velocity is set by hand to show that the countdown holds the car still.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        Do("run 2");
        // Two seconds after the start click the text shows 1, the velocity has been zeroed, the
        // rival's AI is off and the clock has not moved. By 3.5 s START is shown and everything
        // runs.
        Assert.Equal("1", Text("UI321Text"));
        Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);
        var rival = Get<RCCAICarController>("UAZ_01_ai(Clone)");
        Assert.False(rival.enabled);
        Assert.Equal("00:00:000", Text("UITime"));
        Do("run 1.5");
        Assert.Equal("START", Text("UI321Text"));
        Assert.True(rival.enabled);
        Assert.NotEqual("00:00:000", Text("UITime"));
    }

    [Fact]
    public void NextCheckpointMovesTheFlagArrowAndPlace()
    {
        Race(0, 0);
        string car = Player;
        // CP1 touched before CP0 is ignored, so the next checkpoint stays CP0. Touching CP0 then
        // moves it to CP1 and swaps the flag textures.
        Touch(car, 1);
        Assert.Equal("CP0", Game.playerNextCheckpoint.name);
        Touch(car, 0);
        Assert.Equal("CP1", Game.playerNextCheckpoint.name);
        Assert.Same(Game.goodFlag, Get<MeshRenderer>("Level0/Checkpoints/CP1/Flag").material.GetTexture("_MainTex"));
        Assert.Same(Game.badFlag, Get<MeshRenderer>("Level0/Checkpoints/CP0/Flag").material.GetTexture("_MainTex"));
        Assert.Equal("1/4", Text("UIPos"));
        Do("run 0.02");
        Assert.True(Shown("UICheckpoint"));
        var arrow = Obj(car + "/Arrow").transform;
        Vector3 toNext = Obj("Level0/Checkpoints/CP1").transform.position - arrow.position;
        // The arrow's forward, scaled to the distance, must land within 0.01 of CP1, so it points
        // straight at the next checkpoint.
        Assert.True(Vector3.Distance(arrow.forward * Vector3.Distance(toNext, Vector3.zero), toNext) < 0.01f);
        Do("run 3.1");
        Assert.False(Shown("UICheckpoint"));
        // The rival passes two checkpoints and the player only one more, so the player drops from
        // 1/4 to 2/4.
        Touch("Buggy_02_ai(Clone)", 0, 1);
        Touch(car, 1);
        Assert.Equal("2/4", Text("UIPos"));
    }

    [Fact]
    public void ReverseMissionTakesCheckpointsBackwards()
    {
        Race(3, 1);
        // On this reverse mission CP1 after CP0 is ignored and CP5 comes next, so there are six
        // checkpoints taken 0, 5, 4, 3, 2, 1.
        Touch(Player, 0, 1);
        Assert.Equal("CP5", Game.playerNextCheckpoint.name);
        // Of 0, 1, 5 and 4, the out-of-order 1 does not count, leaving 3 passed.
        Touch("Jeep_01_ai(Clone)", 0, 1, 5, 4);
        Assert.Equal(3, Get<AICheckpointScript>("Jeep_01_ai(Clone)").checkpointsPassed);
        // After CP2 the reverse finish is shown, and CP1 then ends the race for the player.
        Touch(Player, 5, 4, 3, 2);
        Assert.True(Shown("Level3/FinishReverse"));
        Touch(Player, 1);
        Assert.False(Shown("GameWindow"));
    }

    [Fact]
    public void TwoLapMissionCountsLapsAndStopsFinishedRivals()
    {
        Race(0, 2);
        // One pass over 0, 5, 4, 3, 2, 1 completes lap 1 of 2, and the race window stays open.
        Touch(Player, 0, 5, 4, 3, 2, 1);
        Assert.Equal("2/2", Text("UILap"));
        Assert.True(Shown("GameWindow"));
        Assert.False(Shown("Level0/FinishReverse"));
        string rival = "Buggy_03_ai(Clone)";
        // One lap leaves the rival driving, and a second finishes it and switches its AI off while
        // unfinished rivals keep going.
        Touch(rival, 0, 5, 4, 3, 2, 1);
        Assert.True(Get<RCCAICarController>(rival).enabled);
        Touch(rival, 0, 5, 4, 3, 2, 1);
        Assert.False(Get<RCCAICarController>(rival).enabled);
        Assert.True(Get<RCCAICarController>("Buggy_01_ai(Clone)").enabled);
        // The rival has finished ahead, so the player's next checkpoint puts it second of 4.
        Touch(Player, 0);
        Assert.Equal("2/4", Text("UIPos"));
    }

    [Fact]
    public void FinishShowsTheResultAndSavesMoneyRecordAndStar()
    {
        Race(0, 0);
        // The clock starts at the end of the countdown, so after this extra 1.5 s the lap takes
        // about a second. Only the record's seconds are fixed at 1, which is why the millis are
        // read back from PlayerPrefs.
        Do("run 1.5");
        Touch(Player, 0, 1, 2, 3, 4, 5);
        Do("run 0.02");
        Assert.True(Shown("UIAlertFinish"));
        Assert.False(Shown("GameWindow"));
        Assert.False(Shown("Level0"));
        string log = Output("run 2.1");
        Assert.True(Shown("FinishWindow"));
        Assert.Equal(("1st", "650"), (Text("UIFinishPos"), Text("UIFinishReward")));
        Assert.True(Shown("UIFinishNewRecordAchieved"));
        Assert.Equal($"00:01:{PlayerPrefs.GetInt("0_0_recordMillis"):D3}", Text("UIFinishNewRecordText"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal((650, 1, 1), (PlayerPrefs.GetInt("playerMoney"), PlayerPrefs.GetInt("0_0_star"), PlayerPrefs.GetInt("0_0_recordSec")));
        Assert.Contains("Player Finishes Race Position = 1", log);
        Assert.Contains("Ad: end of race", log);
    }

    [Theory]
    [InlineData(0, 3, "4th", 350)]
    [InlineData(3, 1, "2nd", 700)]
    public void SlowerRaceKeepsTheRecordAndALowPlaceEarnsNoStar(int mission, int rivalsAhead, string place, int reward)
    {
        // A saved record of 0.1 s cannot be beaten, so it is kept and shown as the previous
        // record.
        Prefs(("0_" + mission + "_recordMin", 0), ("0_" + mission + "_recordSec", 0), ("0_" + mission + "_recordMillis", 100));
        Race(0, mission);
        // The first rivalsAhead rivals finish before the player. Mission 0 with three ahead gives
        // 4th and 350, and mission 3 with one ahead gives 2nd and 700. With no money saved, the
        // whole balance is that reward.
        foreach (string rival in new[] { "Buggy_01_ai(Clone)", "Buggy_02_ai(Clone)", "Buggy_03_ai(Clone)" }.Take(rivalsAhead))
            Touch(rival, 0, 1, 2, 3, 4, 5);
        Do("run 1");
        Touch(Player, 0, 1, 2, 3, 4, 5);
        Do("run 2.1");
        Assert.Equal((place, reward.ToString()), (Text("UIFinishPos"), Text("UIFinishReward")));
        Assert.Equal("00:00:100", Text("UIFinishPrevRecordText"));
        Assert.Equal(100, PlayerPrefs.GetInt("0_" + mission + "_recordMillis"));
        Assert.False(PlayerPrefs.HasKey("0_" + mission + "_star"));
        Assert.Equal(reward, PlayerPrefs.GetInt("playerMoney"));
    }

    [Fact]
    public void PauseStopsTheClockUntilResume()
    {
        Race(0, 0);
        Do("run 0.5", "click GameManager GameManager.OnPauseClick");
        // The clock text read while paused must not change across a further second of play.
        string time = Text("UITime");
        Do("run 1");
        Assert.Equal(time, Text("UITime"));
        Assert.True(Shown("PauseWindow"));
        Assert.False(Shown("GameWindow"));
        Do("click GameManager GameManager.OnResumeClick", "run 0.5");
        Assert.NotEqual(time, Text("UITime"));
        Assert.True(Shown("GameWindow"));
        Assert.False(Shown("PauseWindow"));
    }

    [Fact]
    public void LeavingARaceReplaysItOrOpensTheMenuWindow()
    {
        Race(2, 0);
        // Replay reloads level 2 and is expected to put timeScale back to 1 after the pause.
        Do("click GameManager GameManager.OnPauseClick", "click GameManager GameManager.OnReplayClick");
        Assert.True(Shown("Level2"));
        Assert.Equal(1f, Time.timeScale);
        // Leaving for Levels or Shop returns to the menu with only that window open. A fresh load
        // of the scene opens on Origin again.
        Do("run 0.02", "click GameManager GameManager.OnLevelsClick");
        Assert.Equal(new[] { "Levels" }, new[] { "Origin", "Shop", "Levels" }.Where(Shown));
        Do("click Menu MenuScript.OnStartGameClick", "run 0.02", "click GameManager GameManager.OnShopClick");
        Assert.Equal(new[] { "Shop" }, new[] { "Origin", "Shop", "Levels" }.Where(Shown));
        Engine.Load(Scene);
        Assert.True(Shown("Origin"));
    }
}
