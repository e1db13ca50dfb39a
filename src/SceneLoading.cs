/*
 * Runs the loading scene. LoadingPanel shows a native-ad layout or a normal layout depending on
 * SDKManager.IsNativeAble. SceneLoading starts the load and waits for "Msg_LoadDone", then unloads
 * the previous view's resources and opens the scene named by LoadingManager.curView.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadingPanel : MonoBehaviour
{
	public GameObject NativeUI;
	public GameObject NormalUI;
	// Use this for initialization
	void Start () {
        if (SDKManager.IsNativeAble ()) {
			NativeUI.SetActive (true);
			NormalUI.SetActive (false);
			SDKManager.ShowLoadingAD ();
		} else {
			NativeUI.SetActive (false);
			NormalUI.SetActive (true);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Repeats the layout choice each time the panel is re-enabled, without the ad call, and does
	/// nothing while either object is unassigned.
	/// </summary>
	void OnEnable()
	{
		if (NativeUI!=null&& NormalUI!=null) {
			if (SDKManager.IsNativeAble ()) {
				NativeUI.SetActive (true);
				NormalUI.SetActive (false);
			} else {
				NativeUI.SetActive (false);
				NormalUI.SetActive (true);
			}
		}
	}
}
public class SceneLoading : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		// Registering in Awake, before Start calls StartLoad, means a completion message sent
		// during that call still reaches the handler.
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Register ("Msg_LoadDone", OnSceneLoadComplete);

	}
	void OnDestroy()
	{
		BaseAllSceneSingleton<MSGCenter>.GetInstance ().Remove ("Msg_LoadDone", OnSceneLoadComplete);

	}
	void Start () {
		LoadingManager.GetInstance ().StartLoad ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnSceneLoadComplete(object data)
	{
		LoadingManager.GetInstance ().UnLoadLastViewRes ();
		SceneManager.LoadScene(LoadingManager.curView);

	}	
}
