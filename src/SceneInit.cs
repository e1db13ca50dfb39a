/*
 * Boots the game from its first scene. Awake calls GetInstance on each manager, starts the data
 * update and reads two saved flags. Start then records this scene, loads game data, sends PLAY_BGM
 * with the BGmenu track, and 0.3 seconds later asks LoadingManager to load the "start" view.
 */
using UnityEngine;
using System.Collections;

public class SceneInit : SceneBase {

	// Use this for initialization
	void Awake () {
		IOSAdManager.GetInstance ();
		SDKManager.GetInstance ();
		SoundManager.GetInstance ();
		LayerOderManager.GetInstance ();
		BaseAllSceneSingleton<KeyListener>.GetInstance ();
		DataUpdater.GetInstance ().BeginUpdateData ();
		// Keys that were never saved read as removead 0 and guide 1.
		SDKManager.RemoveAD = PlayerPrefs.GetInt ("removead", 0);
		GameConfig.guide = PlayerPrefs.GetInt ("guide", 1);

		Application.runInBackground = true;
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start () {
		ManagerScene.CurScene = transform;
		GameData.GetInstance ().GetData ();
		UserData.GetInstance ();
		LoadingManager.GetInstance ();
		StartCoroutine (DelayStartLoad());
		MicData micData = new MicData ("BGmenu", true);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_BGM", micData);
	}
	// Update is called once per frame
	void Update () {
	}
	IEnumerator DelayStartLoad()
	{
		yield return new WaitForSeconds (0.3f);
		LoadingManager.ToStartLoad ("start");
	}
}
