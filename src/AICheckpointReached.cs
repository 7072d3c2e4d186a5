using UnityEngine;

/// <summary>
/// Tracks an AI car's progress through the children of "Checkpoints", which must be passed in child
/// order.
/// </summary>
public class AICheckpointReached : MonoBehaviour {

    string[] names;
    public int currentCheckpoint;
    public int laps;
    public Transform[] Targets;
    private Rigidbody RG;

	public int CurrentLaps()
	{
		return laps; 
	}

	// Use this for initialization
	void Start () {
        RG = GetComponent<Rigidbody>();
        currentCheckpoint = 0;
        laps = 0;
        // Names and transforms share the child order, so index i refers to the same checkpoint in
        // both arrays.
        names = new string[GameObject.Find("Checkpoints").transform.childCount];
        Targets = new Transform[GameObject.Find("Checkpoints").transform.childCount];

        for (int i = 0; i < GameObject.Find("Checkpoints").transform.childCount; i++)
        {
            names[i] = GameObject.Find("Checkpoints").transform.GetChild(i).gameObject.name;
            Targets[i] = GameObject.Find("Checkpoints").transform.GetChild(i);
        }
    }
    void OnCollisionEnter(Collision colliderAI)
    {
        if (colliderAI.gameObject.tag == "Water")
        {
            // On touching water the car returns to the last checkpoint it passed, with its speed
            // cleared. Before the first checkpoint of a lap, that is the finish, the last child.
            int last = (currentCheckpoint + Targets.Length - 1) % Targets.Length;
            transform.position = Targets[last].position;
            transform.rotation = Targets[last].rotation;
            RG.velocity = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }
    // Update is called once per frame
    void Update () {
    
    }
    void OnTriggerEnter(Collider col)
    {
        
        // Names are read from the trigger's parent. Finish counts a lap only after the last
        // checkpoint is reached.
        if (col.transform.parent.gameObject.name == "finish" && currentCheckpoint == names.Length - 1)
        {
            currentCheckpoint = 0;
            laps++;
        }

        // Runs after the lap reset, so the same trigger can also count as checkpoint 0.
        // Checkpoints taken out of order are ignored.
        if (names[currentCheckpoint] == col.transform.parent.gameObject.name)
        {
            currentCheckpoint++;
        }
    }
}
