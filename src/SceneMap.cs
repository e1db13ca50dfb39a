/*
 * Sets up the level map scene. Start records this scene's transform in ManagerScene, asks for the
 * menu music and instantiates the environment prefab plus the model of the hero the player has
 * equipped. The scene also answers Msg_PopCoinNotEnough by opening the coin purchase panel under
 * UIRoot. It registers in Awake and unregisters in OnDestroy, so the handler lives exactly as long
 * as the scene object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneMap : SceneBase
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
        MicData data = new MicData("BGmenu", true);
        // The MicData flag passed here is true, whereas the shop panels pass false for their equip
        // effect.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_BGM", data);


        GameObject scene = GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/cj/scene")) as GameObject;

        // The equipped hero number is appended to the path. For example, 2 gives
        // "prefab/hero/GGzhanshi2".
        GameObject hero = GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/hero/GGzhanshi" + UserData.GetInstance().GetEquipHero())) as GameObject;


    }

    void Update()
    {

    }

    private void OnPopCoinNotEnough(object data)
    {
        string str = "prefab/ui/buyCoinPanel";
        GameObject view = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
        // SetParent with false keeps the panel's local layout instead of its world position.
        view.transform.SetParent(this.UIRoot, false);
    }
}
