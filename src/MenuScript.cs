/*
 * Runs the garage and track menu. Awake loads progress from PlayerPrefs, spawns every car into a
 * pool as an inert display model and opens one of three windows. Update redraws money, the shop
 * and the track panel every frame from that state, while button handlers change the selection,
 * spend money and save. Upgrades live in CarStats, packed as decimal digits in one int key per
 * car. Starting a race stores the choices, sets isMenu to 0 and loads the race scene; with isMenu
 * 0, Awake shows the game canvas and loads nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuScript : MonoBehaviour
{

	/// <summary>
	/// Holds three upgrade levels, one decimal digit each, and converts to and from the int kept in
	/// PlayerPrefs. For example, 1213 gives thrust 2, maxSpeed 1 and steerability 3, and casting
	/// back gives 1000 + 200 + 10 + 3 = 1213; the thousands digit is dropped on reading.
	/// </summary>
	public struct CarStats
	{
		int thrust;
		int maxSpeed;
		int steerability;

		/// <summary>
		/// Index 0 is thrust and 1 is maxSpeed; any other index reads or writes steerability.
		/// </summary>
		public int this[int i]
		{
			get
			{
				if (i == 0) return thrust;
				else if (i == 1) return maxSpeed;
				else return steerability;
			}
			set
			{
				if (i == 0) thrust = value;
				else if (i == 1) maxSpeed = value;
				else steerability = value;
			}
		}

		public static implicit operator CarStats(int threeNumber)
		{
			return new CarStats
			{
				thrust = (threeNumber / 100) % 10,
				maxSpeed = (threeNumber / 10) % 10,
				steerability = threeNumber % 10
			};
		}

		/// <summary>
		/// Each level must stay within 0 to 9, or it carries into the digit beside it; limitStats
		/// caps them at 8.
		/// </summary>
		public static explicit operator int(CarStats Cs)
		{
			return 1000 + 100 * Cs.thrust + 10 * Cs.maxSpeed + Cs.steerability;
		}
	}

	const int carsTotal = 11;
	const int tracksTotal = 5;
	const int racesPerTrack = 5;

	// =============================================

	[Header("=== Scene Settings ===")]

	public AdsScript adsScript;

	public GameObject menuCanvas;
	public GameObject gameCanvas;

	public Transform carTransforms;
	public Transform carPool;
	public Transform trBuggy, trUAZ, trJeep;

	// =============================================

	[Header("=== UI Settings ===")]
	public GameObject windowOrigin;
	public GameObject windowShop;
	public GameObject windowLevels;

	public Text moneyShop;
	public Text moneyTracks;

	Color32 btnActive;
	Color32 btnInactive;

	// ============================

	[Header("=== UI Shop ===")]
	public GameObject rewardButton;
	public GameObject CHEATPanel;
	public Image btnToTracks;
	public GameObject carBuyPanel;
	public Image carBuyBtn;
	public Text carCost;
	public ShopBarScript[] shopBars;
	public Text[] shopItemTexts;
	public Image[] shopItemButtons;

	// ============================

	[Header("=== UI Races ===")]
	public Image btnToPlay;
	public GameObject routeBuyPanel;
	public Image routeBuyBtn;
	public Text routeCost;
	public ShopRouteScript routeStars;
	public GameObject racePanel;
	public GameObject missionStar;
	public Text noRecord;
	public Text prevRecord;
	public GameObject[] routesImages;
	public GameObject[] missionsTexts;

	// =============================================

	bool[] carsOwned;
	bool[] tracksOwned;
	bool[][] starsGained;
	int[][][] recordsTime;

	int playerMoney;

	int playerCarID;
	int currentTrackID;
	int currentMissionID;

	/// <summary>
	/// Price tables: carsCosts by car ID, tracksCosts by track ID, and statsCosts by the current
	/// level of the stat being raised, so its eight entries cover levels 0 to 7, the highest level
	/// below a limit of 8.
	/// </summary>
	int[] carsCosts = { 0, 350, 1000, 1400, 2000, 2900, 4400, 6700, 10400, 16600, 27000 };
	int[] statsCosts = { 350, 400, 500, 600, 700, 800, 1000, 1300 };
	int[] tracksCosts = { 0, 400, 600, 900, 1500 };

	Dictionary<int, string> playerCars = new Dictionary<int, string>
	{
		{ 0, "Buggy_01_p" }, { 1, "Buggy_02_p" }, { 2, "Buggy_03_p" },
		{ 3, "UAZ_01_p" }, { 4, "UAZ_02_p" }, { 5, "UAZ_03_p" }, { 6, "UAZ_04_p" }, { 7, "UAZ_05_p" },
		{ 8, "Jeep_01_p" }, { 9, "Jeep_02_p" }, { 10, "Jeep_03_p" }
	};

	/// <summary>
	/// Per car ID in CarStats form, the starting levels and the highest level each stat may reach;
	/// the shop bar shows the limit as its cell count.
	/// </summary>
	CarStats[] baseStats = { 1000, 1120, 1102, 1221, 1213, 1222, 1332, 1314, 1342, 1424, 1444 };
	CarStats[] limitStats = { 1444, 1564, 1546, 1665, 1657, 1666, 1776, 1758, 1786, 1868, 1888 };

	CarStats[] playerStats;

	// =============================================
	// LOAD START
	// =============================================

	void Awake()
	{
		// if just game completed
		// switch to game canvas and finish setup there
		if (PlayerPrefs.GetInt("isMenu", 1) == 0)
		{
			// With isMenu 0, none of the fields below are filled, and turning this object off
			// keeps Update and its lookups from running.
			menuCanvas.SetActive(false);
			gameCanvas.SetActive(true);
			gameObject.SetActive(false);  // deactivate menu canvas
			return;
		}

		// else
		// proceed with menu canvas

		gameCanvas.SetActive(false);
		menuCanvas.SetActive(true);

		// reset player pref stuff which is car/track/mission related

		carsOwned = new bool[carsTotal];
		for (int i = 0; i < carsTotal; i++)
			carsOwned[i] = PlayerPrefs.GetInt("car_" + i + "_owned", 0) == 1;

		carsOwned[0] = true;  // always owning 1st car

		playerStats = new CarStats[carsTotal];

		for (int i = 0; i < carsTotal; i++)
		{
			// An upgraded car has a packed stats key; otherwise it starts from baseStats, whose
			// int literals went through the implicit operator.
			if (PlayerPrefs.HasKey("car_" + i + "_stats"))
				playerStats[i] = PlayerPrefs.GetInt("car_" + i + "_stats");
			else
				playerStats[i] = baseStats[i];
		}

		tracksOwned = new bool[tracksTotal];
		for (int i = 0; i < tracksTotal; i++)
			tracksOwned[i] = PlayerPrefs.GetInt("track_" + i + "_owned", 0) == 1;

		tracksOwned[0] = true;  // always owning 1st track

		starsGained = new bool[tracksTotal][];
		for (int i = 0; i < tracksTotal; i++)
		{
			starsGained[i] = new bool[racesPerTrack];
			for (int j = 0; j < racesPerTrack; j++)
				starsGained[i][j] = PlayerPrefs.GetInt(i + "_" + j + "_star", 0) == 1;
		}

		// A mission with no saved minutes keeps a null entry, which Update shows as no record;
		// otherwise the entry is minutes, seconds and milliseconds.
		recordsTime = new int[tracksTotal][][];
		for (int i = 0; i < tracksTotal; i++)
		{
			recordsTime[i] = new int[racesPerTrack][];
			for (int j = 0; j < racesPerTrack; j++)
				if (PlayerPrefs.HasKey(i + "_" + j + "_recordMin"))
				{
					recordsTime[i][j] = new int[] {
						PlayerPrefs.GetInt(i + "_" + j + "_recordMin"),
						PlayerPrefs.GetInt(i + "_" + j + "_recordSec"),
						PlayerPrefs.GetInt(i + "_" + j + "_recordMillis")
                    };
				}
		}

		// set up shop stuff

		CHEATPanel.SetActive(false);

		playerMoney = PlayerPrefs.GetInt("playerMoney", 0);

		// need to do that for button to initialize in IMA DK Unity SDK context, magic!
		rewardButton.SetActive(false);
		rewardButton.SetActive(true);

		// Load cars into pool on scene, deactivate them

		for (int i = 0; i < carsTotal; i++)
		{
			// Each prefab is loaded by name from Resources, placed at its slot under carTransforms
			// and stripped of driving, camera, checkpoint and wheel behaviour, so it stands only
			// as a display model.
			GameObject car = Instantiate(Resources.Load(playerCars[i]), carTransforms.GetChild(i).position, Quaternion.identity) as GameObject;

			car.GetComponent<CheckpointScript>().myDirectionArrow.gameObject.SetActive(false);
			car.GetComponent<CheckpointScript>().enabled = false;

            car.GetComponent<RCCCarControllerV2>().enabled = false;
            car.GetComponent<RCCCarCameraConfig>().enabled = false;
            foreach (RCCWheelCollider wheel in car.GetComponentsInChildren<RCCWheelCollider>())
                wheel.enabled = false;

			car.GetComponent<Rigidbody>().freezeRotation = true;

			// Appending in load order is what lets PlacePlayerCarInShopPlace and Update find car i
			// as child i of carPool.
			car.transform.SetParent(carPool);
			car.transform.SetAsLastSibling();
		}

		// setup buttons

		btnActive = new Color32(255, 255, 255, 255);
		// Half alpha marks a buy button the player cannot afford; the handlers still check the
		// money themselves.
		btnInactive = new Color32(255, 255, 255, 127);

		// setup current stuff

		playerCarID = PlayerPrefs.GetInt("playerCarID", 0);
		currentTrackID = PlayerPrefs.GetInt("level", 0);
		currentMissionID = PlayerPrefs.GetInt("mission", 0);
		// This must come after the pool loop, since it moves the pool's children.
		PlacePlayerCarInShopPlace();

		// Load more stuff depending on screen number

		GameObject.Find("_SOUNDS/MusicMenu").GetComponent<AudioSource>().Play();

		LoadCorrectScreen();
	}

	/// <summary>
	/// Returns every pooled car to its carTransforms slot, shows only the selected one and moves it
	/// to the stand for its kind: IDs 0-2 buggy, 3-7 UAZ, 8-10 jeep. For example, ID 5 fails 5 &lt;
	/// 3, passes 5 &lt; 8 and goes to trUAZ.
	/// </summary>
	void PlacePlayerCarInShopPlace()
	{
		// set active only playerCarID from Pool

		for (int i = 0; i < carsTotal; i++)
		{
			carPool.GetChild(i).position = carTransforms.GetChild(i).position;
			carPool.GetChild(i).gameObject.SetActive(i == playerCarID);
		}

		// relocate player car to suitable place

		carPool.GetChild(playerCarID).position = (playerCarID < 3 ? trBuggy.position : (playerCarID < 8 ? trUAZ.position : trJeep.position));
		carPool.GetChild(playerCarID).rotation = Quaternion.identity;
	}

	/// <summary>
	/// An isOrigin of 1, or none stored, opens the origin window; otherwise an isLevels of 0, or
	/// none stored, opens the shop, and any other value opens the track list.
	/// </summary>
	void LoadCorrectScreen()
	{
		// set appropriate window on if ordinary

		if (PlayerPrefs.GetInt("isOrigin", 1) == 1)  // isOrigin == 1 if game loaded
		{
			windowOrigin.SetActive(true);
			windowShop.SetActive(false);
			windowLevels.SetActive(false);
		}
		else if (PlayerPrefs.GetInt("isLevels", 0) == 0)
		{
			windowOrigin.SetActive(false);
			windowShop.SetActive(true);
			windowLevels.SetActive(false);
		}
		else
		{
			windowOrigin.SetActive(false);
			windowShop.SetActive(false);
			windowLevels.SetActive(true);
		}

		PlayerPrefs.SetInt("isOrigin", 1); // next load starts on the origin screen
	}

	// =============================================
	// MENU NAVIGATION & BUTTON CLICK HANDLERS
	// =============================================

	void Update()
	{
		// Everything here is rebuilt each frame from the fields, so handlers only change state;
		// the shown car's velocity is also zeroed every frame to keep it on its stand.
		moneyShop.text = playerMoney.ToString();
		moneyTracks.text = playerMoney.ToString();

		// set car stopped

		carPool.GetChild(playerCarID).GetComponent<Rigidbody>().velocity = Vector3.zero;

		// ====
		// SHOP STUFF
		// ====

		if (windowShop.activeSelf)
		{
			// display "Play" button if current car is owned

			btnToTracks.gameObject.SetActive(carsOwned[playerCarID]);

			// buy car stuff

			carCost.text = carsCosts[playerCarID].ToString();
			carBuyBtn.color = ((playerMoney < carsCosts[playerCarID]) ? btnInactive : btnActive);
			carBuyPanel.SetActive(!carsOwned[playerCarID]);

			// buy upgrade stuff

			for (int i = 0; i < 3; i++)
			{
				// i runs over the three CarStats digits. Car 1 at 1120 with limit 1564 shows
				// thrust as 1 of 5 cells, and its next thrust level costs statsCosts[1] = 400; at
				// its limit a stat reads FULL and its button hides.
				shopBars[i].Show(playerStats[playerCarID][i], limitStats[playerCarID][i]);
				shopItemTexts[i].gameObject.SetActive(carsOwned[playerCarID]);
				shopItemTexts[i].text = (playerStats[playerCarID][i] == limitStats[playerCarID][i]) ? "FULL" : statsCosts[playerStats[playerCarID][i]].ToString();
				shopItemButtons[i].gameObject.SetActive(playerStats[playerCarID][i] < limitStats[playerCarID][i] && carsOwned[playerCarID]);
				if (shopItemButtons[i].gameObject.activeSelf)
					shopItemButtons[i].color = (playerMoney < statsCosts[playerStats[playerCarID][i]] ? btnInactive : btnActive);
			}
		}

		// ====
		// LEVELS STUFF
		// ====

		if (windowLevels.activeSelf)
		{
			// The play button and race panel appear only for an owned track, and the buy panel
			// only for one not owned.
			btnToPlay.gameObject.SetActive(tracksOwned[currentTrackID]);

			for (int i = 0; i < tracksTotal; i++)
				routesImages[i].SetActive(i == currentTrackID);
			for (int i = 0; i < racesPerTrack; i++)
				missionsTexts[i].SetActive(i == currentMissionID);

			routeCost.text = tracksCosts[currentTrackID].ToString();
			routeBuyBtn.color = ((playerMoney < tracksCosts[currentTrackID]) ? btnInactive : btnActive);
			routeBuyPanel.SetActive(!tracksOwned[currentTrackID]);
			racePanel.SetActive(tracksOwned[currentTrackID]);

			routeStars.Show(starsGained[currentTrackID]);

			missionStar.SetActive(starsGained[currentTrackID][currentMissionID]);

			// A null record shows noRecord; a saved one is formatted from minutes, seconds and
			// milliseconds, so 1, 5 and 42 become 01:05:042.
			noRecord.gameObject.SetActive(recordsTime[currentTrackID][currentMissionID] == null);
			prevRecord.gameObject.SetActive(!(recordsTime[currentTrackID][currentMissionID] == null));

			if (recordsTime[currentTrackID][currentMissionID] != null)
				prevRecord.text = string.Format(
					"{0:D2}:{1:D2}:{2:D3}",
					recordsTime[currentTrackID][currentMissionID][0],
					recordsTime[currentTrackID][currentMissionID][1],
					recordsTime[currentTrackID][currentMissionID][2]
				);

		}

	}

	/// <summary>
	/// Selection wraps around: stepping back from car 0 gives car 10, and stepping forward from car
	/// 10 gives car 0.
	/// </summary>
	public void OnPrevCarClick()
	{
		playerCarID--;
		if (playerCarID < 0)
		{
			playerCarID = carsTotal - 1;
		}

		PlacePlayerCarInShopPlace();
	}

	public void OnNextCarClick()
	{
		playerCarID++;
		if (playerCarID == carsTotal)
		{
			playerCarID = 0;
		}

		PlacePlayerCarInShopPlace();
	}

	public void OnBuyCarClick()
	{
		// The price is checked here, not only by the dimmed button; the buy panel itself shows
		// only for a car not yet owned.
		if (playerMoney >= carsCosts[playerCarID])
		{
			// update logic
			playerMoney -= carsCosts[playerCarID];
			carsOwned[playerCarID] = true;

			// save game
			PlayerPrefs.SetInt("playerMoney", playerMoney);
			PlayerPrefs.SetInt("car_" + playerCarID + "_owned", 1);
			PlayerPrefs.Save();

			// analytics
			LANRIDORFlurry.Instance.pSetEventKeyVal("Player Buys Car N", playerCarID.ToString());
			adsScript.BuyCarAds();
		}
	}

	public void OnBuyStatClick(int i)
	{
		// i is the stat digit sent by the button: 0 thrust, 1 maxSpeed, 2 steerability. The
		// increment writes into the array element in place through the indexer, so raising thrust
		// on 1120 stores 1220.
		if (playerStats[playerCarID][i] < limitStats[playerCarID][i] &&
			playerMoney >= statsCosts[playerStats[playerCarID][i]])
		{
			// update logic
			playerMoney -= statsCosts[playerStats[playerCarID][i]];
			playerStats[playerCarID][i]++;

			// save game
			PlayerPrefs.SetInt("playerMoney", playerMoney);
			PlayerPrefs.SetInt("car_" + playerCarID + "_stats", (int)playerStats[playerCarID]);
			PlayerPrefs.Save();

			// analytics
			string param = i == 0 ? "Torque" : ((i == 1) ? "MaxSpeed" : "Steer");
			LANRIDORFlurry.Instance.pSetEventKeyVal("Player Buys Stat", param);
			adsScript.UpgradeAds();
		}
	}

	/// <summary>
	/// Changing track keeps the current mission ID.
	/// </summary>
	public void OnPrevRouteClick()
	{
		currentTrackID--;
		if (currentTrackID < 0)
		{
			currentTrackID = tracksTotal - 1;
		}
	}

	public void OnNextRouteClick()
	{
		currentTrackID++;
		if (currentTrackID == tracksTotal)
		{
			currentTrackID = 0;
		}
	}

	public void OnBuyRouteClick()
	{
		// Same steps as buying a car: check the price, spend, mark the track owned, save and
		// flush.
		if (playerMoney >= tracksCosts[currentTrackID])
		{
			// update logic
			playerMoney -= tracksCosts[currentTrackID];
			tracksOwned[currentTrackID] = true;

			// save game
			PlayerPrefs.SetInt("playerMoney", playerMoney);
			PlayerPrefs.SetInt("track_" + currentTrackID + "_owned", 1);
			PlayerPrefs.Save();

			// analytics
			LANRIDORFlurry.Instance.pSetEventKeyVal("Player Buys Track N", currentTrackID.ToString());
		}
	}

	/// <summary>
	/// Missions wrap between 0 and racesPerTrack - 1, so 0 to 4.
	/// </summary>
	public void OnPrevRaceClick()
	{
		currentMissionID--;
		if (currentMissionID < 0)
		{
			currentMissionID = racesPerTrack - 1;
		}
	}

	public void OnNextRaceClick()
	{
		currentMissionID++;
		if (currentMissionID == racesPerTrack)
		{
			currentMissionID = 0;
		}
	}


	public void OnStartGameClick()
	{
		// save game
		PlayerPrefs.SetInt("isMenu", 0);
		// Awake reads playerCarID, level and mission back on the next menu load.
		PlayerPrefs.SetInt("playerCarID", playerCarID);
		PlayerPrefs.SetInt("level", currentTrackID);
		PlayerPrefs.SetInt("mission", currentMissionID);
		// The race reads the car's stats from its key, so a car never upgraded races with its base stats.
		PlayerPrefs.SetInt("car_" + playerCarID + "_stats", (int)playerStats[playerCarID]);
		PlayerPrefs.Save();

		// analytics
		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Starts Race CarID", playerCarID.ToString());
		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Starts Race Route", currentTrackID.ToString());
		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Starts Race Mission", currentMissionID.ToString());

		// follow to game
		Application.LoadLevel("Offroad Buggy Racing");
	}

	// =============================================
	// REWARD STUFF
	// =============================================

	public void RewardMoney(int amount)
	{
		// analytics
		LANRIDORFlurry.Instance.pSetEventStr("Player Watched Rewarded Video");

		// Unlike the purchase handlers, reward and cheat money is stored without a
		// PlayerPrefs.Save call.
		playerMoney += amount;
		PlayerPrefs.SetInt("playerMoney", playerMoney);
	}

	public void CheatMoney()
	{
		playerMoney += 1000;
		PlayerPrefs.SetInt("playerMoney", playerMoney);
	}

	public void CheatRewind()
	{
		// Wiping every key resets the next Awake to defaults: isMenu 1, the origin window, money
		// 0, and only car 0 and track 0 owned with base stats.
		PlayerPrefs.DeleteAll();

		// reattach scene
		Application.LoadLevel("Offroad Buggy Racing");

	}


}
