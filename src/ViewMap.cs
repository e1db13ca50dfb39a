/*
 * Runs the level select view. After one fixed update it builds every level block from
 * GameData.levelsData, passing saved data for unlocked levels and a blank record for locked ones.
 * It then selects the latest level and scrolls the page view to it. Each Msg_ChangeLevel
 * broadcast, sent by LevelBlock.Select, enables the start button only for an unlocked level,
 * unless GameData.test is on. Play either opens a gift panel or asks to go to the game view, and
 * back asks to go to the start view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewMap : MonoBehaviour,LayerOderInterface
{

    public Transform ScrollContent;       //选关滚动条
    public Button BtnStart;              //开始游戏按钮
    public PageView view;

    // Use this for initialization
    void Awake()
    {
        // Registered in Awake so it already listens when Init selects the latest level.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_ChangeLevel", OnChangeLevel);

    }

    void OnDestroy()
    {
        
        LayerOderManager.GetInstance().Remove(this);        
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_ChangeLevel", OnChangeLevel);
    }

    void Start()
    {
        // Init waits for the next fixed update instead of running inside Start.
        StartCoroutine(DelayIniy());
        LayerOderManager.GetInstance().Push(this);
    }

    void Update()
    {

    }

    public void OnClickBack()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo", "start");
    }

    public void OnClickSetting()
    {
        GameObject setting = GameObject.Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/settingPanel")) as GameObject;
        setting.transform.SetParent(this.transform.parent,false);
    }
    public void OnClickPlay()
    {
        // When a gift is available, the gift panel opens and Msg_GoTo "game" is not sent from
        // here.
        if (SDKManager.IsGiftAvilable())
        {
            string str = "prefab/ui/giftPanel";
            GameObject view = GameObject.Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
            view.transform.SetParent(this.transform.parent, false);
        }
        else
        {
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_GoTo", "game");
        }

    }

    public void OnBack()
    {
        OnClickBack();
    }
    public IEnumerator DelayIniy()
    {

        yield return new WaitForFixedUpdate();
        this.Init();

    }


    public void Init()
    {
        // The latest level decides both which block is selected and which page is shown.
        int max = UserData.GetInstance().GetLatestLevel();

        int count = GameData.GetInstance().levelsData.Count;
        // Level ids start at 1, while the children of ScrollContent start at 0, so level i uses
        // child i - 1. ScrollContent needs at least count children.
        for (int i = 1; i <= count; i++)
        {

            bool isUnlock = UserData.GetInstance().IsLevelUnlock(i);
            LevelData levelData;
            if (isUnlock)        //已解锁
            {
                levelData = UserData.GetInstance().GetLevelInfo(i);
            }
            else                 //未解锁
            {
                // Locked levels get a blank record with Metal 0, so their blocks show the lock and
                // no medal.
                levelData = new LevelData();
                levelData.id = i;
                levelData.Metal = 0;
                levelData.Score = 0;
            }

            LevelBlock levelBlock = this.ScrollContent.GetChild( i - 1).GetComponent<LevelBlock>();
            levelBlock.Init(levelData);
            // Select broadcasts Msg_ChangeLevel, which sets up BtnStart through OnChangeLevel.
            if (i == max)
            {
                levelBlock.Select();
            }
        }

        // Pages are 0-based. For example, a latest level of 5 scrolls to page 4.
        this.view.ScrollToPage(max - 1);
    }

    public void OnClickCoin()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_PopCoinNotEnough",null);
    }


    /// <summary>
    /// 当前选择关卡改变
    /// </summary>
    /// <param name="data"></param>
    public void OnChangeLevel(object data)
    {
        // In test mode the button is left in whatever state it already has.
        if (GameData.test)     //测试不限制
        {
            return;
        }
        int levelid = (int)data;
        if (UserData.GetInstance().IsLevelUnlock(levelid))
        {
            this.BtnStart.interactable = true;
        }
        else
        {
            this.BtnStart.interactable = false;
        }
    }
}
