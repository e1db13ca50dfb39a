using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop tab toggle; its name chooses which panel shopPanel shows.
/// </summary>
public class ChildPanel : MonoBehaviour
{
    public string name;
    // Use this for initialization

    void Start()
    {
      

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void OnValueChange(bool isOn)
    {
        // Only the toggle being switched on sends the message, so switching one tab for another
        // sends it once.
        if (isOn)
        {
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ShopChangeTab", name);
        }

    }
}
