/*
 * A game-over panel that shows the score, plays the fail effect and lowers the background music
 * while it is open. When Native is false it slides in from above. When Native is true it stays in
 * place and shows a native ad, with the banner shown or hidden according to SDKManager. Retry
 * leaves through OutToAct, which hides the native ad, shows the banner, posts Msg_StartAnim and
 * destroys the panel. Menu and Back post Msg_GoTo with "map" instead. OnDestroy restores the music
 * volume, stops effects and unregisters the panel from LayerOderManager.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LosePanel : MonoBehaviour, LayerOderInterface
{
    public RectTransform bg;
    public Text Score;

    public bool Native = false;
    // Start is called before the first frame update
    void Start()
    {
        Init();
        if (!Native)
        {
            bg.anchoredPosition += new Vector2(0, 1700);
            StartCoroutine(IntoAct());
        }
        
        LayerOderManager.GetInstance().Push(this);

        // Full-screen ads are requested when overNum is a multiple of three: at 3 or 6 the
        // condition holds, at 4 it doesn't, and at 0 it also holds.
        if (SDKManager.overNum % 3 == 0)
        {
            SDKManager.ShowFullScreenAd(0);
            SDKManager.ShowFullScreenAd(1);
        }

        if (Native)
        {
            if (SDKManager.GetNativeWithBanner())
            {
                SDKManager.ShowBanner();
            }
            else
            {
                SDKManager.HideBanner();
            }
            SDKManager.ShowWinNative();
        }


        // The music stays at 0.2 while the panel exists; OnDestroy sets it back to 1.
        SoundManager.GetInstance().SetBGMVolume(0.2f);
        MicData micData = new MicData("fail", false);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", micData);
    }

    void OnDestroy()
    {
        SoundManager.GetInstance().SetBGMVolume(1f);
        SoundManager.GetInstance().StopEffect();
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        OnClickMenu();
    }

    void Init()
    {
        GameConfig config = GameConfig.GetInstance();
        Score.text = "YOUR SCORE : " + config.TotalBull;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        Sequence sq = DOTween.Sequence();
        if (!Native)
        {
            sq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        }
        sq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        sq.AppendCallback(() => {
            SDKManager.HideNative();
            SDKManager.ShowBanner();
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_StartAnim", null);
            Destroy(this.gameObject);
        });
        sq.SetAutoKill(true);
        sq.Play();
    }

    public void OnClickRetry()
    {
        OutToAct();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_Retry", null);
    }

    public void OnClickMenu()
    {
        SDKManager.HideNative();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo", "map");
    }
}
