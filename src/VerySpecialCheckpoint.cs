using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Start and Update are empty, so this component does nothing at run time.
/// </summary>
public class VerySpecialCheckpoint : MonoBehaviour
{
    


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
