/*
 * Resets timeScale to 1 so scaled time advances, waits fakeLoadingTime seconds, then loads
 * MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
public class tgFakeLoading : MonoBehaviour {

    public float fakeLoadingTime = 0;
    public float timer = 0;
    void Awake()
    {
        Time.timeScale = 1f;
        timer = 0f;
    }
	// Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > fakeLoadingTime)
        {
            Application.LoadLevel("MainMenu");
        }
    }
}
