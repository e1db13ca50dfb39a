/*
 * Sets up the start scene by recording this transform as the current scene and spawning the scene
 * prefab and the equipped hero. Whenever Msg_PopCoinNotEnough is sent, it opens a coin purchase
 * panel under UIRoot.
 */
using UnityEngine;

public class SceneStart : SceneBase 
{
    void Awake()
    {

        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register(
            Msg.Msg_PopCoinNotEnough, OnPopCoinNotEnough);
    }

    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove(
    Msg.Msg_PopCoinNotEnough, OnPopCoinNotEnough);
    }

    void Start ()
    {
        ManagerScene.CurScene = transform;
        Instantiate(LoadingManager.GetInstance().GetObject("prefab/cj/scene"));
        Instantiate(LoadingManager.GetInstance().GetObject("prefab/hero/GGzhanshi" + UserData.GetInstance().GetEquipHero()));


    }
	
	void Update ()
    {
		
	}

    void OnPopCoinNotEnough(object data)
    {
        string path = "prefab/ui/buyCoinPanel";

        GameObject panel = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(path)) as GameObject;
        panel.transform.SetParent(UIRoot, false);
    }

}
