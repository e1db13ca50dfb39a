/*
 * A coin shop popup that slides down into view after a short delay and registers with
 * LayerOderManager, so that back navigation calls OnBack. Item buttons pass a fixed integer per
 * item to SDKManager.Buy, or start a rewarded video. Results arrive through the message center:
 * Msg_PaySuccess carries an item index, and Msg_VideoSuccess pays out only when the video was
 * started from this shop. Closing slides the panel up and destroys it, and OnDestroy unregisters
 * the handlers and the layer entry.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyCoinPanel : MonoBehaviour, LayerOderInterface {
	public RectTransform bg;
	public Button video;

	// Use this for initialization
	void Awake () {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_PaySuccess", OnPurchaseSuccess);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_VideoSuccess", OnVideoSuccess);
    }
    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_PaySuccess", OnPurchaseSuccess);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_VideoSuccess", OnVideoSuccess);
        LayerOderManager.GetInstance().Remove(this);
    }
	
	void Start () {
        Init();
		// This moves the panel 1700 units above its resting anchor, so that IntoAct can slide it
		// down to (0, 0).
		bg.anchoredPosition += new Vector2 (0, 1700);
		StartCoroutine (IntoAct());
		LayerOderManager.GetInstance ().Push (this);
	}
    public void OnBack()
    {
        OnClickClose();
    }
	void Update () {
	}
	void Init() {
		// Video availability is checked only once, when the panel starts.
		if (SDKManager.IsVedioAble ()) {
			video.interactable = true;
		} else {
			video.interactable = false;
		}
	}
	public void OnClickClose() {
		OutToAct ();
	}
	public void OnClickItem1() {
		SDKManager.Buy (299);
    }
	public void OnClickItem2() {
        SDKManager.Buy(499);
    }
	public void OnClickItem3() {
		SDKManager.Buy (999);
    }
	public void OnClickItem4() {
		SDKManager.Buy (1999);
    }
	public void OnClickItem5() {
		//免插金币50
		SDKManager.videoPos = "coin";
		SDKManager.PlayVedio ();
	}

	public void OnClickItem6() {
		SDKManager.Buy (99);
    }
    public IEnumerator IntoAct() {
        yield return new WaitForSeconds(0.3f);
        bg.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    public void OutToAct()
    {
        Sequence seq = DOTween.Sequence();
        // The panel slides to y 1800, beyond the 1700 start offset, and is destroyed only after
        // the tween ends.
        seq.Append(bg.DOAnchorPos(new Vector2(0, 1800), 0.3f).SetEase(Ease.OutSine));
        seq.AppendCallback(delegate ()
        {
            Destroy(this.gameObject);
        });
        seq.SetAutoKill(true);
        seq.Play();

    }
	public void OnPurchaseSuccess(object data) 
	{

        OutToAct();
		int index = (int)data;
        // The tip is parented to the scene's UI root and not to this panel, so it outlives the
        // panel's exit.
        GameObject tip = Instantiate (LoadingManager.GetInstance ().GetObject ("prefab/ui/tipsPanel")) as GameObject;
		tip.transform.SetParent (ManagerScene.CurScene.GetComponent<SceneBase> ().UIRoot, false);
		string tips = string.Empty;
        bool purchaseMoney = true;
		// Index 1 gives 5000 coins, 2 gives 9000, 3 gives 20000, 4 gives 42000 and 6 gives no
		// coins. Any other index, such as 5, leaves the tip text empty and grants nothing.
		switch (index) 
		{
		case 1:
			tips = "You got 5,000 coins!\nAd Removed!";
			UserData.GetInstance ().AddCoin (5000);
			break;
		case 2:
			tips = "You got 9,000 coins!\nAd Removed!";
			UserData.GetInstance ().AddCoin (9000);
			break;
		case 3:
			tips = "You got 20,000 coins!\nAd Removed!";
			UserData.GetInstance ().AddCoin (20000);
			break;
		case 4:
			tips = "You got 42,000 coins!\nAd Removed!";
			UserData.GetInstance ().AddCoin (42000);
			break;
		case 6:
			tips = "Ad Removed!";
			break;
        default:
                purchaseMoney = false;
                break;
		}

		tip.GetComponent<TipsPanel>().txt = tips;	
        // Every recognized index removes ads, both in memory and in PlayerPrefs "removead", and
        // hides the banner and native ads.
        if (purchaseMoney)
        {
            SDKManager.RemoveAD = 1;
            PlayerPrefs.SetInt("removead", 1);
            SDKManager.HideBanner();
            SDKManager.HideNative();
        }
    }
    public void OnVideoSuccess(object data)
    {

        // If the video was started with videoPos "coin" by OnClickItem5, this adds 50 coins and
        // shows a tip.
        if (SDKManager.videoPos == "coin")
        {

            UserData.GetInstance().AddCoin(50);
            GameObject tip = Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/tipsPanel")) as GameObject;
            tip.transform.SetParent(ManagerScene.CurScene.GetComponent<SceneBase>().UIRoot, false);
            tip.GetComponent<TipsPanel>().txt = "You got 50 coins!";
        }
    }
}
