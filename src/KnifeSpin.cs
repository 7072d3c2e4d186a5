/*
 * Rotates its object by speed degrees about local Y every frame.
 */
using UnityEngine;

public class KnifeSpin : MonoBehaviour
{
    public int speed;

    void Start ()
    {
	
	}
	
	void Update ()
    {
        transform.Rotate(new Vector3(0, speed, 0));
	}
}
