using UnityEngine;

/// <summary>
/// Scene singleton for sounds. source[0] plays when a coin is collected.
/// </summary>
public class audiocontroller : MonoBehaviour {

    static audiocontroller _instance;
    public static audiocontroller Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<audiocontroller>();
            }
            return _instance;
        }
    }

    public AudioSource[] source;
    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
    }
}
