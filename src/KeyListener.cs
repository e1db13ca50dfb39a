using UnityEngine;

/// <summary>
/// Turns the back key (Escape, Android's back button) into Msg_KeyBack.
/// </summary>
public class KeyListener : BaseAllSceneSingleton<KeyListener>
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_KeyBack, null);
        }
    }
}
