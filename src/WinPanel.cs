/*
 * Shows the level-complete panel. Start fills in coins, score and a medal, slides the panel in
 * unless it is the native-ad variant, shows ads and lowers the music under a success sound. The
 * buttons leave through OutToAct or a "Msg_GoTo" message, and OnDestroy restores the music volume
 * and pops the layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class WinPanel : MonoBehaviour, LayerOderInterface {
	public Text Coin;
	public Text Score;
	public RectTransform bg;
	public GameObject Next;
	public GameObject Retry;
	public GameObject Copper;
	public GameObject Silver;
	public GameObject Gold;
	/// <summary>
	/// When set, the panel uses native-ad layout: no slide animations, plus banner and native ad
	/// calls.
	/// </summary>
	public bool Native;

	// Use this for initialization
	void Start () {
		Init ();
		if (!Native) {
			// Shifts the panel 1700 units up so IntoAct can slide it back to the origin after 0.3
			// seconds.
			bg.anchoredPosition += new Vector2 (0, 1700);
			StartCoroutine (IntoAct ());
		}
		LayerOderManager.GetInstance().Push(this);
		// Shows both full-screen ads whenever overNum is a multiple of three, for example 0, 3 or
		// 6.
		if (SDKManager.overNum % 3 == 0) {
			SDKManager.ShowFullScreenAd (0);
			SDKManager.ShowFullScreenAd (1);
		}
		if (Native) {
			if (SDKManager.GetNativeWithBanner ()) {
				SDKManager.ShowBanner ();
			} else {
				SDKManager.HideBanner ();
			}
			SDKManager.ShowWinNative ();
		}
		// Lowered to 0.2 for the success effect; OnDestroy sets it back to 1.
		SoundManager.GetInstance ().SetBGMVolume (0.2f);
		MicData micData = new MicData ("success", false);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", micData);

	}
	void OnDestroy()
	{
		SoundManager.GetInstance ().SetBGMVolume (1);
		SoundManager.GetInstance ().StopEffect ();
		LayerOderManager.GetInstance().Remove(this);
	}

	private void Init()
	{
		GameConfig cfg = GameConfig.GetInstance ();
		// On the last level, where the level id equals the level count, Next is hidden and Retry
		// shown.
		if (GameConfig.LevelId == GameData.GetInstance ().levelsData.Count) {
			Next.SetActive (false);
			Retry.SetActive (true);
		}

		Coin.text = "COINS+" + cfg.Coin;
		Score.text = "YOUR SCORE : " + cfg.TotalBull;
		// The medal is the highest threshold reached. For example, with silver at 60 and gold at
		// 100, a score of 75 shows silver and anything under 60 shows copper.
		if (cfg.TotalBull >= cfg.config.TaskThreeScore) {
			Copper.SetActive (false);
			Silver.SetActive (false);
			Gold.SetActive (true);
		} else if (cfg.TotalBull >= cfg.config.TaskTwoScore) {
			Copper.SetActive (false);
			Silver.SetActive (true);
			Gold.SetActive (false);
		} else {
			Copper.SetActive (true);
			Silver.SetActive (false);
			Gold.SetActive (false);
		}
	}
	public void OnBack(){
		OnClickMenu ();
	}
	// Update is called once per frame
	void Update () {

	}
	public IEnumerator IntoAct()
	{
		yield return new WaitForSeconds (0.3f);
		bg.DOAnchorPos (new Vector2 (0, 0), 0.3f).SetEase (Ease.OutBack);
	}
	public void OutToAct()
	{
		// The non-native panel first slides up to y = 1800. Both variants then hide the native ad,
		// show the banner and destroy the panel in the final callback.
		Sequence seq = DOTween.Sequence ();
		if (!Native) {
			seq.Append (bg.DOAnchorPos (new Vector2 (0, 1800), 0.3f).SetEase (Ease.OutSine));
		}
		seq.AppendCallback (() => {
			SDKManager.HideNative ();
			SDKManager.ShowBanner ();
			Destroy (this.gameObject);
		});
		seq.SetAutoKill (true);
		seq.Play ();
	}
	public void OnClickRetry(){
		OutToAct ();
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().RunListener ("Msg_Retry",null);
	}

	public void OnClickNext(){
		// Advances to the next id and reloads user data, level config and GetJianBa before
		// leaving. It goes to the map when a gift is available and straight to the game otherwise.
		int levelid = GameConfig.GetInstance ().config.id + 1;
		GameConfig.LevelId = levelid;
		GameConfig.GetInstance().data = UserData.GetInstance().GetLevelInfo(levelid);
		GameConfig.GetInstance().config=GameData.GetInstance().GetLevelInfo(levelid);
		GameConfig.GetInstance ().GetJianBa ();
		if (SDKManager.IsGiftAvilable ()) {
			BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo","map");
		} else {
			BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo","game");
		}
	}
	public void OnClickMenu(){
		SDKManager.HideNative ();
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo","map");
	}
}
