/*
 * Settings popup. Start sets the sound, music and control toggles from SoundManager and the
 * "contrl" preference, registers with LayerOderManager and slides bg in from 1700 units above. The
 * close button and back both slide it out and then destroy it, and the act flag ignores repeat
 * requests during that exit. The control toggle switches the preference between 1 and 2 and
 * broadcasts Msg_ChangeContrl, which the battle scene handles by rebuilding its panel.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏设置面板
/// </summary>
public class SettingPanel : MonoBehaviour, LayerOderInterface
{
    public RectTransform bg;

    public MyToggle Sound;
    public MyToggle Music;
    public MyToggle Contrl;

    /// <summary>
    /// 控制进出
    /// </summary>
    private bool act;

    void Start()
    {
        if(SoundManager.GetInstance().isBGMOpen())
        {
            Music.InitOn();
        }
        else
        {
            Music.InitOff();
        }

        if(SoundManager.GetInstance().isEffectOpen())
        {
            Sound.InitOn();
        }
        else
        {
            Sound.InitOff();
        }

        if(PlayerPrefs.GetInt("contrl", 1) == 1)
        {
            Contrl.InitOn();
        }
        else
        {
            Contrl.InitOff();
        }
        this.Init();

        // The panel is pushed off screen first so that IntoAct can slide it back to the origin.
        bg.anchoredPosition += new Vector2(0, 1700);
        StartCoroutine(IntoAct());

        // This Push is matched by the Remove in OnDestroy.
        LayerOderManager.GetInstance().Push(this);
    }

    void OnDestroy()
    {
        LayerOderManager.GetInstance().Remove(this);
    }

    #region layerinterface
    public void OnBack()
    {
        if(act)
        {
            return;
        }
        OutToAct();
    }
    #endregion

    void Update()
    {

    }

    private void Init()
    {
    }

    /// <summary>
    /// 弹出界面
    /// </summary>
    public IEnumerator IntoAct()
    {
        // The slide-in starts 0.3 seconds after Start.
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// 收起界面
    /// </summary>
    public void OutToAct()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            act = false;
            // Destroying the object triggers OnDestroy, which removes the panel from
            // LayerOderManager.
            Destroy(gameObject);
        }
        );
        seq.SetAutoKill(true);
        seq.Play();
    }

    public void OnClickClose()
    {
        if(act)
        {
            return;
        }
        OutToAct();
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
        if(SoundManager.GetInstance().isBGMOpen())
        {
            SoundManager.GetInstance().CloseBGM();
        }
        else
        {
            SoundManager.GetInstance().OpenBGM();
            // Opening the music setting alone does not restart playback, so PlayBGM is also
            // called.
            SoundManager.GetInstance().PlayBGM(true);
        }
    }

    public void OnContrlClick()
    {
        // A missing value counts as 1, so the first click stores 2.
        int ctrl = PlayerPrefs.GetInt("contrl", 1);
        if(ctrl == 1)
        {
            PlayerPrefs.SetInt("contrl", 2);
        }
        else
        {
            PlayerPrefs.SetInt("contrl", 1);
        }
        MSGCenter.GetInstance().RunListener("Msg_ChangeContrl", null);
    }
}
