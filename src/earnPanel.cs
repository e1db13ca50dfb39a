/*
 * Implements a popup that drops in from above to a resting height of 100 and registers with
 * LayerOderManager for back presses. Confirming grants one arrow exactly once, because the button
 * is disabled first. The panel then slides up, sends Msg_ContinueGame and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class earnPanel : MonoBehaviour,LayerOderInterface
{

    public RectTransform bg;
    public Button ok;

    // Use this for initialization
    void Start()
    {
        bg.anchoredPosition += new Vector2(0, 1700f);
        StartCoroutine(IntoAct());
        LayerOderManager.GetInstance().Push(this);
    }

    void OnDestroy()
    {
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        // Once OK has been pressed the button is disabled, so a later back press cannot grant a
        // second arrow.
        if (ok.interactable)
        {
            OnClickOK();
        }
    }

    void Update()
    {
    }

    public void OnClickOK()
    {
        // Disabled before the arrow is added, so repeated clicks during the exit tween do nothing.
        ok.interactable = false;
        GameConfig.GetInstance().AddArrow(1);
        OutToAct();
    }

    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0f, 100f), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        // Ends at the same 1800, so it only delays the callback by 0.3 s.
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            // The game continues only after the panel has fully left the screen.
            MSGCenter.GetInstance().RunListener("Msg_ContinueGame", null);
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();
    }
}
