/*
 * Sets up the shop scene. It records this scene's transform in ManagerScene, instantiates the
 * environment prefab and opens the coin purchase panel under UIRoot whenever Msg_PopCoinNotEnough
 * is broadcast. The listener is registered in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneShop : SceneBase
{

    // Use this for initialization
    void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_PopCoinNotEnough", OnPopCoinNotEnough);
    }
    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_PopCoinNotEnough", OnPopCoinNotEnough);
    }

    void Start()
    {
        ManagerScene.CurScene = this.transform;
        GameObject scene = GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/cj/scene")) as GameObject;
    }

    void Update()
    {

    }


    private void OnPopCoinNotEnough(object data)
    {
        string str = "prefab/ui/buyCoinPanel";
        GameObject view = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
        // Parenting with false keeps the prefab's own anchors under the UI root.
        view.transform.SetParent(this.UIRoot, false);
    }
}
