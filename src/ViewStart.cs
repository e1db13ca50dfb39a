/*
 * Runs the home screen. On start it registers with LayerOderManager, tells SDKManager, shows the
 * banner, and opens the daily panel when lastView is empty and today's sign-in is missing. Its
 * buttons lead to the map, shop, settings, sound toggles and coin purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewStart : MonoBehaviour,LayerOderInterface
{
    private GameObject dailyPanel;

    public  Button     daily;

    void Start ()
    {
        LayerOderManager.GetInstance().Push(this);

        //通知SDK进游戏主界面
        SDKManager.EnterScene("HomeLayer");

        SDKManager.ShowBanner();

        if(LoadingManager.lastView == string.Empty 
            && UserData.GetInstance().IsSignToday() == false)
        {
            OnClickDaily();
        }

        SDKManager.HideNative();

    }

    void OnDestroy()
    {
        //通知SDK离开游戏主界面
        SDKManager.ExitScene("HomeLayer");
        LayerOderManager.GetInstance().Remove(this);
    }

    void Update ()
    {
    }

    public void OnClickStart()
    {
        // The daily button is locked when leaving for the map or opening settings, and nothing
        // here turns it back on.
        daily.interactable = false;

        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_GoTo, "map");
    }

    public void OnClickSetting()
    {
        daily.interactable = false;

        GameObject settingPanel = (GameObject)GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/settingPanel"));
        settingPanel.transform.SetParent(this.transform.parent, false);
    }

    public void OnClickShop()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_GoTo, "shop");
    }

    public void OnSoundClick()
    {
        if(SoundManager.GetInstance().isEffectOpen())
        {
            SoundManager.GetInstance().CloseEffect();
        }
        else
        {
            SoundManager.GetInstance().OpenEffect();
        }
    }

    public void OnMusicClick()
    {
        if (SoundManager.GetInstance().isBGMOpen())
        {
            SoundManager.GetInstance().CloseBGM();
        }
        else
        {
            SoundManager.GetInstance().OpenBGM();
            // Turning music back on also restarts playback through PlayBGM.
            SoundManager.GetInstance().PlayBGM(true);
        }
    }

    public void OnBack()
    {
        SDKManager.Exit();
    }

    public void OnClickDaily()
    {
        dailyPanel = (GameObject)GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/dailyPanel"));
        dailyPanel.transform.SetParent(this.transform.parent, false);
        // Sibling index 2 puts the daily panel at a fixed slot among the parent's children rather
        // than on top.
        dailyPanel.transform.SetSiblingIndex(2);
    }

    public void OnClickCoin()
    {
        // Goes through the message center; SceneStart answers it by opening the coin purchase
        // panel.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_PopCoinNotEnough, null);
    }
}
