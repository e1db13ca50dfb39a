/*
 * Swings the object back and forth about its local z axis between -35 and +35 degrees while rotate
 * is on, and writes the current z angle to GameConfig.Userangle each frame. Speed is 120 degrees
 * per second times the level's HSpeed, set once in Start.
 */
using UnityEngine;

public class RotateBall : MonoBehaviour
{
    private Transform myTransform;
    private bool rotate;
    private float speed = 120f;
    private float dir = 1;

    // Use this for initialization
    private void Start()
    {
        myTransform = transform;
        speed = speed * (float)GameConfig.GetInstance().config.HSpeed;
    }

    // Update is called once per frame
    private void Update()
    {
        if (rotate)
        {
            transform.Rotate(new Vector3(0, 0, 1), dir * speed * Time.deltaTime, Space.Self);
            // Euler z reads 0..360, so 35..180 means past +35 and 180..325 means past -35; each
            // case clamps to its limit and reverses direction.
            if (transform.localEulerAngles.z >= 35 && transform.localEulerAngles.z < 180)
            {
                transform.localEulerAngles = new Vector3(0, 0, 35);
                dir = -1;
            }
            if (transform.localEulerAngles.z > 180 && transform.localEulerAngles.z < 325)
            {
                transform.localEulerAngles = new Vector3(0, 0, 325);
                dir = 1;
            }
            GameConfig.GetInstance().Userangle = transform.localEulerAngles.z;
        }
    }

    public void BeginRotate()
    {
        rotate = true;
    }

    public void Stop()
    {
        rotate = false;
    }
}
