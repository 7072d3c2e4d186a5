/*
 * Runs the car selection screen: which cars are owned, buying a chosen car, buying a random one
 * from a chest, buying stat upgrades, and the roulette animation that reveals a chest win. Start
 * fills Global.ships with fixed base stats, reads ownership from the "store"+index keys into
 * trainmass, and builds tmp, the pool of unowned indices the chest draws from. All buying methods
 * spend the saved "Score" key, write PlayerPrefs, and then call play(), which rereads ownership
 * and decides whether Buy or Play is shown. Global.TrainSelect and indexTrain hold the selected
 * car, and each car's index also sets the z position of the toys row, 52.2 - 0.7 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class TrainSelect : MonoBehaviour
{
    /// <summary>
    /// Camera whose field of view camerapath() sets.
    /// </summary>
    public Camera cam;
    /// <summary>
    /// On-screen copy of the saved "Score" value; every purchase rereads it from PlayerPrefs after
    /// spending.
    /// </summary>
    public int scoreadd;
    static TrainSelect _instance;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached from then on.
    /// </summary>
    public static TrainSelect Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TrainSelect>();
            }
            return _instance;
        }
    }
    public Text Score;
    public float speedrotate;
    /// <summary>
    /// Row of car models moved along z; car i is centred when z = 52.2 - 0.7 * i.
    /// </summary>
    public GameObject toys;
    /// <summary>
    /// One object per car, indexed the same as trainmass and Global.ships.
    /// </summary>
    public GameObject[] trains;
    public GameObject[] panels;
    public GameObject[] title;
    public GameObject buttonNext;
    public GameObject buttonNextInv;
    public GameObject buttonPrev;
    public GameObject wintext;
    public GameObject buttonPrevInv;
    public GameObject Play;
    public GameObject Buy;
    public Button random;
    /// <summary>
    /// While true, FixedUpdate runs the roulette.
    /// </summary>
    public bool startroll;
    public Text nameTrain;
    public Text spent;
    /// <summary>
    /// Ownership flags: 1 means owned, 0 means not. Entry 0 is forced to 1 by LoadData.
    /// </summary>
    public int[] trainmass;
    public Slider[] sliders;
    public Text[] money;
    /// <summary>
    /// Upgrade prices per stat, paired by index with money and sliders; sized to money.Length in
    /// Start.
    /// </summary>
    public float[] cost;
    public int shipspent;
    public int[] upgrades;
    public bool[] spikes;
    /// <summary>
    /// Row position of the selected car; navigation keeps it equal to Global.TrainSelect.
    /// </summary>
    public int indexTrain;
    /// <summary>
    /// Indices of unowned cars, the pool BuyShipRandom draws from; empty means checkempty hides the
    /// chest.
    /// </summary>
    public List<int> tmp;
    /// <summary>
    /// Grows by one each roulette tick, so each step is longer than the last; reset to 0 on every
    /// wrap.
    /// </summary>
    int rollstep;
    /// <summary>
    /// Count of roulette wraps done; easing toward the target starts at 2.
    /// </summary>
    public float col;
    public void Awake()
    {
        // Places the row at a fixed z before Start moves it to the selected car.
        toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, 50.1f);
    }
    // Use this for initialization
    public void Start()
    {
        // Centres the selected car, e.g. indexTrain 3 gives 52.2 - 2.1 = 50.1.
        toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, -indexTrain * 0.7f + 52.2f);
        Time.timeScale = 1f;
        cost = new float[money.Length];
        // trainmass must be allocated here, before LoadData writes into it.
        trainmass = new int[trains.Length];
        loadShip();
        LoadData();
       
        // Car 0 is forced owned by LoadData, so it never enters the chest pool.
        for (int i = 0; i < trainmass.Length; i++)
        {
            if (trainmass[i] == 0)
            {
                tmp.Add(i);
            }
        }
        // One-time grant: the flag key is set to 1 alongside the 600 points, so later starts skip
        // this and keep the saved score.
        if (PlayerPrefs.GetInt("amazon", 0) == 0)
        {
            PlayerPrefs.SetInt("Score", 600);
            PlayerPrefs.SetInt("amazon", 1);
        }
        scoreadd = PlayerPrefs.GetInt("Score", 0);
        Score.text = scoreadd.ToString();
        play();
        showUpgrades();
    }
    /// <summary>
    /// Copies stats 0 to 3 of each car from the "Svalue" keys into Global.ships, replacing
    /// loadShip's values; a missing key gives 0. The key is "Svalue", then the car index, then the
    /// stat index as text, e.g. car 3 stat 1 reads "Svalue31".
    /// </summary>
    public void SaveLocalData()
    {
        for (int i = 0; i < Global.ships.Length; i++)
        {
            Global.ships[i].health = PlayerPrefs.GetFloat("Svalue" + i + 0, 0);
            Global.ships[i].speed = PlayerPrefs.GetFloat("Svalue" + i + 1, 0);
            Global.ships[i].rotationspeed = PlayerPrefs.GetFloat("Svalue" + i + 2, 0);
            Global.ships[i].canon = PlayerPrefs.GetFloat("Svalue" + i + 3, 0);

        }
    }
    /// <summary>
    /// Starts at 1 because car 0 is set to owned below regardless of its saved key.
    /// </summary>
    void LoadData()
    {
        for (int i = 1; i < trainmass.Length; i++)
        {
            trainmass[i] = PlayerPrefs.GetInt("store" + i, 0);
        }

        trainmass[0] = 1;

    }
    /// <summary>
    /// Fixed base stats for entries 0 to 14, so Global.ships needs at least 15 elements. spent is
    /// the price BuyShip charges and Next shows.
    /// </summary>
    void loadShip()
    {
        //FIRST
        Global.ships[0].name = "Speedster";
        // The free first car; LoadData always marks it owned.
        Global.ships[0].spent = 0;
        Global.ships[0].health = 4;
        Global.ships[0].speed = 2;
        Global.ships[0].rotationspeed = 1f;
        Global.ships[0].canon = 1;
        Global.ships[0].damage = 1;
        Global.ships[0].range = 2f;
        Global.ships[0].boom = 1f;
        Global.ships[0].accuracy = 1f;
        //SECOND
        Global.ships[1].name = "Speedster";
        // 125 is the price of every car after the first, the same figure startroulette compares
        // the score against.
        Global.ships[1].spent = 125;
        Global.ships[1].health = 3;
        Global.ships[1].speed = 3;
        Global.ships[1].rotationspeed = 2f;
        Global.ships[1].damage = 1;
        Global.ships[1].range = 1f;
        Global.ships[1].boom = 1f;
        Global.ships[1].accuracy = 2f;
        Global.ships[1].canon =2;
        //THIRD
        Global.ships[2].name = "Speedster";
        Global.ships[2].spent = 125;
        Global.ships[2].health = 4;
        Global.ships[2].speed = 5;
        Global.ships[2].rotationspeed = 4f;
        Global.ships[2].damage = 10f;
        Global.ships[2].range = 3f;
        Global.ships[2].boom = 1.2f;
        Global.ships[2].accuracy = 20f;
        Global.ships[2].canon = 5;
        //4
        Global.ships[3].name = "Flamy";
        Global.ships[3].spent = 125;
        Global.ships[3].health = 2;
        Global.ships[3].speed = 3;
        Global.ships[3].rotationspeed = 3f;
        Global.ships[3].damage = 10f;
        Global.ships[3].range = 6f;
        Global.ships[3].boom = 1.2f;
        Global.ships[3].accuracy = 20f;
        Global.ships[3].canon = 5;
        //5
        Global.ships[4].name = "Flamy";
        Global.ships[4].spent = 125;
        Global.ships[4].health = 700;
        Global.ships[4].speed = 7;
        Global.ships[4].rotationspeed = 5;
        Global.ships[4].damage = 10f;
        Global.ships[4].range = 40f;
        Global.ships[4].boom = 1.2f;
        Global.ships[4].accuracy = 20f;
        Global.ships[4].canon = 10;
        //6
        Global.ships[5].name = "Flamy";
        Global.ships[5].spent = 125;
        Global.ships[5].health = 900;
        Global.ships[5].speed = 9;
        Global.ships[5].rotationspeed = 8;
        Global.ships[5].damage = 10f;
        Global.ships[5].range = 40f;
        Global.ships[5].boom = 1.2f;
        Global.ships[5].accuracy = 20f;
        Global.ships[5].canon = 18;
        //7
        Global.ships[6].name = "X-play";
        Global.ships[6].spent = 125;
        Global.ships[6].health = 1000;
        Global.ships[6].speed = 10;
        Global.ships[6].rotationspeed = 10;
        Global.ships[6].damage = 10f;
        Global.ships[6].range = 40f;
        Global.ships[6].boom = 1.2f;
        Global.ships[6].accuracy = 20f;
        Global.ships[6].canon = 18;
        //8
        Global.ships[7].name = "X-play";
        Global.ships[7].spent = 125;
        Global.ships[7].health = 1000;
        Global.ships[7].speed = 10;
        Global.ships[7].rotationspeed = 10;
        Global.ships[7].damage = 10f;
        Global.ships[7].range = 40f;
        Global.ships[7].boom = 1.2f;
        Global.ships[7].accuracy = 20f;
        Global.ships[7].canon = 18;
        //9
        Global.ships[8].name = "X-play";
        Global.ships[8].spent = 125;
        Global.ships[8].health = 1000;
        Global.ships[8].speed = 10;
        Global.ships[8].rotationspeed = 10;
        Global.ships[8].damage = 10f;
        Global.ships[8].range = 40f;
        Global.ships[8].boom = 1.2f;
        Global.ships[8].accuracy = 20f;
        Global.ships[8].canon = 18;
        //10
        Global.ships[9].name = "Sportsman";
        Global.ships[9].spent = 125;
        Global.ships[9].health = 1000;
        Global.ships[9].speed = 10;
        Global.ships[9].rotationspeed = 10;
        Global.ships[9].damage = 10f;
        Global.ships[9].range = 40f;
        Global.ships[9].boom = 1.2f;
        Global.ships[9].accuracy = 20f;
        Global.ships[9].canon = 18;
        //11
        Global.ships[10].name = "Sportsman";
        Global.ships[10].spent = 125;
        Global.ships[10].health = 1000;
        Global.ships[10].speed = 10;
        Global.ships[10].rotationspeed = 10;
        Global.ships[10].damage = 10f;
        Global.ships[10].range = 40f;
        Global.ships[10].boom = 1.2f;
        Global.ships[10].accuracy = 20f;
        Global.ships[10].canon = 18;
        //12
        Global.ships[11].name = "Sportsman";
        Global.ships[11].spent = 125;
        Global.ships[11].health = 1000;
        Global.ships[11].speed = 10;
        Global.ships[11].rotationspeed = 10;
        Global.ships[11].damage = 10f;
        Global.ships[11].range = 40f;
        Global.ships[11].boom = 1.2f;
        Global.ships[11].accuracy = 20f;
        Global.ships[11].canon = 18;
        //13
        Global.ships[12].name = "Minicar";
        Global.ships[12].spent = 125;
        Global.ships[12].health = 1000;
        Global.ships[12].speed = 10;
        Global.ships[12].rotationspeed = 10;
        Global.ships[12].damage = 10f;
        Global.ships[12].range = 40f;
        Global.ships[12].boom = 1.2f;
        Global.ships[12].accuracy = 20f;
        Global.ships[12].canon = 18;
        //14
        Global.ships[13].name = "Minicar";
        Global.ships[13].spent = 125;
        Global.ships[13].health = 1000;
        Global.ships[13].speed = 10;
        Global.ships[13].rotationspeed = 10;
        Global.ships[13].damage = 10f;
        Global.ships[13].range = 40f;
        Global.ships[13].boom = 1.2f;
        Global.ships[13].accuracy = 20f;
        Global.ships[13].canon = 18;
        //15
        Global.ships[14].name = "Minicar";
        Global.ships[14].spent = 125;
        Global.ships[14].health = 1000;
        Global.ships[14].speed = 10;
        Global.ships[14].rotationspeed = 10;
        Global.ships[14].damage = 10f;
        Global.ships[14].range = 40f;
        Global.ships[14].boom = 1.2f;
        Global.ships[14].accuracy = 20f;
        Global.ships[14].canon = 18;
    }
    public void BuyShip()
    {
        // The price is checked against the saved Score, not scoreadd. play() then rereads
        // ownership from the "store" keys written below, and the car leaves the chest's pool.
        if (PlayerPrefs.GetInt("Score", 0) >= Global.ships[Global.TrainSelect].spent)
        {
            // spent is a float, so the price is truncated to int before subtracting.
            PlayerPrefs.SetInt("Score", (PlayerPrefs.GetInt("Score", 0) - (int)Global.ships[Global.TrainSelect].spent));
            scoreadd = PlayerPrefs.GetInt("Score", 0);
            Score.text = scoreadd.ToString();
            PlayerPrefs.SetInt("store" + Global.TrainSelect, 1);
            // Removes by value; if the index is not in the pool, the list is left unchanged.
            tmp.Remove(Global.TrainSelect);
            GBNFlurry.Instance.pSetEventStr("Bought Car");
			GameObject.Find ("GBNHZshow").GetComponent<GBNHZshow> ().ShowNow ();
            AudioListener.volume = 1f;
            // Refreshes Buy/Play from the "store" key just written.
            play();
        }
    }
    /// <summary>
    /// Spends cost on a random unowned car, selects it and starts the roulette; FixedUpdate then
    /// spins the row to that car and reveals its name. Navigation, Buy and the price label are
    /// hidden for the spin.
    /// </summary>
    public void BuyShipRandom(int cost)
    {

        // The index into the pool is drawn before the score check, so it is drawn even when the
        // purchase fails.
        int rndNum = Random.Range(0, tmp.Count);
        if (PlayerPrefs.GetInt("Score", 0) >= cost)
        {
            PlayerPrefs.SetInt("Score", (PlayerPrefs.GetInt("Score", 0) - cost));
            scoreadd = PlayerPrefs.GetInt("Score", 0);
            Score.text = scoreadd.ToString();
            PlayerPrefs.SetInt("store" + tmp[rndNum], 1);
            // Also marked in memory, though play() reloads ownership from the keys anyway.
            trainmass[tmp[rndNum]] = 1;
            Global.TrainSelect = tmp[rndNum];
            // Pool values are unique indices, so removing by value drops exactly the drawn car.
            tmp.Remove(tmp[rndNum]);
            play();
            buttonNext.SetActive(false);
            buttonPrev.SetActive(false);
            Buy.SetActive(false);
            spent.enabled = false;
            startroll = true;

        }
        // The chest button stays visible whether or not the score was enough.
        random.gameObject.SetActive(true);
    }
    /// <summary>
    /// Reloads ownership, then shows Play for an owned selected car and Buy otherwise, moves the
    /// sliders to the selected car's stored levels, and shows the price label only for an unowned
    /// car.
    /// </summary>
    public void play()
    {
        LoadData();
        // Only the iteration where i equals the selected index changes any button.
        for (int i = 0; i < trains.Length; i++)
        {
            if (trainmass[i] == 1)
            {
                if (i == Global.TrainSelect)
                {
                    Buy.SetActive(false);
                    Play.SetActive(true);
                }
            }
            else
            {
                if (i == Global.TrainSelect)
                {
                    Buy.SetActive(true);
                    Play.SetActive(false);
                }
            }
        }
        for (int i = 0; i < sliders.Length; i++)
        {
            // A stored level replaces the slider value directly, and a missing key sets it to 0.
            sliders[i].value = PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + i, 0);
        }
        if (trainmass[Global.TrainSelect] == 1)
        {
            spent.enabled = false;
        }
        else
        {
            for (int i = 0; i < sliders.Length; i++)
            {
                spent.enabled = true;
            }
        }
    }
    /// <summary>
    /// Guarded by the "firstload" flag, so it writes only once per install: stats 0 to 4 of each
    /// car become its starting upgrade levels in the "Svalue" keys.
    /// </summary>
    public void firstload()
    {
        if (PlayerPrefs.GetInt("firstload", 0) == 0)
        {
            PlayerPrefs.SetInt("firstload", 1);
            for (int i = 0; i < trains.Length; i++)
            {
                PlayerPrefs.SetFloat("Svalue" + i + 0, Global.ships[i].health);
                PlayerPrefs.SetFloat("Svalue" + i + 1, Global.ships[i].speed);
                PlayerPrefs.SetFloat("Svalue" + i + 2, Global.ships[i].rotationspeed);
                PlayerPrefs.SetFloat("Svalue" + i + 3, Global.ships[i].canon);
                PlayerPrefs.SetFloat("Svalue" + i + 4, Global.ships[i].range);
            }
        }
    }
    /// <summary>
    /// Steps by side (+1 or -1) from the current car with wrap-around, skipping owned cars, so it
    /// lands on a car for sale. Example with 15 cars: indexTrain 14 and side 1 gives 15, which
    /// wraps to 0; car 0 is owned, so the loop moves on to 1.
    /// </summary>
    public void Next(int side)
    {
        spent.enabled = true;
        int t = indexTrain + side;
        if (t < 0)
        {
            t = trainmass.Length - 1;
        }
        else if (t > trainmass.Length - 1)
        {
            t = 0;
        }
        // Keeps stepping past owned cars, wrapping at both ends the same way as above.
        while (trainmass[t] == 1)
        {
            t = t + side;
            if (t == -1) t = trainmass.Length - 1;
            if (t > trainmass.Length - 1) t = 0;

        }
        buttonPrev.SetActive(true);
        if (t < trainmass.Length)
        {
            trains[t].SetActive(true);
            nameTrain.text = Global.ships[t].name;
            spent.text = Global.ships[t].spent.ToString();
            Play.SetActive(false);
            // play() below switches Buy to Play if the landed car turns out to be owned.
            Buy.SetActive(true);
            Global.TrainSelect = t;
            indexTrain = t;
            Debug.Log(Global.TrainSelect);
            showUpgrades();
            play();
            // Moves the row so the new car is centred, matching the formula in Start.
            toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, -indexTrain * 0.7f + 52.2f);

        }
    }
    /// <summary>
    /// The price comes from cost[i], which showUpgrades() sets. The new level is the current slider
    /// value plus 1, and the slider already shows the stored level after showUpgrades().
    /// </summary>
    public void buyUP(int i)
    {
        int price = (int)cost[i];
        if (PlayerPrefs.GetInt("Score", 0) >= price)
        {
            PlayerPrefs.SetInt("Score", (PlayerPrefs.GetInt("Score", 0) - price));
            // Example: slider at 2 saves level 3 for this car and stat.
            PlayerPrefs.SetFloat("Svalue" + Global.TrainSelect + i, sliders[i].value + 1f);
            scoreadd = PlayerPrefs.GetInt("Score", 0);
            Score.text = scoreadd.ToString();
            // Lifts the slider to the new level and reprices the stat, e.g. level 3 costs 750.
            showUpgrades();
        }
    }
    /// <summary>
    /// Roulette animation. The row moves by a step that grows every tick (speedrotate * rollstep).
    /// Dropping below 41.77 wraps it back to 53.8. After two wraps it eases toward the chosen car
    /// and then reveals the result.
    /// </summary>
    void FixedUpdate()
    {
        if (startroll)
        {
            nameTrain.text = string.Empty;
            if (col < 2)
            {
                // The step is speedrotate * rollstep * deltaTime, so with rollstep at 10 the row
                // moves ten times as far per tick as at 1.
                toys.transform.position += new Vector3(0, 0, -speedrotate * rollstep) * Time.deltaTime;
                rollstep++;
                if (toys.transform.position.z < 41.77f)
                {
                    rollstep = 0;
                    // Resets near the far end of the row, so the spin appears to loop.
                    toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, 53.8f);
                    col++;
                }
            }
            else
            {
                // Uses the same 0.7 spacing as Start. For example, TrainSelect 5 gives
                // 52.2 - 3.5 = 48.7.
                float d = -Global.TrainSelect * 0.7f + 52.2f;
                // Moves a fixed fraction of the remaining gap each tick, so the row slows as it
                // nears the target.
                float newz = Mathf.Lerp(toys.transform.position.z, d, speedrotate * 20 * Time.deltaTime);
                toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, newz);
                // The row is reset to 53.8, above every target from 52.2 down to 42.4, so this
                // holds once it is within 0.1 of the chosen car.
                if (toys.transform.position.z - d <= 0.1f)
                {
                    nameTrain.text = Global.ships[Global.TrainSelect].name;
                    random.gameObject.SetActive(true);
                    random.GetComponentInChildren<Text>().text = "TRY AGAIN";
                    wintext.SetActive(true);
                    // Clearing col lets the next chest spin run its two wraps again; rollstep was
                    // already reset at the last wrap.
                    startroll = false;
                    col = 0;
                }
            }
        }
    }
    /// <summary>
    /// First raises each slider to the stored level, never lowering it. Then it prices each stat as
    /// stored level times 250, e.g. level 2 costs 500. A stored level of 0 leaves both the label
    /// and cost[i] as they were.
    /// </summary>
    void showUpgrades()
    {
        for (int i = 0; i < sliders.Length; i++)
        {
            if (sliders[i].value < PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + i, 0))
            {
                sliders[i].value = PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + i, 0);
            }
        }

        for (int i = 0; i < money.Length; i++)
        {
            float ef = 0f;


            int value = (int)PlayerPrefs.GetFloat("Svalue" + Global.TrainSelect + i, 0);
            ef += value * 250;
            if (ef != 0)
            {
                money[i].text = ef.ToString();
                cost[i] = ef;
            }
        }
    }
    /// <summary>
    /// Same stepping and wrap-around as Next, but it stops on owned cars. Car 0 is always owned, so
    /// the search always ends.
    /// </summary>
    public void NextInv(int side)
    {
        int t = indexTrain + side;
        if (t < 0)
        {
            t = trainmass.Length - 1;
        }
        else if (t > trainmass.Length - 1)
        {
            t = 0;
        }
        while (trainmass[t] != 1)
        {
            t = t + side;
            if (t == -1) t = trainmass.Length - 1;
            if (t > trainmass.Length - 1) t = 0;
        }
        buttonPrevInv.SetActive(true);
        if (t < trainmass.Length)
        {
            trains[t].SetActive(true);
            nameTrain.text = Global.ships[t].name;
            spent.text = Global.ships[t].spent.ToString();
            Play.SetActive(false);
            // play() below replaces Buy with Play, since the landed car is owned.
            Buy.SetActive(true);

            Global.TrainSelect = t;
            indexTrain = t;
            Debug.Log(Global.TrainSelect);
            showUpgrades();
            play();
            toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, -indexTrain * 0.7f + 52.2f);

        }
    }
    /// <summary>
    /// With the chest pool empty, hides every car, navigation, Play and the price, and makes the
    /// chest button unclickable; otherwise it shows only the selected car's model.
    /// </summary>
    public void checkempty(int yes)
    {
        if (tmp.Count == 0)
        {
            for (int i = 0; i < trains.Length; i++)
            {
                trains[i].SetActive(false);
            }
            buttonNext.SetActive(false);
            buttonPrev.SetActive(false);
            random.interactable = false;
            Play.SetActive(false);
            spent.enabled = false;
        }
        else trains[Global.TrainSelect].SetActive(true);
    }
    /// <summary>
    /// Resets the chest button and stops any spin, then selects the first car whose ownership
    /// differs from buy: buy 1 gives the first unowned car, buy 0 gives the first owned one, which
    /// is car 0.
    /// </summary>
    public void selectfirst(int buy)
    {
        random.gameObject.GetComponentInChildren<Text>().text = "Random car chest";
        startroll = false;
        int t = 0;
        if (buy != 0)
        {
            spent.enabled = true;
        }
        else
        {
            Play.SetActive(true);
            spent.enabled = false;
        }
        // Example: ownership {1,1,0,...} with buy 1 stops at t = 2. If every car matches, t ends
        // equal to the length and nothing is selected.
        while (trainmass[t] == buy)
        {

            t++;
            if (t > trainmass.Length - 1) break;


        }
        if (t != trainmass.Length)
        {
            trains[t].SetActive(true);
            nameTrain.text = Global.ships[t].name;
            spent.text = Global.ships[t].spent.ToString();
            Play.SetActive(false);
            Buy.SetActive(true);
            Global.TrainSelect = t;
            indexTrain = t;
            Debug.Log(Global.TrainSelect);
            showUpgrades();
            play();
            toys.transform.position = new Vector3(toys.transform.position.x, toys.transform.position.y, -indexTrain * 0.7f + 52.2f);
        }

    }
    public void startroulette(bool yes)
    {
        // Needs strictly more than 125 points.
        if (yes == true && PlayerPrefs.GetInt("Score", 0) > 125)
        {
            startroll = yes;
        }
        else startroll = false;
    }
    public void camerapath(int view)
    {
        // The int becomes the vertical field of view in degrees.
        cam.fieldOfView = view;
    }
    /// <summary>
    /// Saves the chosen level (1 to 3) for AwakeInst and opens the race.
    /// </summary>
    public void StartLevel(int level)
    {
        PlayerPrefs.SetInt("levelCurrent", level);
        // Loading by name requires this scene to be in the build's scene list.
        SceneManager.LoadScene("Race");
    }
}
