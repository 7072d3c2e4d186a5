/*
 * Lights each of five slots' first-child star where earned is true.
 */
using UnityEngine;

public class ShopRouteScript : MonoBehaviour {

	public void Show(bool[] earned)
	{
		for (int i=0; i<5; i++)
		{
			GameObject star = transform.GetChild(i).GetChild(0).gameObject;
			star.SetActive(earned[i]);
		}
	}
}
