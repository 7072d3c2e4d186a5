/*
 * Rotates its object by speed degrees about local X every frame.
 */
using UnityEngine;

public class KnifeRotate : MonoBehaviour
{
    public int speed;

    void Start ()
    {
	
	}
	
	void Update ()
    {
        transform.Rotate(new Vector3(speed, 0, 0));
	}
}
