using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spins its object 3 degrees per frame around local z, so speed follows frame rate.
/// </summary>
public class ArrowAround : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, 3), Space.Self);
    }
}
