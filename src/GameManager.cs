/*
 * Runs one race. It reads the chosen level, mission and car from PlayerPrefs, builds the track,
 * spawns the player and three AI cars, and runs a three-second countdown before the race clock
 * starts. The checkpoints form a ring under the level's first child. PlayerReachedCheckpoint moves
 * the player's target around that ring, counts laps and calls Win when the finish is reached on
 * the last lap. Win starts a two-second unscaled alert, and Update turns it into ShowFinish, which
 * freezes time and stores the reward, star and record. The buttons pause, resume or reload scene
 * 0, and PlayerPrefs flags tell that scene whether to race or show a menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [Header("=== Manual Settings ===")]
    public RCCCarCamera carCamera;
    public GameObject[] levels;
    public Texture goodFlag;
    public Texture badFlag;
    [Header("=== Info Region ===")]
    public int level;
    public int mission;
    public int playerCarID;
    public int statThrust;
    public int statMaxSpeed;
    public int statSteer;
    public Transform checkpoints;
    public Transform playerNextCheckpoint;
    public Transform finishCheckpoint;
    [Header("=== Race UI ===")]
    public GameObject GameWindow;
    public GameObject UICheckpoint;
    public Text UILap;
    public Text UITime;
    public Text UIPos;
    public Image UIGas;
    public Image UIBrake;
    public Text UI321Text;
    [Header("=== Other UI ===")]
    public GameObject UIAlertFinish;
    public GameObject PauseWindow;
    public GameObject FinishWindow;
    public Text UIFinishPos;
    public Text UIFinishReward;
    public GameObject UIFinishPrevRecord;
    public Text UIFinishPrevRecordText;
    public Text UIFinishNewRecordText;
    public GameObject UIFinishNewRecordAchieved;

    int playerNextCheckpointID;
    int currentLap;
    int currentPos;
    float timeToShowCheckpointText;

    /// <summary>
    /// A negative value means no finish alert is pending. Win sets it to 2.
    /// </summary>
    float timeToShowFinish = -1;

    TimeSpan currentMissionTime;
    double missionTimeInMillis;
    /// <summary>
    /// Holds the stored best time as minutes, seconds and milliseconds. It stays null when this
    /// level and mission have no record yet.
    /// </summary>
    int[] recordDataForMission;

    /// <summary>
    /// Missions 0 and 3 use direction 1. All others use 2. The value also picks which start, finish
    /// and route children of the level are used.
    /// </summary>
    public int direction { get { return ((mission == 0 || mission == 3) ? 1 : 2); } }
    /// <summary>
    /// Missions 2 and 4 have two laps. Every other mission has one.
    /// </summary>
    public int lapsTotal { get { return ((mission == 2 || mission == 4) ? 2 : 1); } }

    Transform starts;
    GameObject finish;
    GameObject route;

    CheckpointScript playerObj;
    AICheckpointScript[] enemies;

    /// <summary>
    /// Maps playerCarID to the Resources prefab name. An ID without an entry makes the indexer in
    /// Awake throw.
    /// </summary>
    Dictionary<int, string> playerCars = new Dictionary<int, string>
    {
        {0, "Buggy_01_p"},
        {1, "Buggy_02_p"},
        {2, "Buggy_03_p"},
        {3, "UAZ_01_p"},
        {4, "UAZ_02_p"},
        {5, "UAZ_03_p"},
        {6, "UAZ_04_p"},
        {7, "UAZ_05_p"},
        {8, "Jeep_01_p"},
        {9, "Jeep_02_p"},
        {10, "Jeep_03_p"},
    };
    /// <summary>
    /// Keyed by level * 5 + slot (0–2). Level 1, for example, uses keys 5, 6 and 7.
    /// </summary>
    Dictionary<int, string> AICars = new Dictionary<int, string>
    {
        {0, "Buggy_01_ai"},
        {1, "Buggy_02_ai"},
        {2, "Buggy_03_ai"},
        {5, "UAZ_01_ai"},
        {6, "Buggy_03_ai"},
        {7, "UAZ_02_ai"},
        {10, "UAZ_03_ai"},
        {11, "UAZ_01_ai"},
        {12, "UAZ_05_ai"},
        {15, "Jeep_01_ai"},
        {16, "Jeep_02_ai"},
        {17, "UAZ_03_ai"},
        {20, "Jeep_03_ai"},
        {21, "Jeep_01_ai"},
        {22, "Jeep_02_ai"},
    };

    void Awake()
    {
        // The scene only builds a race when the flag is 0, as OnReplayClick sets it. Otherwise the
        // object is deactivated, so Start never runs.
        if (PlayerPrefs.GetInt("isMenu", 1) == 1)
        {
            gameObject.SetActive(false);
            return;
        }

        level = PlayerPrefs.GetInt("level");
        mission = PlayerPrefs.GetInt("mission");

        playerCarID = PlayerPrefs.GetInt("playerCarID");
        // The stored int, 1000 by default, becomes a CarStats whose first three entries give
        // thrust, max speed and steer.
        MenuScript.CarStats carStats = PlayerPrefs.GetInt("car_" + playerCarID + "_stats", 1000);
        statThrust = carStats[0];
        statMaxSpeed = carStats[1];
        statSteer = carStats[2];

        // A record is read only if its minutes key exists. The seconds and milliseconds keys are
        // assumed to be saved with it, as ShowFinish does.
        if (PlayerPrefs.HasKey(level + "_" + mission + "_recordMin"))
            recordDataForMission = new int[] {
                PlayerPrefs.GetInt(level + "_" + mission + "_recordMin"),
                PlayerPrefs.GetInt(level + "_" + mission + "_recordSec"),
                PlayerPrefs.GetInt(level + "_" + mission + "_recordMillis")
            };

        currentLap = 1;

        // Each level is expected to have child 0 for checkpoints, children 1/2 for starts, 3/4 for
        // finish and 5/6 for route, one of each pair per direction.
        checkpoints = levels[level].transform.GetChild(0);
        playerNextCheckpointID = 0;
        playerNextCheckpoint = checkpoints.GetChild(playerNextCheckpointID);
        // The player starts aiming at checkpoint 0. Direction 1 climbs 0,1,…,last and direction 2
        // goes 0,last,…,1, so in both cases the finish is the last checkpoint before wrapping back
        // to 0.
        finishCheckpoint = (direction == 1 ? checkpoints.GetChild(checkpoints.childCount - 1) : checkpoints.GetChild(1));
        starts = levels[level].transform.GetChild(direction);
        finish = levels[level].transform.GetChild(direction + 2).gameObject;
        route = levels[level].transform.GetChild(direction + 4).gameObject;

        for (int i = 0; i < levels.Length; i++)
            levels[i].SetActive(i == level);

        // Every child of the chosen level is hidden, then only checkpoints, starts and route are
        // shown again. The finish stays hidden until PlayerReachedCheckpoint reveals it.
        foreach (Transform child in levels[level].transform)
            child.gameObject.SetActive(false);

        checkpoints.gameObject.SetActive(true);
        starts.gameObject.SetActive(true);
        route.SetActive(true);

        // All flags are marked bad first, so only the current target shows the good texture.
        foreach (MeshRenderer flag in checkpoints.GetComponentsInChildren<MeshRenderer>())
            flag.material.SetTexture("_MainTex", badFlag);

        playerNextCheckpoint.GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", goodFlag);

        // Start child 0 holds the player, and children 1–3 hold the AI cars. All cars share the
        // starts rotation.
        GameObject _playerObj = Instantiate(Resources.Load(playerCars[playerCarID]), starts.GetChild(0).position, starts.rotation) as GameObject;
        playerObj = _playerObj.GetComponent<CheckpointScript>();
        RCCCarControllerV2 _playerControl = _playerObj.GetComponent<RCCCarControllerV2>();
        // Each stat point adds a fixed amount to its base value. For example, thrust 2 gives 3500
        // + 500 = 4000 torque.
        _playerControl.engineTorque = 3500 + 250 * statThrust;
        _playerControl.maxspeed = 90 + 10 * statMaxSpeed;
        _playerControl.steerAngle = 36 + 3 * statSteer;

        carCamera.playerCar = playerObj.transform;
        enemies = new AICheckpointScript[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject _object = Instantiate(Resources.Load(AICars[level * 5 + i]), starts.GetChild(i + 1).position, starts.rotation) as GameObject;
            enemies[i] = _object.GetComponent<AICheckpointScript>();
        }

        UILap.text = currentLap + "/" + lapsTotal;

        missionTimeInMillis = 0;
        currentMissionTime = TimeSpan.FromMilliseconds(missionTimeInMillis);
        UITime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", currentMissionTime.Minutes, currentMissionTime.Seconds, currentMissionTime.Milliseconds);

        GameObject.Find("_SOUNDS/MusicGame").GetComponent<AudioSource>().Play();

        UICheckpoint.SetActive(false);

        // Set before the coroutine starts so that the first Update already pins the cars in place.
        isStarting = true;
        StartCoroutine("Start321");
    }
    void Start()
    {
        // Resets the flag so that a later plain load of scene 0 shows the menu unless a replay
        // sets it again.
        PlayerPrefs.SetInt("isMenu", 1);

        carCamera.transform.LookAt(checkpoints.GetChild(0));
    }
    /// <summary>
    /// Holds the AI and hides the pedal UI for three scaled seconds, then releases everything. The
    /// START text stays visible for one more second.
    /// </summary>
    IEnumerator Start321()
    {
        for (int i = 0; i < 3; i++)
        {
            enemies[i].GetComponent<RCCAICarController>().enabled = false;
            UIGas.enabled = false;
            UIBrake.enabled = false;
        }

        UI321Text.text = "3";
        yield return new WaitForSeconds(1);
        UI321Text.text = "2";
        yield return new WaitForSeconds(1);
        UI321Text.text = "1";
        yield return new WaitForSeconds(1);
        UI321Text.text = "START";

        for (int i = 0; i < 3; i++)
        {
            enemies[i].GetComponent<RCCAICarController>().enabled = true;
            UIGas.enabled = true;
            UIBrake.enabled = true;
        }
        // Clearing this lets Update stop zeroing velocities and start the race clock.
        isStarting = false;
        yield return new WaitForSeconds(1);
        UI321Text.gameObject.SetActive(false);
    }

    bool isStarting;
    void Update()
    {
        // Each frame during the countdown, every car's velocity is zeroed so that no car can roll
        // off early.
        if (isStarting)
        {
            playerObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
            foreach (AICheckpointScript enemy in enemies)
                enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        // The alert is visible while the countdown is above zero.
        bool timer = timeToShowFinish > 0;
        UIAlertFinish.SetActive(timer);
        // Uses unscaled time, so the alert keeps counting down even while timeScale is 0.
        timeToShowFinish -= Time.unscaledDeltaTime;

        // This branch fires only on the frame the countdown crosses zero. Afterwards the value
        // stays negative, so ShowFinish runs once.
        if (timer && timeToShowFinish <= 0)
        {
            timer = false;
            ShowFinish();
        }

        // The clock runs on scaled time, so a pause with timeScale 0 stops it. It also stops while
        // the finish alert is shown.
        if (!isStarting && !timer)
        {
            missionTimeInMillis += Time.deltaTime * 1000; // Increment the uptime counter
            currentMissionTime = TimeSpan.FromMilliseconds(missionTimeInMillis); // Convert our milliseconds uptime counter into a time structure for formatting purposes
            UITime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", currentMissionTime.Minutes, currentMissionTime.Seconds, currentMissionTime.Milliseconds); // Display our time!
            // Set to 3 at each checkpoint, so the text stays visible for three unscaled seconds.
            UICheckpoint.SetActive(timeToShowCheckpointText > 0);
            timeToShowCheckpointText -= Time.unscaledDeltaTime;
        }
    }
    /// <summary>
    /// Stops every bot whose currentLap equals lapsTotal. The enabled check skips bots that were
    /// already stopped.
    /// </summary>
    public void DisableFinishedBots()
    {
        foreach (AICheckpointScript enemy in enemies)
        {
            if (enemy.currentLap == lapsTotal && enemy.enabled)
            {
                enemy.GetComponent<RCCAICarController>().enabled = false;
                enemy.enabled = false;
            }
        }
    }
    /// <summary>
    /// The player starts in 4th and moves up one place for each bot with strictly fewer checkpoints
    /// passed. A tie leaves the player behind that bot.
    /// </summary>
    public void CheckPlayerPlace()
    {
        currentPos = 4;
        foreach (AICheckpointScript enemy in enemies)
        {
            if (enemy.checkpointsPassed < playerObj.checkpointsPassed)
                currentPos--;
        }
    }
    public void PlayerReachedCheckpoint()
    {
        // Reaching the finish either ends the race on the last lap or starts the next lap. For
        // example, with two laps the first pass sets the counter to 2/2.
        if (playerNextCheckpoint == finishCheckpoint)
        {
            if (currentLap == lapsTotal)
            {
                Win();
                return;
            }
            else
            {
                currentLap++;
                UILap.text = currentLap + "/" + lapsTotal;
            }
        }
        // Advances with wraparound. With 5 checkpoints and direction 1, ID 4 becomes 5 and then 0.
        if (direction == 1)
        {
            playerNextCheckpointID++;
            if (playerNextCheckpointID == checkpoints.childCount)
                playerNextCheckpointID = 0;
        }
        else
        {
            playerNextCheckpointID--;
            if (playerNextCheckpointID < 0)
                playerNextCheckpointID = checkpoints.childCount - 1;
        }

        // Moves the good-flag highlight from the old target to the new one.
        playerNextCheckpoint.GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", badFlag);
        playerNextCheckpoint = checkpoints.GetChild(playerNextCheckpointID);
        playerNextCheckpoint.GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", goodFlag);
        // The finish object is shown only on the last lap while the finish is the current target.
        finish.SetActive(currentLap == lapsTotal && playerNextCheckpoint == finishCheckpoint);
        CheckPlayerPlace();

        UIPos.text = currentPos + "/4";
        timeToShowCheckpointText = 3;
    }
    /// <summary>
    /// Hides the level, the race UI and the direction arrow, then hands over to the Update
    /// countdown, which calls ShowFinish two seconds later.
    /// </summary>
    public void Win()
    {
        CheckPlayerPlace();
        playerObj.myDirectionArrow.gameObject.SetActive(false);
        GameWindow.SetActive(false);
        levels[level].SetActive(false);
        timeToShowFinish = 2;
    }
    public void ShowFinish()
    {
        // Picks the English ordinal suffix. Place 4 gives "th".
        string position = currentPos == 1 ? "st" : (currentPos == 2 ? "nd" : (currentPos == 3 ? "rd" : "th"));
        // Place 1 gives 300, place 2 gives 200, place 3 gives 100 and place 4 gives 0.
        int placeBonus = currentPos > 3 ? 0 : 400 - currentPos * 100;
        // Level 0, mission 2, 1st place gives 200 + 150 + 100 + 300 = 750.
        int reward = 200 + 50 * (mission + 1) + 100 * (level + 1) + placeBonus;
        // Times are compared as total milliseconds, for example 01:05:250 as 65250. A missing
        // record always counts as beaten.
        bool newRecord = recordDataForMission == null ||
            currentMissionTime.Minutes * 60000 + currentMissionTime.Seconds * 1000 + currentMissionTime.Milliseconds <
            recordDataForMission[0] * 60000 + recordDataForMission[1] * 1000 + recordDataForMission[2];
        bool starGot = PlayerPrefs.GetInt(level + "_" + mission + "_star", 0) == 1;
        // Missions 0–2 award the star for any podium place. Missions 3 and above require first
        // place.
        bool starGotNow = mission < 3 ? currentPos < 4 : currentPos == 1;

        LANRIDORFlurry.Instance.pSetEventKeyVal("Player Finishes Race CarID", playerCarID.ToString());
        LANRIDORFlurry.Instance.pSetEventKeyVal("Player Finishes Race Route", level.ToString());
        LANRIDORFlurry.Instance.pSetEventKeyVal("Player Finishes Race Mission", mission.ToString());
        LANRIDORFlurry.Instance.pSetEventKeyVal("Player Finishes Race Position", currentPos.ToString());

        FindObjectOfType<AdsScript>().EndRaceAds();

        // Freezes physics and the race clock while the finish window is open. The buttons restore
        // timeScale 1.
        Time.timeScale = 0f;

        UIFinishPos.text = currentPos + position;
        UIFinishReward.text = reward.ToString();

        UIFinishNewRecordText.text= UITime.text;
        UIFinishNewRecordAchieved.SetActive(newRecord);
        UIFinishPrevRecord.SetActive(!newRecord);
        if (!newRecord)
            UIFinishPrevRecordText.text = string.Format("{0:D2}:{1:D2}:{2:D3}", recordDataForMission[0], recordDataForMission[1], recordDataForMission[2]);

        FinishWindow.SetActive(true);

        // The star key is only ever set to 1, and never cleared here.
        if (!starGot && starGotNow)
        {
            PlayerPrefs.SetInt(level + "_" + mission + "_star", 1);
        }
        if (newRecord)
        {
            PlayerPrefs.SetInt(level + "_" + mission + "_recordMin", currentMissionTime.Minutes);
            PlayerPrefs.SetInt(level + "_" + mission + "_recordSec", currentMissionTime.Seconds);
            PlayerPrefs.SetInt(level + "_" + mission + "_recordMillis", currentMissionTime.Milliseconds);
        }
        // The reward is added to any stored money, which defaults to 0.
        PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney", 0) + reward);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Zero timeScale stops the scaled race clock. The unscaled checkpoint-text timer keeps
    /// running.
    /// </summary>
    public void OnPauseClick()
    {
        LANRIDORFlurry.Instance.pSetEventStr("On Click Pause");
        Time.timeScale = 0;
        PauseWindow.SetActive(true);
        GameWindow.SetActive(false);
    }
    public void OnResumeClick()
    {
        LANRIDORFlurry.Instance.pSetEventStr("On Click Resume From Pause");
        Time.timeScale = 1;
        PauseWindow.SetActive(false);
        GameWindow.SetActive(true);
    }
    /// <summary>
    /// Setting isMenu to 0 makes the reloaded scene 0 build the same race again from the stored
    /// prefs.
    /// </summary>
    public void OnReplayClick()
    {
        LANRIDORFlurry.Instance.pSetEventStr("On Click Restart Race");
        PlayerPrefs.SetInt("isMenu", 0);
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }
    /// <summary>
    /// Leaves isMenu at 1, as set in Start, so scene 0 opens its menu. isLevels picks the track
    /// list over the shop.
    /// </summary>
    public void OnLevelsClick()
    {
        PlayerPrefs.SetInt("isOrigin", 0);
        PlayerPrefs.SetInt("isLevels", 1);
        Time.timeScale = 1;
        LANRIDORFlurry.Instance.pSetEventStr("To Menu Tracks From Race");
        Application.LoadLevel(0);
    }
    public void OnShopClick()
    {
        PlayerPrefs.SetInt("isOrigin", 0);
        PlayerPrefs.SetInt("isLevels", 0);
        Time.timeScale = 1;
        LANRIDORFlurry.Instance.pSetEventStr("To Menu Shop From Race");
        Application.LoadLevel(0);
    }
}
