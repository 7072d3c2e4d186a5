// The scenes and prefabs that Unity's editor would hold, built in code with the objects that the
// scripts use and their fields wired. No art: textures are blank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register must run before the first Engine.Load, since loads look scenes up by name and the Race
/// scene fetches its enemies with Resources.Load, which reads the prefabs that AddPrefab stores.
/// </summary>
public static class Scenes
{
    static bool registered;

    /// <summary>Registers the prefabs and the four scenes, once.</summary>
    public static void Register()
    {
        // Without the flag a second call would build another set of prefab objects and append all
        // four scenes again.
        if (registered)
            return;
        registered = true;
        // Eleven player and eleven rival prefabs in all; for kind UAZ and i = 5 the names are
        // UAZ_05_p and UAZ_05_ai, the number padded to two digits.
        foreach (var (kind, count) in new[] { ("Buggy", 3), ("UAZ", 5), ("Jeep", 3) })
            for (int i = 1; i <= count; i++)
            {
                // AddPrefab takes the car and its children back out of the open scene's objects
                // and files it under its name.
                Engine.AddPrefab(PlayerCar($"{kind}_{i:00}_p"));
                Engine.AddPrefab(RivalCar($"{kind}_{i:00}_ai"));
            }
        // Named Enemy0 to Enemy3, the names that Race passes to Resources.Load.
        foreach (var enemy in Many(4, i => Make<NavMeshAgent>("Enemy" + i)))
            Engine.AddPrefab(enemy.gameObject);

        // Registration order fixes the scene indices: Offroad Buggy Racing is 0, Loading 1,
        // MainMenu 2 and Race 3.
        Engine.AddScene("Offroad Buggy Racing", BuggyGame);
        Engine.AddScene("Loading", () => Make<tgFakeLoading>("Loading").fakeLoadingTime = 2);
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Race", Race);
    }

    /// <summary>Makes a named object with the component T (Transform adds none).</summary>
    static T Make<T>(string name, Component parent = null, bool active = true, Vector3 position = default) where T : Component, new()
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.transform.position = position;
        // An object made inactive here is not woken at scene load, since EndFrame wakes only
        // scripts whose object is active in the hierarchy.
        g.SetActive(active);
        // A new object already holds its Transform, so for T = Transform GetComponent returns it
        // and nothing is added; any other T is added.
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    static GameObject Obj(string name, Component parent = null, bool active = true) => Make<Transform>(name, parent, active).gameObject;

