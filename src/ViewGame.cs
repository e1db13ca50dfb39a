/*
 * Drives the in-game HUD through messages from the shooting logic. The order is Ready, then
 * drawing (LaikaiBegin, DidLaikai), then the first-person aim (FirstView, FirstViewDone). A
 * ten-second countdown ends in OnClickShoot, and the round closes with DidShoot and a win, lose,
 * revive or rate panel. Handlers read shared state from the GameConfig singleton and its config.
 * On level 1 with the guide flag at 1, the guide advances at Ready, power-down, FirstViewDone and
 * DidShoot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewGame : MonoBehaviour, LayerOderInterface {

	//------------------------pause---------
	public Button pause;
	public Text ArrowTxt;
	public Text BullTxt;
	public Text TargetTxt1;
	public Text TargetTxt2;
	public Text TargetTxt3;
	public Text MeterTxt;
	public Image ScoreProgress;
	public MyToggle BowSight;

	public RectTransform CopperFlag;
	public RectTransform SilverFlag;
	public RectTransform GoldFlag;

	public Transform DirDisplay;
	public Text angle;
	public RotateBall RotateBar;
	public GameObject PicInPic;
	public Image TouchArea;
	public GameObject FirstViewArea;
	public GameObject MeterFrame;

	//---------------------wind---------
	public Text LeftWindTxt;
	public Text RightWindTxt;
	public Text TimeTxt;
	/// <summary>
	/// Seconds elapsed in the shot countdown; it only advances while beginCount is true.
	/// </summary>
	float counter;
	bool beginCount = false;

	public GameObject LeftWind;
	public GameObject RightWind;
	public PowerButton Power;
	public Image timeBar;
	public GameObject angleText;
	public GameObject strenthText;
	public Guide guide;

	/// <summary>
	/// Length of the shot countdown in seconds; when counter reaches it, Update shoots
	/// automatically.
	/// </summary>
	float Limite=10f;

	/// <summary>
	/// Each message registered here is removed in OnDestroy in the same order, so any new message
	/// needs both lines.
	/// </summary>
	void Awake()
	{
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_DidDagong", OnDidDagong);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_LaikaiBegin", OnLagongBegin);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_BackToDagong", OnBackToDagong);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_Ready", OnReady);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_ShowWin", ShowWin);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_ShowLose", ShowLose);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_DidLaikai", OnDidLakai);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_DidShoot", OnDidShoot);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_StartGame", OnStartGame);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_ArrowNum", UpdateArrowNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_IncreaseArrowNum", OnIncreaseArrowNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_DecreaseArrowNum", OnDecreaseArrowNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_BullNum", UpdateBullNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_TaskComplte", TaskCompleteTips);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_GameUIRefresh", RefreshUI);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_ShowRevive", OnShowRevive);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_ShowRate", OnShowRate);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_VideoSuccess", OnVideoSuccess);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_DetecGuide", OnDetecGuide);

		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_FirstView", OnGoToFirstView);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_FirstViewDone", OnFirstViewDone);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_ChangeWind", OnWindChange);

		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_WinAnim", OnWinAnim);
	}
	void OnDestroy()
	{
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_DidDagong", OnDidDagong);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_LaikaiBegin", OnLagongBegin);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_BackToDagong", OnBackToDagong);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_Ready", OnReady);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_ShowWin", ShowWin);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_ShowLose", ShowLose);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_DidLaikai", OnDidLakai);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_DidShoot", OnDidShoot);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_StartGame", OnStartGame);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_ArrowNum", UpdateArrowNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_IncreaseArrowNum", OnIncreaseArrowNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_DecreaseArrowNum", OnDecreaseArrowNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_BullNum", UpdateBullNum);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_TaskComplte", TaskCompleteTips);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_GameUIRefresh", RefreshUI);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_ShowRevive", OnShowRevive);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_ShowRate", OnShowRate);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_VideoSuccess", OnVideoSuccess);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_DetecGuide", OnDetecGuide);

		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_FirstView", OnGoToFirstView);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_FirstViewDone", OnFirstViewDone);
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_ChangeWind", OnWindChange);

		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_WinAnim", OnWinAnim);
		LayerOderManager.GetInstance().Remove(this);

		SDKManager.ExitScene("GameLayer");
	}
	/// <summary>
	/// Gives the battle scene's LookCamera the power button before SetCallBack runs, then pushes
	/// this view onto LayerOderManager; OnDestroy pops it and calls ExitScene to match EnterScene.
	/// </summary>
	void Start () {
		ManagerScene.CurScene.GetComponent<SceneBattle>().LookCamera.Power = Power;
		ManagerScene.CurScene.GetComponent<SceneBattle> ().LookCamera.SetCallBack ();
		LayerOderManager.GetInstance().Push(this);
		SDKManager.EnterScene("GameLayer");

		// Places the copper and silver flags along a bar from x = -167 to 167 in proportion to
		// their task score over the gold score. For example, 30/100 gives 0.3, so 334 × 0.3 − 167
		// = −66.8.
		float copperPer = (float)GameConfig.GetInstance ().config.TaskOneScore / (float)GameConfig.GetInstance ().config.TaskThreeScore;
		float silverPer = (float)GameConfig.GetInstance ().config.TaskTwoScore / (float)GameConfig.GetInstance ().config.TaskThreeScore;
		CopperFlag.anchoredPosition = new Vector2 (334f *copperPer -167, CopperFlag.anchoredPosition.y);
		SilverFlag.anchoredPosition = new Vector2 (334f *silverPer -167, SilverFlag.anchoredPosition.y);
		// Each target label sits 24 units left of its flag; the gold label keeps its scene
		// position.
		TargetTxt1.GetComponent<RectTransform>().anchoredPosition = new Vector2 (CopperFlag.anchoredPosition.x-24, TargetTxt1.GetComponent<RectTransform>().anchoredPosition.y);
		TargetTxt1.text = GameConfig.GetInstance ().config.TaskOneScore.ToString();
		TargetTxt2.GetComponent<RectTransform>().anchoredPosition = new Vector2 (SilverFlag.anchoredPosition.x-24, TargetTxt2.GetComponent<RectTransform>().anchoredPosition.y);
		TargetTxt2.text = GameConfig.GetInstance ().config.TaskTwoScore.ToString();
		TargetTxt3.text = GameConfig.GetInstance ().config.TaskThreeScore.ToString();

		RefreshUI (null);
		SDKManager.ShowBanner();
	}
		
	public void OnBack()
	{
		OnPauseClick ();
	}
	public void OnStartGame(object data)
	{
		RefreshUI (null);
		SDKManager.StartLevel (GameConfig.GetInstance ().config.id);
		SDKManager.EnterScene("GameLayer");

		// The stage info panel is parented beside this view, under the same parent, not inside it.
		GameObject stage = Instantiate (LoadingManager.GetInstance ().GetObject ("prefab/ui/stageinfoPanel"))as GameObject;
		stage.transform.SetParent(this.transform.parent,false);
	}
	public void OnWinAnim(object data)
	{
		PicInPic.SetActive (false);
	}
	/// <summary>
	/// Hides the picture-in-picture view, the meter and touch input while the camera moves into
	/// first person.
	/// </summary>
	public void OnGoToFirstView(object data)
	{
		PicInPic.SetActive (false);
		TouchArea.raycastTarget = false;
		MeterFrame.SetActive(false);
		MeterTxt.gameObject.SetActive(false);
	}
	/// <summary>
	/// Starts the countdown from zero and starts the rotating aim bar.
	/// </summary>
	public void OnFirstViewDone(object data)
	{
		if (GameConfig.guide ==1 && GameConfig.LevelId==1) {
			guide.Step3 ();
		}
		beginCount = true;
		counter = 0f;
		RotateBar.gameObject.SetActive (true);
		FirstViewArea.SetActive (true);
		TimeTxt.gameObject.SetActive (true);
		RotateBar.BeginRotate ();
		// Wind indicators stay hidden when the level's WindMax is 0 or less, or when removeWind is
		// set. Otherwise a WindDir of -1 shows the left pair and any other value shows the right
		// pair.
		if (GameConfig.GetInstance ().config.WindMax <= 0) {
			RightWind.SetActive (false);
			LeftWind.SetActive (false);
			RightWindTxt.gameObject.SetActive (false);
			LeftWindTxt.gameObject.SetActive (false);
		} else {
			if (GameConfig.GetInstance ().removeWind) {
				RightWind.SetActive (false);
				LeftWind.SetActive (false);
				RightWindTxt.gameObject.SetActive (false);
				LeftWindTxt.gameObject.SetActive (false);
			}else{
				if (GameConfig.GetInstance ().WindDir == -1) {
					RightWind.SetActive (false);
					LeftWind.SetActive (true);
					RightWindTxt.gameObject.SetActive (false);
					LeftWindTxt.gameObject.SetActive (true);
				}else{
					RightWind.SetActive (true);
					LeftWind.SetActive (false);
					RightWindTxt.gameObject.SetActive (true);
					LeftWindTxt.gameObject.SetActive (false);
				}
			}
		}
	}
	/// <summary>
	/// Re-reads arrow and score counts from GameConfig. The bow-sight toggle is on when wind is not
	/// removed and off when it is. The distance is truncated to whole metres, so 27.8 shows "27m".
	/// </summary>
	public void RefreshUI(object data)
	{
		UpdateArrowNum (null);
		UpdateBullNum (null);
		if (GameConfig.GetInstance ().removeWind == false) {
			BowSight.InitOn ();
		} else {
			BowSight.InitOff ();
		}
		MeterTxt.text = ((int)GameConfig.GetInstance().config.JianBaDistance) .ToString()+"m";
	}
	// Update is called once per frame
	void Update () {
		// Example: with counter at 7.5 the remaining time is 2.5, the bar fills to 0.25 and the
		// text reads "2.5S".
		if (beginCount) {
			counter += Time.deltaTime;
			if (counter >= Limite) {
				// OnClickShoot clears beginCount and resets counter to 0, so this fires once per
				// countdown, and the lines below then draw from the reset counter.
				OnClickShoot ();
			}
			float currentCount = Limite - counter;
			timeBar.fillAmount = currentCount / Limite;
			TimeTxt.text = string.Format ("{0:F1}", currentCount) + "S";
		}
		// While the direction display is visible, the angle is multiplied by GameConfig.flag. The
		// arrow rotates by that value when the saved "contrl" setting is 1 (the default) and by
		// its negative otherwise.
		if (DirDisplay.gameObject.activeSelf) {
			float angleFix = GameConfig.GetInstance().angle*GameConfig.GetInstance().flag;
			angle.text = string.Format ("{0:F1}", angleFix)+"゜";
			if (PlayerPrefs.GetInt ("contrl", 1) == 1) {
				DirDisplay.eulerAngles = new Vector3 (0, 0, angleFix);
			} else {
				DirDisplay.eulerAngles = new Vector3 (0, 0, -angleFix);
			}
		}
	}

	public void OnClickBack()
	{
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().RunListener ("Msg_GoTo", "map");
	}
	/// <summary>
	/// Used by the shoot button and by the countdown running out. It stops the timer and aim bar
	/// before sending "Msg_Shoot", then hides the countdown and all wind indicators.
	/// </summary>
	public void OnClickShoot()
	{
		beginCount = false;
		counter = 0;
		RotateBar.Stop ();
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().RunListener ("Msg_Shoot",null);
		FirstViewArea.gameObject.SetActive (false);
		TimeTxt.gameObject.SetActive (false);
		RightWind.SetActive (false);
		LeftWind.SetActive (false);
		RightWindTxt.gameObject.SetActive (false);
		LeftWindTxt.gameObject.SetActive (false);
	}
	public void OnPauseClick()
	{
		// The button is non-interactable between LaikaiBegin and BackToDagong or Ready, so pausing
		// mid-draw opens nothing. A native-ad device gets the "pausePanel1" prefab.
		if (pause.interactable) {
			string path = "prefab/ui/pausePanel";
			if (SDKManager.IsNativeAble ()) {
				path = "prefab/ui/pausePanel1";
			}
			GameObject panel = Instantiate (LoadingManager.GetInstance ().GetObject (path))as GameObject;
			panel.transform.SetParent(this.transform.parent,false);
		}
	}
	/// <summary>
	/// Pressing the power button shows the angle and strength readouts and the distance meter;
	/// releasing it hides the readouts, while the meter stays visible.
	/// </summary>
	public void OnPowerDown()
	{
		if (GameConfig.guide ==1 && GameConfig.LevelId==1) {
			guide.Step2();
		}
		DirDisplay.gameObject.SetActive (true);
		angleText.SetActive (true);
		strenthText.SetActive (true);
		MeterFrame.SetActive (true);
		MeterTxt.gameObject.SetActive (true);
	}
	public void OnPowerUp()
	{
		DirDisplay.gameObject.SetActive (false);
		angleText.SetActive (false);
		strenthText.SetActive (false);	
	}

	public void UpdateArrowNum(object data)
	{
		// Shows the current arrow count over the level's configured arrow count.
		ArrowTxt.text = GameConfig.GetInstance ().ArrowNum.ToString () +"/"+ GameConfig.GetInstance().config.ArrowNum;
	}
	public void UpdateBullNum(object data)
	{
		// The label compares the score with the copper target, while the progress bar uses the
		// gold target and is capped at 1. For example, 120/100 gives 1.2, which clamps to 1.
		BullTxt.text = GameConfig.GetInstance ().TotalBull.ToString () +"/"+GameConfig.GetInstance().config.TaskOneScore;
		float scorePer = (float)GameConfig.GetInstance().TotalBull / (float)GameConfig.GetInstance().config.TaskThreeScore;
		scorePer = scorePer > 1 ? 1 :scorePer;
		ScoreProgress.fillAmount = scorePer;
	}
	public void TaskCompleteTips(object data)
	{
	}
	public void OnShowRate(object data)
	{
		// SetAsLastSibling draws the rate and revive panels above the other children of the shared
		// parent.
		GameObject rate = Instantiate (LoadingManager.GetInstance ().GetObject ("prefab/ui/ratePanel"))as GameObject;
		rate.transform.SetParent(this.transform.parent,false);
		rate.transform.SetAsLastSibling ();
	}
	public void OnShowRevive(object data)
	{
		GameObject revive = Instantiate (LoadingManager.GetInstance ().GetObject ("prefab/ui/revivePanel"))as GameObject;
		revive.transform.SetParent(this.transform.parent,false);
		revive.transform.SetAsLastSibling ();
	}
	/// <summary>
	/// Disables pause and hides the bow sight while drawing; OnBackToDagong and OnReady turn both
	/// back on.
	/// </summary>
	public void OnLagongBegin(object data)
	{
		pause.interactable = false;
		RefreshUI (null);
		BowSight.gameObject.SetActive (false);
	}
	public void OnDidDagong(object data)
	{
		Power.SetCanTouch ();
	}
	public void OnBackToDagong(object data)
	{
		pause.interactable = true;
		RefreshUI (null);
		BowSight.gameObject.SetActive (true);
	}
	public void OnWindChange(object data)
	{
		// Both labels get the same value, one decimal place, since only one side is shown at a
		// time.
		RightWindTxt.text = "Wind "+string.Format ("{0:F1}", GameConfig.GetInstance().Wind);
		LeftWindTxt.text = "Wind "+string.Format ("{0:F1}", GameConfig.GetInstance().Wind);
	}
	public void OnReady(object data)
	{
		pause.interactable = true;
		RefreshUI (null);
		BowSight.gameObject.SetActive (true);
		PicInPic.SetActive (true);
		TouchArea.raycastTarget = true;
		if (GameConfig.guide ==1 && GameConfig.LevelId==1) {
			guide.Step1();
		}
	}
	public void OnIncreaseArrowNum(object data)
	{

	}
	public void OnDecreaseArrowNum(object data)
	{

	}
	public void OnVideoSuccess(object data)
	{
		// Only a rewarded video for the "revive" position opens the earn panel; other positions
		// are ignored here.
		if (SDKManager.videoPos == "revive") {
			GameObject earn = Instantiate (LoadingManager.GetInstance ().GetObject ("prefab/ui/earnPanel"))as GameObject;
			earn.transform.SetParent(this.transform.parent,false);
			earn.transform.SetAsLastSibling ();
		}
	}
	public void OnDetecGuide(object data)
	{
	}
	public void OnDidLakai(object data)
	{
		DirDisplay.gameObject.SetActive (true);
	}
	public void OnDidShoot(object data)
	{
		DirDisplay.gameObject.SetActive (false);
		if (GameConfig.guide ==1 && GameConfig.LevelId==1) {
			guide.GuideOver();
		}
	}
	public void ShowWin(object data)
	{
		string path = "prefab/ui/winPanel";
		if (SDKManager.IsNativeAble ()) {
			// Native-ad devices get the prefab whose name ends in "1", for example "winPanel1".
			path += "1";
		}
		GameObject panel = Instantiate (LoadingManager.GetInstance ().GetObject (path))as GameObject;
		panel.transform.SetParent(this.transform.parent,false);
	}
	public void ShowLose(object data)
	{
		string path = "prefab/ui/losePanel";
		if (SDKManager.IsNativeAble ()) {
			path += "1";
		}
		GameObject panel = Instantiate (LoadingManager.GetInstance ().GetObject (path))as GameObject;
		panel.transform.SetParent(this.transform.parent,false);
	}
	public void OnClickBuyBowSight()
	{
		// Acts only while the sight toggle is on. With at least 100 coins it opens the wind panel,
		// which is not charged here; otherwise it sends the coin-shortage popup message.
		if (BowSight.IsOn) {
			if (UserData.GetInstance ().GetCoin () >= 100) {
				string path = "prefab/ui/windPanel";
				GameObject wind = Instantiate (LoadingManager.GetInstance ().GetObject (path))as GameObject;
				wind.transform.SetParent(this.transform.parent,false);
			} else {
				BaseAllSceneSingleton<MSGCenter>.GetInstance ().RunListener ("Msg_PopCoinNotEnough", null);
			}
		}
	}
	public void OnClickBuyNullifyWind()
	{

	}
	public bool IsGuide1()
	{
		return false;
	}
	public bool IsGuide2()
	{
		return false;
	}
}
