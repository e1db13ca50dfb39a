/*
 * Implements a gift popup that drops in from above and plays a looping Spine idle animation. It
 * also rolls a random coin amount and registers itself with LayerOderManager, so back presses
 * reach OnBack. Get opens the gift, shows an ad, animates the coin in and credits the coins.
 * Closing by any route restores the banner, slides the panel up, sends Msg_GoTo with "game" and
 * destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GiftPanel : MonoBehaviour,LayerOderInterface
{

    public RectTransform bg;
    public RectTransform Coin;
    public Text CoinNum;
    public Button Get;
    public Button Play;
    private int nCoin;
    public SkeletonGraphic skeletonAnimation;
    
    [SpineAnimation]
    public string breathAnimation;
    [SpineAnimation]
    public string openAnimation;

    // Use this for initialization
    void Start()
    {
        // Starts 1700 units above its layout position; IntoAct later tweens it back to the origin.
        bg.anchoredPosition += new Vector2(0, 1700f);
        StartCoroutine(IntoAct());
        skeletonAnimation.AnimationState.SetAnimation(0, breathAnimation, true);
        // The integer Random.Range excludes its upper bound, so the amount is 20 to 49.
        nCoin = Random.Range(20, 50);
        CoinNum.text = nCoin.ToString();
        // Paired with the Remove in OnDestroy, so the manager never keeps a destroyed panel.
        LayerOderManager.GetInstance().Push(this);
        SDKManager.HideBanner();
    }

    void OnDestroy()
    {
        LayerOderManager.GetInstance().Remove(this);
    }

    public void OnBack()
    {
        OnClickClose();
    }

    void Update()
    {
    }

    /// <summary>
    /// Timeline: 0.8 s wait, coin shown, then a 0.2 s move to (0, 11) with scale-up while the Spine
    /// object hides, then 0.2 s more before the coins are credited, about 1.2 s in total.
    /// </summary>
    public void OnClickGet()
    {
        Get.gameObject.SetActive(false);
        Play.gameObject.SetActive(true);
        SDKManager.ShowGiftAd();
        skeletonAnimation.AnimationState.SetAnimation(0, openAnimation, false);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.8f);
        seq.AppendCallback(() =>
        {
            Coin.gameObject.SetActive(true);
        });
        seq.AppendCallback(() =>
        {
            Coin.DOAnchorPos(new Vector2(0f, 11f), 0.2f);
            Coin.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            skeletonAnimation.gameObject.SetActive(false);
        });
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() =>
        {
            UserData.GetInstance().AddCoin(nCoin);
        });
        seq.SetAutoKill(true);
        seq.Play();
    }

    public void OnClickStart()
    {
        OutToAct();
    }

    public void OnClickClose()
    {
        OutToAct();
    }

    public IEnumerator IntoAct()
    {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0f, 0f), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        // Restores the banner that Start hid.
        SDKManager.ShowBanner();
        Sequence seq = DOTween.Sequence();
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        // This second tween starts and ends at 1800, so it only adds a 0.3 s pause before the
        // callback.
        seq.Append(bg.DOAnchorPos(new Vector2(0f, 1800f), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(() =>
        {
            MSGCenter.GetInstance().RunListener("Msg_GoTo", "game");
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();
    }
}
