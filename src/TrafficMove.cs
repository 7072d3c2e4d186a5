/*
 * Points the NavMeshAgent, once at start, at the selected player car's position at that moment.
 */
using UnityEngine;

public class TrafficMove : MonoBehaviour 
{
    
    public Transform goal;

	// Use this for initialization
	void Start () 
    {
        goal = AwakeInst.Instance.Cars[Global.TrainSelect].transform;
           
        NavMeshAgent agent = GetComponent<NavMeshAgent>(); 
            agent.destination = goal.position;
        
    }
	
}