    /// <summary>
    /// Calls make with 0 to count - 1 in order, so names built as prefix + i run prefix0, prefix1
    /// and so on.
    /// </summary>
    static T[] Many<T>(int count, Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

    /// <summary>A car body: the car controller, a Rigidbody and a Collider.</summary>
    static RCCCarControllerV2 Car(string name, Component parent = null, bool active = true)
    {
        var car = Make<RCCCarControllerV2>(name, parent, active);
        car.gameObject.AddComponent<Rigidbody>();
        car.gameObject.AddComponent<Collider>();
        return car;
    }

    static GameObject PlayerCar(string name)
    {
        // car is the CheckpointScript, not the controller; as a Component it serves as the parent
        // for the arrow and the wheels.
        var car = Car(name).gameObject.AddComponent<CheckpointScript>();
        // CheckpointScript.Update turns this child toward GameManager.playerNextCheckpoint every
        // frame, so the field must be set.
        car.myDirectionArrow = Make<Transform>("Arrow", car);
        car.gameObject.AddComponent<RCCCarCameraConfig>();
        Many(4, i => Make<RCCWheelCollider>("Wheel" + i, car));
        return car.gameObject;
    }

    /// <summary>
    /// A rival gets the race-checkpoint counter and the AI controller but no arrow, wheels or
    /// camera config.
    /// </summary>
    static GameObject RivalCar(string name)
    {
        var car = Car(name).gameObject;
        car.AddComponent<AICheckpointScript>();
        car.AddComponent<RCCAICarController>();
        return car;
    }

    static void BuggyGame()
    {
        var menu = Make<MenuScript>("Menu");
        menu.menuCanvas = menu.gameObject;
        menu.windowOrigin = Obj("Origin", menu);
        // Shop and Levels start inactive, so the scene load does not wake the scripts made under
        // them, such as ShopBarScript and ShopRouteScript; Origin is the window active at start.
        menu.windowShop = Obj("Shop", menu, false);
        menu.windowLevels = Obj("Levels", menu, false);
        menu.rewardButton = Obj("rewardButton", menu);
        menu.CHEATPanel = Obj("CHEATPanel", menu);

        var shop = menu.windowShop.transform;
        menu.moneyShop = Make<Text>("moneyShop", shop);
        menu.btnToTracks = Make<Image>("btnToTracks", shop);
        menu.carBuyPanel = Obj("carBuyPanel", shop);
        menu.carBuyBtn = Make<Image>("carBuyBtn", menu.carBuyPanel.transform);
        menu.carCost = Make<Text>("carCost", menu.carBuyPanel.transform);
        menu.shopBars = Many(3, i => Make<ShopBarScript>("shopBars" + i, shop));
        // Builds eight cells per bar, cell0 to cell7, each holding one child named fill.
        foreach (var bar in menu.shopBars)
            Many(8, i => Make<Transform>("fill", Make<Transform>("cell" + i, bar)));
        menu.shopItemTexts = Many(3, i => Make<Text>("shopItemTexts" + i, shop));
        menu.shopItemButtons = Many(3, i => Make<Image>("shopItemButtons" + i, shop));

        var tracks = menu.windowLevels.transform;
        menu.moneyTracks = Make<Text>("moneyTracks", tracks);
        menu.btnToPlay = Make<Image>("btnToPlay", tracks);
        menu.routeBuyPanel = Obj("routeBuyPanel", tracks);
        menu.routeBuyBtn = Make<Image>("routeBuyBtn", menu.routeBuyPanel.transform);
        menu.routeCost = Make<Text>("routeCost", menu.routeBuyPanel.transform);
        menu.routeStars = Make<ShopRouteScript>("routeStars", tracks);
        Many(5, i => Make<Transform>("star", Make<Transform>("route" + i, menu.routeStars)));
        menu.racePanel = Obj("racePanel", tracks);
        menu.missionStar = Obj("missionStar", tracks);
        menu.noRecord = Make<Text>("noRecord", tracks);
        // The host's show command prints an enabled Text with its text, so this label reads no
        // record until something changes it.
        menu.noRecord.text = "no record";
        menu.prevRecord = Make<Text>("prevRecord", tracks);
        menu.routesImages = Many(5, i => Obj("routesImages" + i, tracks));
        menu.missionsTexts = Many(5, i => Obj("missionsTexts" + i, tracks));

        var canvas = Make<Transform>("GameCanvas");
        menu.gameCanvas = canvas.gameObject;
        menu.carTransforms = Make<Transform>("CarTransforms");
        // Eleven slots, as many as the player prefabs (3 + 5 + 3), spaced 5 apart: Slot0 at (0, 0,
        // 20), Slot10 at (50, 0, 20).
        Many(11, i => Make<Transform>("Slot" + i, menu.carTransforms, position: new Vector3(5 * i, 0, 20)));
        menu.carPool = Make<Transform>("CarPool");
        menu.trBuggy = Make<Transform>("ShopBuggy", position: new Vector3(0, 0, 5));
        menu.trUAZ = Make<Transform>("ShopUAZ", position: new Vector3(0, 0, 6));
        menu.trJeep = Make<Transform>("ShopJeep", position: new Vector3(0, 0, 7));

        var game = Make<GameManager>("GameManager");
        game.levels = Many(5, i => Level(i, game));
        game.goodFlag = new Texture { name = "goodFlag" };
        game.badFlag = new Texture { name = "badFlag" };
        game.carCamera = Make<RCCCarCamera>("CarCamera", game);
        game.GameWindow = Obj("GameWindow", canvas);
        var hud = game.GameWindow.transform;
        game.UICheckpoint = Obj("UICheckpoint", hud);
        game.UILap = Make<Text>("UILap", hud);
        game.UITime = Make<Text>("UITime", hud);
        game.UIPos = Make<Text>("UIPos", hud);
        game.UIGas = Make<Image>("UIGas", hud);
        game.UIBrake = Make<Image>("UIBrake", hud);
        game.UI321Text = Make<Text>("UI321Text", hud);
        game.UIAlertFinish = Obj("UIAlertFinish", canvas);
        game.PauseWindow = Obj("PauseWindow", canvas, false);
        game.FinishWindow = Obj("FinishWindow", canvas, false);
        var result = game.FinishWindow.transform;
        game.UIFinishPos = Make<Text>("UIFinishPos", result);
        game.UIFinishReward = Make<Text>("UIFinishReward", result);
        game.UIFinishPrevRecord = Obj("UIFinishPrevRecord", result);
        game.UIFinishPrevRecordText = Make<Text>("UIFinishPrevRecordText", game.UIFinishPrevRecord.transform);
        game.UIFinishNewRecordText = Make<Text>("UIFinishNewRecordText", result);
        game.UIFinishNewRecordAchieved = Obj("UIFinishNewRecordAchieved", result);

        var sounds = Make<Transform>("_SOUNDS");
        Make<AudioSource>("MusicMenu", sounds);
        Make<AudioSource>("MusicGame", sounds);
        menu.adsScript = Make<AdsScript>("Ads");
        // No field holds this object; LANRIDORFlurry.Instance finds it with FindObjectOfType the
        // first time it is asked for.
        Make<LANRIDORFlurry>("Analytics");
    }

    /// <summary>A track: checkpoints, start grids, finishes and routes for both directions.</summary>
    static GameObject Level(int index, Component parent)
    {
        var level = Make<Transform>("Level" + index, parent);
        var checkpoints = Make<Transform>("Checkpoints", level);
        // Make<Collider> runs first, so each Flag is a child of its checkpoint; CP i sits at (10i,
        // 0, 50i), so CP3 is at (30, 0, 150).
        Many(6, i => Make<MeshRenderer>("Flag", Make<Collider>("CP" + i, checkpoints, position: new Vector3(10 * i, 0, 50 * i))));
        foreach (var starts in new[] { Make<Transform>("StartsForward", level), Make<Transform>("StartsReverse", level) })
            Many(4, i => Make<Transform>("Start" + i, starts, position: new Vector3(4 * i, 0, 0)));
        foreach (string name in new[] { "FinishForward", "FinishReverse", "RouteForward", "RouteReverse" })
            Make<Transform>(name, level);
        return level.gameObject;
    }

    static void MainMenu()
    {
        var garage = Make<TrainSelect>("Garage");
        garage.cam = Make<Camera>("Camera", garage);
        garage.Score = Make<Text>("Score", garage);
        garage.toys = Obj("Toys", garage);
        // Fifteen cars, Car0 to Car14, under Toys, as many as Global.ships holds; only Car0 (i ==
        // 0) starts active.
        garage.trains = Many(15, i => Obj("Car" + i, garage.toys.transform, i == 0));
        garage.buttonNext = Obj("Next", garage);
        garage.buttonNextInv = Obj("NextInv", garage);
        garage.buttonPrev = Obj("Prev", garage);
        garage.buttonPrevInv = Obj("PrevInv", garage);
        garage.Play = Obj("Play", garage);
        garage.Buy = Obj("Buy", garage);
        garage.wintext = Obj("WinText", garage, false);
        garage.random = Make<Button>("Random", garage);
        Make<Text>("Text", garage.random).text = "Random car chest";
        garage.nameTrain = Make<Text>("Name", garage);
        garage.spent = Make<Text>("Spent", garage);
        garage.sliders = Many(5, i => Make<Slider>("Slider" + i, garage));
        garage.money = Many(5, i => Make<Text>("Price" + i, garage));
        garage.speedrotate = 1;
        garage.tmp = new List<int>();
        Make<GBNHZshow>("GBNHZshow");
        Make<GBNFlurry>("Analytics");
        Make<KnifeRotate>("Knife").speed = 5;
        Make<KnifeSpin>("KnifeSpin").speed = 5;
    }

    static void Race()
    {
        var race = Make<AwakeInst>("Race");
        race.TimerRace = 3;
        race.Level1 = Obj("Level1", race, false);
        race.Level2 = Obj("Level2", race, false);
        race.Level3 = Obj("Level3", race, false);
        var cars = Make<Transform>("Cars", race);
        // Fifteen inactive cars, as many as Global.ships holds; Cars is built from CarsRCC, so
        // both arrays share indices and Cars[i] is the object of CarsRCC[i].
        race.CarsRCC = Many(15, i => Car("Car" + i, cars, false));
        race.Cars = race.CarsRCC.Select(c => c.gameObject).ToArray();
        foreach (var car in race.Cars)
            car.transform.position = new Vector3(0, 0, -10);
        var rivals = Make<Transform>("CarsAI", race);
        race.CarsAIRCC = Many(2, i => Car("AI" + i, rivals));
        race.CarsAI = race.CarsAIRCC.Select(c => c.gameObject).ToArray();
        foreach (var rival in race.CarsAI)
            rival.AddComponent<AICheckpointReached>();
        var targets = Make<Transform>("Targets", race);
        race.Targets = Many(6, i => Make<Transform>("T" + i, targets, position: new Vector3(5 * i, 0, 0)).gameObject);
        race.Obratniy = Make<Text>("Countdown", race);
        race.VyborUprav = Obj("ControlChoice", race, false);
        race.music = Make<AudioSource>("Music", race);
        race.Allracetim = Make<Timer>("RaceTime", race);
        // Disabled, so frames skip its Update and the clock stays at zero until it is enabled.
        race.Allracetim.enabled = false;
        // Timer.Update looks up the Text with GetComponent on its own object, so the label must
        // sit on the same object as the Timer.
        race.Allracetim.gameObject.AddComponent<Text>();

        race.TG = Make<tgGame>("TG");
        race.TG.scoretext = Make<Text>("Score", race.TG);
        var checkpoints = Make<Transform>("Checkpoints");
        string[] names = { "cp0", "cp1", "finish" };
        // For i = 2 the name is finish, placed at (0, 0, 300); cp0 and cp1 sit at z = 100 and 200,
        // and each has a child named Trigger carrying the Collider.
        Many(3, i => Make<Collider>("Trigger", Make<Transform>(names[i], checkpoints, position: new Vector3(0, 0, 100 * (i + 1)))));
        Make<Collider>("Water").gameObject.tag = "Water";
        var spawns = Make<pSpawns>("Spawns");
        spawns.maxCol = 2;
        // Loads Enemy0 to Enemy3, the NavMeshAgent prefabs that Register stored, so this works
        // only once Register has run.
        spawns.goZombies = Many(4, i => (GameObject)Resources.Load("Enemy" + i));
        var spawn = Make<pSpawn>("Spawn0", spawns, position: new Vector3(0, 0, 70));
        spawn.tdelay = 1;
        spawn.gameObject.AddComponent<MeshRenderer>();
        Make<TrafficMove>("Traffic").gameObject.AddComponent<NavMeshAgent>();
        Make<Collider>("Coin0", position: new Vector3(0, 1, 30)).gameObject.AddComponent<coin>();
        Make<Collider>("Coin1", position: new Vector3(5, 1, 40)).gameObject.AddComponent<coin>();
        var sounds = Make<audiocontroller>("Sounds");
        sounds.source = new[] { sounds.gameObject.AddComponent<AudioSource>() };
        Make<Destroyer>("Smoke").life = 1;
        Make<ShootScript>("Shooter");
        Make<VerySpecialCheckpoint>("Special");
    }
}
