/*
 * Implements a revive offer that drops in from above and registers with LayerOderManager for back
 * presses. Both buttons lock the panel, so only the first choice counts, and a back press is
 * ignored once either is made. Choosing the video resets reviveNum to 0, slides out without a
 * message and starts the rewarded video tagged "revive". Declining slides out and then sends
 * Msg_ShowLose.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RevivePanel : MonoBehaviour,LayerOderInterface
{

    public RectTransform bg;
    public Button close;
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
        // Both handlers disable close, so this stops a back press from acting after a choice has
        // already been made.
        if (close.interactable)
        {
            OnClickNo();
        }
    }

    void Update()
    {
    }

    public void OnClickVideo()
    {
        ok.interactable = false;
        close.interactable = false;
        // reviveNum is cleared before the video starts.
        GameConfig.GetInstance().reviveNum = 0;
        OutToAct();
        // videoPos is set before PlayVedio so the video is tagged "revive".
        SDKManager.videoPos = "revive";
        SDKManager.PlayVedio();
    }

    public void OnClickNo()
    {
        ok.interactable = false;
        close.interactable = false;
        OutToActLose();
    }

    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0f, 0f), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        // Ends at the same 1800, so it only adds a 0.3 s pause before the destroy.
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();
    }

    public void OutToActLose()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            // The lose message is sent only after both 0.3 s steps finish, just before the panel
            // is destroyed.
            MSGCenter.GetInstance().RunListener("Msg_ShowLose", null);
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();
    }
}
