/*
 * Sets up a race when the scene wakes: plays music, shows the selected car and the level stored
 * under levelCurrent, and moves cars to their start marks. While no control scheme is stored, it
 * pauses the game behind a choice window until UpravlenieVybrano resumes time. Each frame, a
 * countdown in TimerRace holds every car at zero top speed; once it runs out, the speeds are
 * raised and the race timer starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class AwakeInst : MonoBehaviour
{      
    private static AwakeInst _instance;
    public GameObject Level1, Level2, Level3;
    public GameObject[] CarsAI;
    public RCCCarControllerV2[] CarsAIRCC;
    public GameObject[] Targets;
    public GameObject[] Cars;
    public RCCCarControllerV2[] CarsRCC;
    public tgGame TG;
    public float TimerRace;
    public Text Obratniy;
    public GameObject VyborUprav;
    public AudioSource music;
    public Timer Allracetim;

    /// <summary>
    /// Finds the scene's component on first use and caches it; TrafficMove reads Cars through it.
    /// </summary>
    public static AwakeInst Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AwakeInst>();
            }
            return _instance;
        }
    }

        private void Awake()
        {
        music.Play();
            Cars[Global.TrainSelect].SetActive(true);
            Time.timeScale = 1;
            for (int i = 0; i < CarsAIRCC.Length; i++)
            {
                CarsAIRCC[i].engineRunning = false;
            }
            CarsRCC[Global.TrainSelect].engineRunning = false;
            // Level 1 leaves the cars where the scene puts them. Level 2 moves the player to
            // Targets 0 and the AI cars to Targets 1 and 2. Level 3 moves the player to Targets 3,
            // AI car 0 to Targets 5 and AI car 1 to Targets 4.
            if (PlayerPrefs.GetInt("levelCurrent") == 1)
                Level1.SetActive(true);
            if (PlayerPrefs.GetInt("levelCurrent") == 2)
            {
                Level2.SetActive(true);
                Cars[Global.TrainSelect].transform.position = Targets[0].transform.position;
                Cars[Global.TrainSelect].transform.rotation = Targets[0].transform.rotation;
                CarsAI[0].transform.position = Targets[1].transform.position;
                CarsAI[0].transform.rotation = Targets[1].transform.rotation;
                CarsAI[1].transform.position = Targets[2].transform.position;
                CarsAI[1].transform.rotation = Targets[2].transform.rotation;
            }
            if (PlayerPrefs.GetInt("levelCurrent") == 3)
            {
                Level3.SetActive(true);
                Cars[Global.TrainSelect].transform.position = Targets[3].transform.position;
                Cars[Global.TrainSelect].transform.rotation = Targets[3].transform.rotation;
                CarsAI[0].transform.position = Targets[5].transform.position;
                CarsAI[0].transform.rotation = Targets[5].transform.rotation;
                CarsAI[1].transform.position = Targets[4].transform.position;
                CarsAI[1].transform.rotation = Targets[4].transform.rotation;
            }
    }

    public void Start()
    {
        // A stored 0 opens the control window, and GetInt also returns 0 when nothing was ever
        // saved; timeScale 0 also makes Time.deltaTime 0, so the countdown in Update waits too.
        if (PlayerPrefs.GetInt("Upravlene") == 0)
        {
                VyborUprav.SetActive(true);
            Time.timeScale = 0;
        }
    }
    
   public void UpravlenieVybranoWheel()
    {
        PlayerPrefs.SetInt("Upravlene", 1);
    }
    public void UpravlenieVybranoStrelki()
    {
        PlayerPrefs.SetInt("Upravlene", 2);
    }
    public void UpravlenieVybranoAccel()
    {
        PlayerPrefs.SetInt("Upravlene", 3);
    }

    public void UpravlenieVybrano()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Switching the car off and on in one call runs its components' OnDisable and OnEnable.
    /// </summary>
    public void OnOfCar()
    {
        Cars[Global.TrainSelect].SetActive(false);
        Cars[Global.TrainSelect].SetActive(true);
    }
    void Update()
    {


        TimerRace = TimerRace - Time.deltaTime;

        // While time remains, the text shows it rounded by format "0", so 2.6 reads 3, and every
        // top speed stays at 0.
        if (TimerRace >= 0.0)
        {
            Obratniy.text = TimerRace.ToString("0");

            CarsRCC[Global.TrainSelect].maxspeed = 0;
            for (int i = 0; i < CarsAIRCC.Length; i++)
            {
                CarsAIRCC[i].maxspeed = 0;
            }
        }
        else
        {
            // After zero, the AI cap is 160 and the player's is 60; these are set again every
            // frame.
            Obratniy.enabled = false;
            for (int i = 0; i < CarsAIRCC.Length; i++)
            {
                CarsAIRCC[i].maxspeed = 160;
            }

            CarsRCC[Global.TrainSelect].maxspeed = 60;
            Allracetim.enabled = true;
        }
    }

}
