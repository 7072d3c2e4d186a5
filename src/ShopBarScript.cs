/*
 * Shows eight child cells: cells below max are visible, and each one's first child lights when
 * below enabled.
 */
using UnityEngine;

public class ShopBarScript : MonoBehaviour {

	GameObject[] cells;

	void Awake()
	{
		cells = new GameObject[8];
		for (int i=0; i<8; i++) cells[i] = transform.GetChild(i).gameObject;
	}

	public void Show(int enabled, int max)
	{
		for (int i=0; i<8; i++)
		{
			cells[i].SetActive(i < max);
			cells[i].transform.GetChild(0).gameObject.SetActive(i < enabled);
		}
	}

}
