/*
 * Holds shooting settings with no behaviour; Instance finds the first ShootScript in the scene on
 * demand and caches it.
 */
using UnityEngine;

public class ShootScript : MonoBehaviour {
   
	public float Range = 1000f;

    public float coolDown;
    public float attackTimer;
    public int bulletnum;
    public int capacity;
    public int bulletInNum;
	public bool onPressed; 
    public static ShootScript Instance { get { if (_instance == null) { _instance = GameObject.FindObjectOfType<ShootScript>(); } return _instance; } }
    private static ShootScript _instance;
}
