/*
 * Spawns enemies at this point while the selected car is within range. Each unpaused frame it
 * follows AwakeInst's selected car and counts down a cooldown. At zero, a spawn needs three
 * things: the shared pSpawns count below maxCol, a 40% roll, and the point 15 units ahead of the
 * car lying between 50 and 100 units away. A spawn picks prefab 0 to 3 with a random speed, places
 * it with a small random offset, faces it toward the car, restarts the cooldown at tdelay and
 * counts it locally and globally.
 */
using UnityEngine;

public class pSpawn : MonoBehaviour
{
    public bool on;
    public int Col;
    Transform trpl;
    pSpawns spwns;
    GameObject go;
    float t;
	public float tdelay;
    int ttt;
    float dst1, dst2, dst;
    // Use this for initialization
    void Start()
    {
        Col = 0;
        t = 0;
        dst1 = 50;
        dst2 = 100;

        trpl = AwakeInst.Instance.Cars[Global.TrainSelect].transform;
        // Removes the mesh so the spawn marker is not drawn.
        Destroy(GetComponent<MeshRenderer>());
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale != 0)
        {
            trpl = AwakeInst.Instance.Cars[Global.TrainSelect].transform;
            t -= Time.deltaTime;

            if (t <= 0)
            {
                t = 0;

            }
            else on = false;
            if (t == 0)
            {
                dst = Vector3.Distance(transform.position, trpl.position + trpl.forward*15);
                // Random.Range(0, 100) gives 0 to 99, so values below 40 pass 40% of the time.
                if (pSpawns.Instance.maxCol > pSpawns.Instance.ColFromOthers && Random.Range(0, 100) < 40 && dst > dst1 && dst < dst2)
                {
                    float re = Random.RandomRange(-1.3f, 1.3f);
                    int RandomNumber = Random.RandomRange(0, 4);
                    // The speed is set on the prefab before Instantiate copies it; integer bounds
                    // give 4 to 7.
                    pSpawns.Instance.goZombies[RandomNumber].GetComponent<NavMeshAgent>().speed = Random.RandomRange(4, 8);
                    
                        go = Instantiate(pSpawns.Instance.goZombies[RandomNumber],
                        transform.position + new Vector3(re, 0f, re),
                        Quaternion.identity) as GameObject;
                        go.transform.LookAt(trpl);
                    on = false;
                    t = tdelay;
                    Col++;
                    pSpawns.Instance.ColFromOthers++;
                }
            }

        }
    }
}
