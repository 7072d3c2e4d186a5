// Stand-in for the car physics package (RCC): MonoBehaviours that hold the values the scripts set.
// No physics: nothing here drives a car.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float engineTorque;
    public float maxspeed;
    public float steerAngle;
    public bool engineRunning = true;
}

public class RCCAICarController : MonoBehaviour { }

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}

public class RCCCarCameraConfig : MonoBehaviour { }

public class RCCWheelCollider : MonoBehaviour { }
