using UnityEngine;

public class coin : MonoBehaviour
{
    Transform tr;
    float dy;
    float yy, xx, zz;
    /// <summary>
    /// Caches the start position so Update can pin the coin there every frame.
    /// </summary>
    void Awake()
    {
        tr = transform;
        yy = tr.position.y;
        xx = tr.position.x;
        zz = tr.position.z;
    }
    void Update()
    {
        dy = Mathf.Sin(Time.fixedTime) * 100f * 0.001f;
        tr.position = new Vector3(xx, yy, zz);
        tr.RotateAround(new Vector3(0, -1, 0), Time.deltaTime);
    }
    /// <summary>
    /// Only colliders with an RCCCarControllerV2 in a parent count. Each coin adds one point once,
    /// even when several colliders of a car touch it before the destroy, and then destroys itself.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
		if (enabled && col.GetComponentsInParent<RCCCarControllerV2>().Length > 0)
        {
            enabled = false;
            audiocontroller.Instance.source[0].Play();
            tgGame.Instance.scoresOnCurrentLevel++;
            tgGame.Instance.scoretext.text = "Score: " + tgGame.Instance.scoresOnCurrentLevel.ToString();
            Destroy(gameObject);
        }
    }

}
