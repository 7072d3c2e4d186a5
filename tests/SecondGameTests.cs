/*
 * Plays the second game's Loading, MainMenu and Race scenes through the same host commands. It
 * checks the garage's car browsing, buying, chest draws and upgrades, and the race's control
 * choice, countdown, rival laps, spawns, traffic, coins and timed objects. Progress lives in
 * PlayerPrefs keys: Score for points, storeN for owned cars, and Svalue followed by car and stat
 * index for upgrades. The chosen car lives in Global.TrainSelect, which the base class resets to
 * 0. OpenGarage plays one short frame after loading so that Garage's lists and texts are filled
 * before the asserts read them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SecondGameTests : GameTest
{
    static TrainSelect Garage => Get<TrainSelect>("Garage");

    static void OpenGarage()
    {
        Engine.Load("MainMenu");
        Do("run 0.02");
    }

    /// <summary>Opens the race on that level with the controls already chosen.</summary>
    static void OpenRace(int level)
    {
        Prefs(("levelCurrent", level), ("Upravlene", 1));
        Engine.Load("Race");
    }

    [Fact]
    public void FakeLoadingOpensTheCarSelectAfterItsTime()
    {
        // timeScale is set to 0, yet the loading screen is still expected to finish between 1.9
        // and 2.1 s and open Garage.
        Time.timeScale = 0;
        Engine.Load("Loading");
        Do("run 1.9");
        Assert.NotNull(Obj("Loading"));
        Do("run 0.2");
        Assert.Null(Obj("Loading"));
        Assert.NotNull(Obj("Garage"));
    }

    [Fact]
    public void CarSelectGrantsStartingPointsOnceAndShowsOwnership()
    {
        OpenGarage();
        // With no Score saved, 600 points are granted. Car 0 counts as owned, so tmp holds the
        // unowned cars 1 to 14 of the 15 ships.
        Assert.Equal("600", Text("Garage/Score"));
        Assert.True(Shown("Garage/Play"));
        Assert.False(Shown("Garage/Buy"));
        Assert.Equal("Minicar", Global.ships[14].name);
        Assert.Equal(Enumerable.Range(1, 14), Garage.tmp);
        // A second open with Score 50 keeps 50, so the grant happens only once. Car 2 is marked
        // owned and selected.
        Prefs(("Score", 50), ("store2", 1));
        // Svalue21 is car 2's stat 1, which Slider1 shows.
        PlayerPrefs.SetFloat("Svalue21", 3);
        Global.TrainSelect = 2;
        OpenGarage();
        Assert.Equal("50", Text("Garage/Score"));
        Assert.DoesNotContain(2, Garage.tmp);
        Assert.True(Shown("Garage/Play"));
        Assert.Equal(3f, Get<Slider>("Garage/Slider1").value);
    }

    [Fact]
    public void BrowsingSkipsToCarsForSaleOrToOwnedCars()
    {
        Prefs(("store1", 1));
        OpenGarage();
        // With car 1 owned, Next 1 from car 0 skips to car 2, the next car for sale, shown with
        // its price of 125.
        Do("click Garage TrainSelect.Next 1");
        Assert.Equal(2, Global.TrainSelect);
        Assert.Equal(("Speedster", "125"), (Text("Garage/Name"), Text("Garage/Spent")));
        // The car row slides 0.7 along z per car from 52.2, so car 2 puts it at 50.8.
        Assert.Equal(52.2f - 2 * 0.7f, Obj("Garage/Toys").transform.position.z, 3);
        Assert.True(Shown("Garage/Buy"));
        // Next -1 from car 2 passes the owned cars 1 and 0 and wraps to 14.
        Do("click Garage TrainSelect.Next -1");
        Assert.Equal(14, Global.TrainSelect);
        Assert.Equal("Minicar", Text("Garage/Name"));
        // NextInv steps through owned cars only: 14 wraps to 0, then 1.
        Do("click Garage TrainSelect.NextInv 1");
        Assert.Equal(0, Global.TrainSelect);
        Do("click Garage TrainSelect.NextInv 1");
        Assert.Equal(1, Global.TrainSelect);
        Assert.True(Shown("Garage/Play"));
        // selectfirst 1 jumps to the first car for sale, 2, and selectfirst 0 to the first owned
        // car, 0.
        Do("click Garage TrainSelect.selectfirst 1");
        Assert.Equal(2, Global.TrainSelect);
        Do("click Garage TrainSelect.selectfirst 0");
        Assert.Equal(0, Global.TrainSelect);
    }

    [Fact]
    public void EmptyChestHidesTheCarsAndTheChest()
    {
        OpenGarage();
        // Emptying tmp leaves no unowned car to draw, so checkempty hides the cars and the Next
        // button and disables the chest.
        Garage.tmp.Clear();
        Do("click Garage TrainSelect.checkempty 0");
        Assert.False(Shown("Garage/Toys/Car0"));
        Assert.False(Shown("Garage/Next"));
        Assert.False(Get<Button>("Garage/Random").interactable);
    }

    [Fact]
    public void BuyingACarSpendsPointsAndSwitchesToPlay()
    {
        OpenGarage();
        // Car 1 costs 125, so 600 drops to 475, car 1 is marked owned, removed from tmp and
        // switched to Play.
        string log = Output("click Garage TrainSelect.Next 1", "click Garage TrainSelect.BuyShip");
        Assert.Contains("Analytics: Bought Car", log);
        Assert.Contains("Ad: interstitial", log);
        Assert.Equal("475", Text("Garage/Score"));
        Assert.Equal(1, PlayerPrefs.GetInt("store1"));
        Assert.DoesNotContain(1, Garage.tmp);
        Assert.True(Shown("Garage/Play"));
        Assert.False(Shown("Garage/Buy"));
        Prefs(("Score", 100));
        // Car 2 also costs 125, more than the 100 points, so nothing is bought or spent.
        Do("click Garage TrainSelect.Next 1", "click Garage TrainSelect.BuyShip");
        Assert.False(PlayerPrefs.HasKey("store2"));
        Assert.Equal(100, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void ChestDrawsAnUnownedCarAndRollsToIt()
    {
        // Every car from 2 to 14 except 3 is owned, leaving only cars 1 and 3 to draw.
        Prefs(Enumerable.Range(2, 13).Where(car => car != 3).Select(car => ("store" + car, 1)).ToArray());
        OpenGarage();
        Do("click Garage TrainSelect.BuyShipRandom 100", "run 0.1");
        // Whichever of 1 and 3 stays in tmp was not drawn, so the other is the drawn one.
        int drawn = Garage.tmp.Single() == 1 ? 3 : 1;
        Assert.Equal((500, 1), (PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("store" + drawn)));
        Assert.DoesNotContain(drawn, Garage.tmp);
        // While the row is rolling, the name is blank and no buy button shows. After 3 s the roll
        // stops within 0.1 of the drawn car's slot.
        Assert.Equal("", Text("Garage/Name"));
        Assert.False(Shown("Garage/Buy"));
        Do("run 3");
        Assert.False(Garage.startroll);
        Assert.Equal(Global.ships[drawn].name, Text("Garage/Name"));
        Assert.InRange(Obj("Garage/Toys").transform.position.z, 52.2f - drawn * 0.7f, 52.3f - drawn * 0.7f);
        Assert.True(Shown("Garage/WinText"));
        Assert.Equal("TRY AGAIN", Text("Garage/Random/Text"));
    }

    [Fact]
    public void ChestLeavingFewPointsStillRollsAndATooDearOneIsRefused()
    {
        OpenGarage();
        // 600 minus 500 leaves 100, and the draw still rolls. A second 500 chest is refused, so
        // the sum of trainmass and the points stay unchanged.
        Do("click Garage TrainSelect.BuyShipRandom 500");
        Assert.Equal(2, Garage.trainmass.Sum());
        Assert.True(Garage.startroll);
        Do("click Garage TrainSelect.BuyShipRandom 500");
        Assert.Equal(2, Garage.trainmass.Sum());
        Assert.Equal(100, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void UpgradesAreSeededOnceAndCostTheirLevelTimes250()
    {
        OpenGarage();
        // firstload seeds Svalue00 to 4, but a second call leaves the saved 2 alone.
        Do("click Garage TrainSelect.firstload");
        Assert.Equal(4f, PlayerPrefs.GetFloat("Svalue00"));
        PlayerPrefs.SetFloat("Svalue00", 2);
        Prefs(("Score", 1000));
        Do("click Garage TrainSelect.firstload", "click Garage TrainSelect.selectfirst 0");
        // The price is level times 250: level 2 costs 500, and at level 3 it is 750.
        Assert.Equal("500", Text("Garage/Price0"));
        Do("click Garage TrainSelect.buyUP 0");
        // 1000 minus 500 leaves 500, which cannot cover the 750 step, so the next buy changes
        // nothing.
        Assert.Equal((3f, 500), (PlayerPrefs.GetFloat("Svalue00"), PlayerPrefs.GetInt("Score")));
        Assert.Equal("750", Text("Garage/Price0"));
        Do("click Garage TrainSelect.buyUP 0", "click Garage TrainSelect.SaveLocalData");
        Assert.Equal(3f, PlayerPrefs.GetFloat("Svalue00"));
        Assert.Equal((3f, 2f), (Global.ships[0].health, Global.ships[0].speed));
    }

    [Fact]
    public void CameraViewSetsTheFieldOfView()
    {
        OpenGarage();
        Do("click Garage TrainSelect.camerapath 35");
        Assert.Equal(35f, Get<Camera>("Garage/Camera").fieldOfView);
    }

    [Fact]
    public void StartLevelOpensTheRaceOnThatLevel()
    {
        OpenGarage();
        // Only Level2 is active in the race, and car 0 starts on T0.
        Do("click Garage TrainSelect.StartLevel 2");
        Assert.Equal(2, PlayerPrefs.GetInt("levelCurrent"));
        Assert.Equal(new[] { "Level2" }, new[] { "Level1", "Level2", "Level3" }.Where(l => Shown("Race/" + l)));
        Assert.Equal(Obj("T0").transform.position, Obj("Race/Cars/Car0").transform.position);
        Assert.True(Shown("Race/Cars/Car0"));
    }

    [Fact]
    public void RaceAsksForControlsThenCountsDownHoldingEveryCar()
    {
        Global.TrainSelect = 3;
        Prefs(("levelCurrent", 3));
        Engine.Load("Race");
        Do("run 1");
        var car = Get<RCCCarControllerV2>("Race/Cars/Car3");
        // Car 3 starts on T3 and AI0 on T5. The engine is off while the control choice is shown.
        Assert.Equal(Obj("T3").transform.position, car.transform.position);
        Assert.Equal(Obj("T5").transform.position, Obj("AI0").transform.position);
        Assert.False(car.engineRunning);
        Assert.True(Shown("ControlChoice"));
        Assert.Equal("3", Text("Countdown"));
        // After both control clicks Upravlene is saved as 3, and during the countdown every car's
        // maxspeed is held at 0 with the race timer off.
        Do("click Race AwakeInst.UpravlenieVybranoAccel", "click Race AwakeInst.UpravlenieVybrano", "run 2");
        Assert.Equal(3, PlayerPrefs.GetInt("Upravlene"));
        Assert.Equal((0f, 0f), (car.maxspeed, Get<RCCCarControllerV2>("AI1").maxspeed));
        Assert.False(Get<Timer>("RaceTime").enabled);
        // About 3.5 s in, OnOfCar restores 60 for the player and 160 for AI1, hides the countdown,
        // and the timer has run past 0.4 s.
        Do("run 1.5", "click Race AwakeInst.OnOfCar");
        Assert.Equal((60f, 160f), (car.maxspeed, Get<RCCCarControllerV2>("AI1").maxspeed));
        Assert.False(Get<Text>("Countdown").enabled);
        Assert.True(float.Parse(Text("RaceTime")) > 0.4f);
        Assert.True(Shown("Race/Cars/Car3"));
    }

    [Fact]
    public void RivalCountsLapsInCheckpointOrderAndReturnsFromWater()
    {
        OpenRace(1);
        Do("run 0.02");
        var rival = Get<AICheckpointReached>("AI0");
        // cp1 before cp0 is ignored, cp0 advances to 1, finish out of turn is ignored, and cp1
        // advances to 2.
        foreach (string cp in new[] { "cp1", "cp0", "finish", "cp1" })
            Do($"touch AI0 Checkpoints/{cp}/Trigger");
        Assert.Equal((0, 2), (rival.CurrentLaps(), rival.currentCheckpoint));
        // Water returns the rival to the last checkpoint it reached, cp1. After finish completes
        // lap 1 and resets to 0, water returns it to finish.
        Do("hit AI0 Water");
        Assert.Equal(Obj("Checkpoints/cp1").transform.position, rival.transform.position);
        Do("touch AI0 Checkpoints/finish/Trigger");
        Assert.Equal((1, 0), (rival.CurrentLaps(), rival.currentCheckpoint));
        Do("hit AI0 Water");
        Assert.Equal(Obj("Checkpoints/finish").transform.position, rival.transform.position);
    }

    [Fact]
    public void SpawnPointSpawnsEnemiesFacingTheCarUpToTheCap()
    {
        OpenRace(2);
        // One enemy has spawned by 0.9 s, and by 4.9 s the count stops at the cap of 2.
        Do("run 0.9");
        Assert.Equal(1, Get<pSpawns>("Spawns").ColFromOthers);
        Do("run 4");
        var enemies = Engine.objects.Where(g => g.name.StartsWith("Enemy")).ToList();
        Assert.Equal((2, 2), (enemies.Count, Get<pSpawns>("Spawns").ColFromOthers));
        Assert.Null(Get<MeshRenderer>("Spawn0"));
        foreach (var enemy in enemies)
        {
            Assert.True(Vector3.Distance(enemy.transform.position, Obj("Spawn0").transform.position) < 2);
            // Each enemy faces almost straight down negative z, toward the car, and gets a speed
            // from 4 to 7.
            Assert.True(enemy.transform.forward.z < -0.99f);
            Assert.InRange(enemy.GetComponent<NavMeshAgent>().speed, 4, 7);
        }
    }

    [Fact]
    public void NoEnemySpawnsWhenTheCarIsOutOfRange()
    {
        OpenRace(2);
        // Moving the car to z 200 puts it out of range, so nothing spawns.
        Obj("Race/Cars/Car0").transform.position = new Vector3(0, 0, 200);
        Do("run 2");
        Assert.Equal(0, Get<pSpawns>("Spawns").ColFromOthers);
    }

    [Fact]
    public void TrafficHeadsForTheCar()
    {
        Global.TrainSelect = 4;
        OpenRace(3);
        Do("run 0.02");
        Assert.Equal(Obj("T3").transform.position, Get<NavMeshAgent>("Traffic").destination);
    }

    [Fact]
    public void CoinTurnsInPlaceAndACarCollectsIt()
    {
        OpenRace(1);
        var start = Obj("Coin0").transform.position;
        // Touching water neither collects nor moves the coin, but a second of play turns it.
        Do("run 1", "touch Coin0 Water");
        Assert.Equal(start, Obj("Coin0").transform.position);
        Assert.NotEqual(Quaternion.identity, Obj("Coin0").transform.rotation);
        // A car's touch removes the coin, adds one to the score and plays a sound, and a second
        // coin makes 2.
        Do("touch Race/Cars/Car0 Coin0");
        Assert.Null(Obj("Coin0"));
        Assert.Equal("Score: 1", Text("TG/Score"));
        Assert.True(Get<AudioSource>("Sounds").isPlaying);
        Do("touch Race/Cars/Car0 Coin1");
        Assert.Equal("Score: 2", Text("TG/Score"));
    }

    [Fact]
    public void SmokeIsRemovedAfterItsLifeOfGameTime()
    {
        Engine.Load("Race");
        // Without a saved control choice the prompt stays up. The smoke lasts past 2.9 s and is
        // gone by 3.1 s.
        Do("run 2");
        Assert.NotNull(Obj("Smoke"));
        Do("click Race AwakeInst.UpravlenieVybrano", "run 0.9");
        Assert.NotNull(Obj("Smoke"));
        Do("run 0.2");
        Assert.Null(Obj("Smoke"));
    }

    [Fact]
    public void KnivesTurnEachFrame()
    {
        OpenGarage();
        // The single 0.02 s frame after loading turns Knife 5 degrees about x and KnifeSpin 5
        // about y, a fixed step per frame rather than per second.
        Assert.Equal(Quaternion.Euler(new Vector3(5, 0, 0)), Obj("Knife").transform.rotation);
        Assert.Equal(Quaternion.Euler(new Vector3(0, 5, 0)), Obj("KnifeSpin").transform.rotation);
    }
}
