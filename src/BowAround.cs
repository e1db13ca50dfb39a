using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spins its object 3 degrees per frame around local y, so speed follows frame rate.
/// </summary>
public class BowAround : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 3, 0), Space.Self);
    }
}
