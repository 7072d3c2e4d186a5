// Stand-in for the analytics service (Flurry): each event is printed as one Debug.Log line.
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
    static LANRIDORFlurry _instance;
    public static LANRIDORFlurry Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<LANRIDORFlurry>();
            return _instance;
        }
    }

    public void pSetEventKeyVal(string key, string value) => Debug.Log("Analytics: " + key + " = " + value);
    public void pSetEventStr(string text) => Debug.Log("Analytics: " + text);
}

public class GBNFlurry : MonoBehaviour
{
    static GBNFlurry _instance;
    public static GBNFlurry Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GBNFlurry>();
            return _instance;
        }
    }

    public void pSetEventStr(string text) => Debug.Log("Analytics: " + text);
}
