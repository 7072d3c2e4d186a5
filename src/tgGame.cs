using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Score of the second game's race: each coin adds a point, shown in scoretext.
/// </summary>
public class tgGame : MonoBehaviour
{
    static tgGame _instance;
    public static tgGame Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<tgGame>();
            }
            return _instance;
        }
    }
    public int scoresOnCurrentLevel;
    public Text scoretext;
}
