/*
 * Shows a pause menu that slides in from above, lets the player switch sound effects, music and
 * the control hand, and slides across to a settings panel and back. Start copies the current audio
 * and PlayerPrefs state into the toggles, pauses the music, pushes the panel onto LayerOderManager
 * and calls SDKManager's full-screen ad on every third open; OnDestroy removes it again. Every
 * transition sets act while its tween runs, and OnBack ignores presses until act is cleared, so
 * back presses cannot start overlapping animations. Resume and retry both end in OutToAct, which
 * destroys the panel's GameObject once its slide-out finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour, LayerOderInterface
{
    public RectTransform bg;
    public RectTransform bgSetting;
    public MyToggle Sound;
    public MyToggle Music;
    public MyToggle Contrl;
    /// <summary>
    /// True while a slide tween is running; OnBack returns early while it is set, and the final
    /// callback of each transition clears it.
    /// </summary>
    private bool act;
    /// <summary>
    /// When set, the panel rests at x = 524 instead of centred, skips the slide-in and the
    /// slide-out of bg, and Start shows the native view through SDKManager.
    /// </summary>
    public bool Native;

    private int mode = 1; // 1: 暂停页，2：设置页

    // Use this for initialization
    private void Start()
    {
        // pauseNum is static on SDKManager, so it counts opens across panel instances; with the %
        // 3 check below, the 3rd, 6th and 9th opens call the full-screen ads.
        SDKManager.pauseNum++;
        SoundManager.GetInstance().PauseBGM();
        if (SoundManager.GetInstance().isBGMOpen())
        {
            Music.InitOn();
        }
        else
        {
            Music.InitOff();
        }
        if (SoundManager.GetInstance().isEffectOpen())
        {
            Sound.InitOn();
        }
        else
        {
            Sound.InitOff();
        }
        if (PlayerPrefs.GetInt("contrl", 1) == 1)
        {
            Contrl.InitOn();
        }
        else
        {
            Contrl.InitOff();
        }
        Init();
        if (!Native)
        {
            // Moves bg 1700 units up from its placed position, so IntoAct can drop it to (0, 0)
            // after a 0.3 s wait.
            bg.anchoredPosition += new Vector2(0, 1700f);
            StartCoroutine(IntoAct());
        }
        // The settings panel always starts off-screen at y = 1800, in either mode, until
        // OutToSetting brings it in.
        bgSetting.anchoredPosition = new Vector2(0, 1800f);
        LayerOderManager.GetInstance().Push(this);
        if (SDKManager.pauseNum % 3 == 0)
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
        // Sends false on Msg_EnableBuff while paused; OnClickResume sends true before closing.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_EnableBuff", false);
    }

    private void OnDestroy()
    {
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        if (act)
        {
            return;
        }
        // On the pause page back resumes the game; on the settings page it returns to the pause
        // page.
        if (mode == 1)
        {
            OnClickResume();
        }
        else
        {
            OutToPause();
        }
    }

    private void Update()
    {
    }

    private void Init()
    {
    }

    /// <summary>
    /// Sets act at once, waits 0.3 s, then starts the 0.3 s OutBack drop; act is cleared by a
    /// separate sequence that only waits 0.3 s, timed to end with the drop.
    /// </summary>
    public System.Collections.IEnumerator IntoAct()
    {
        act = true;
        yield return new WaitForSeconds(0.3f);
        if (Native)
        {
            bg.DOAnchorPos(new Vector2(524f, 0), 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
        }
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.3f);
        seq.AppendCallback(() =>
        {
            act = false;
        });
        seq.SetAutoKill().Play();
    }

    public void OutToAct()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        if (!Native)
        {
            // Only a non-Native panel slides out; for a Native panel the sequence holds just the
            // callback, so it is destroyed at once.
            seq.Append(bg.DOAnchorPos(new Vector2(0, 1800f), 0.3f).SetEase(Ease.OutSine));
        }
        seq.AppendCallback(() =>
        {
            act = false;
            // Hides the native view and shows the banner in both modes before the panel object is
            // destroyed.
            SDKManager.HideNative();
            SDKManager.ShowBanner();
            Destroy(this.gameObject);
        });
        seq.SetAutoKill().Play();
    }

    public void OnClickRetry()
    {
        SoundManager.GetInstance().ResumeBGM();
        // The close animation starts first and Msg_Retry is sent after it, so listeners run while
        // the panel is still on screen.
        OutToAct();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_Retry", null);
    }

    public void OnClickResume()
    {
        SoundManager.GetInstance().ResumeBGM();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_EnableBuff", true);
        OutToAct();
    }

    public void OnClickMenu()
    {
        // For config id 1 with level 2 still locked, the quit is reported to SDKManager with its
        // fixed tag before going to the map.
        if (GameConfig.GetInstance().config.id == 1 && !UserData.GetInstance().IsLevelUnlock(2))
        {
            SDKManager.QuitLevel("LevelQuit_001");
        }
        SoundManager.GetInstance().ResumeBGM();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo", "map");
    }

    public void OnClickSetting()
    {
        OutToSetting();
    }

    public void OnClickClose()
    {
        OutToPause();
    }

    public void OnSoundClick()
    {
        if (SoundManager.GetInstance().isEffectOpen())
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
            // Opening also calls PlayBGM(true); closing only calls CloseBGM.
            SoundManager.GetInstance().PlayBGM(true);
        }
    }

    public void OnContrlClick()
    {
        // Flips the stored hand setting between 1 and 2; any other stored value becomes 1.
        // PowerButton reads it again on each press, and Msg_ChangeContrl tells other listeners.
        int ctrl = PlayerPrefs.GetInt("contrl", 1);
        if (ctrl == 1)
        {
            PlayerPrefs.SetInt("contrl", 2);
        }
        else
        {
            PlayerPrefs.SetInt("contrl", 1);
        }
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ChangeContrl", null);
    }

    public void OutToSetting()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        // Keeps bg's current x (0 or 524) while lifting it to y = 1800, then brings bgSetting in;
        // the two 0.3 s tweens run one after the other, and mode becomes 2 only at the end.
        seq.Append(bg.DOAnchorPos(new Vector2(bg.anchoredPosition.x, 1800f), 0.3f).SetEase(Ease.OutSine));
        if (Native)
        {
            seq.Append(bgSetting.DOAnchorPos(new Vector2(524, 0), 0.3f).SetEase(Ease.OutSine));
        }
        else
        {
            seq.Append(bgSetting.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutSine));
        }
        seq.AppendCallback(() =>
        {
            act = false;
            mode = 2;
        });
        seq.SetAutoKill().Play();
    }

    public void OutToPause()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        // Reverse order of OutToSetting: settings leaves first, then bg returns, and mode goes
        // back to 1 after both tweens.
        seq.Append(bgSetting.DOAnchorPos(new Vector2(bgSetting.anchoredPosition.x, 1800f), 0.3f).SetEase(Ease.OutSine));
        if (Native)
        {
            seq.Append(bg.DOAnchorPos(new Vector2(524f, 0), 0.3f).SetEase(Ease.OutSine));
        }
        else
        {
            seq.Append(bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutSine));
        }
        seq.AppendCallback(() =>
        {
            act = false;
            mode = 1;
        });
        seq.SetAutoKill().Play();
    }
}
