using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race clock of the second game. It starts disabled; AwakeInst enables it after the countdown, and
/// from then on it adds up game time and shows the elapsed seconds in the Text beside it.
/// </summary>
public class Timer : MonoBehaviour
{
    float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        GetComponent<Text>().text = elapsed.ToString("0.00");
    }
}
