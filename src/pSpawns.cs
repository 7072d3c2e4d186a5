/*
 * Shared spawn data: enemy prefabs, the cap maxCol, and ColFromOthers, the running total pSpawn
 * raises per spawn.
 */
using UnityEngine;

public class pSpawns : MonoBehaviour {

    static pSpawns _instance;
    public static pSpawns Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<pSpawns>();
            }
            return _instance;
        }
    }
    public int maxCol = 60;
    public int ColFromOthers;
    public GameObject[] goZombies;
}
