/*
 * Destroys its object once life, counted down every frame, drops below zero.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
    public float life = 1;
	void Update () {
        life -= Time.deltaTime;
        if (life < 0)
            Destroy(gameObject);
	}
}
