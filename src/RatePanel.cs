/*
 * A rate prompt that slides in after a delay. "Rate" grants 20 coins, stores HaveRate, and opens
 * the SDK comment flow, while "close" simply leaves. Both paths slide the panel up, then broadcast
 * Msg_ShowWin and destroy it. Update adds up time while startCount is set. OnApplicationFocus
 * turns that on when the app loses focus, and turns it off and resets count when focus returns.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
public class RatePanel : MonoBehaviour, LayerOderInterface {
    public RectTransform bg;
    // Use this for initialization
    void Start () {
        // The panel starts 1825 units up and leaves toward y 1800.
        bg.anchoredPosition += new Vector2(0,1825);
        StartCoroutine(IntoAct());
        LayerOderManager.GetInstance().Push(this);
    }

    void OnDestroy() {
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        OnClickClose();
    }
    float count;
    bool startCount;
    bool act;
    public void Update () {
        if (startCount)
        {
            count += Time.deltaTime;
        }
	}

    public void OnClickRate()
    {
        // Once the exit has started, act blocks further clicks, so a second tap during the slide
        // cannot grant another 20 coins.
        if (act)
        {
            return;
        }
        UserData.GetInstance().AddCoin(20);
        PlayerPrefs.SetInt("HaveRate",1);
        OutToAct();
        SDKManager.Comment ();
    }

    public void OnClickClose()
    {
        if (act)
        {
            return;
        }
        OutToAct();

    }
    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        act = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(delegate ()
        {
            // Msg_ShowWin is sent only after the slide ends, just before the panel is destroyed.
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ShowWin", null);

            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();

    }

    public void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            if (count >= 3)
            {
            }
            startCount = false;
            count = 0;
        }
        else
        {
            count = 0;
            startCount = true;
        }
    }
}
