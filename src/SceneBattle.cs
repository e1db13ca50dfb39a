/*
 * Builds and runs the battle scene. Start chooses a game panel prefab from the "contrl"
 * PlayerPrefs value, spawns the scene, hero and obstacle, requests the fight music, initialises
 * GameConfig data and broadcasts Msg_StartGame. After that the class is driven by MSGCenter
 * messages. Msg_LaikaiBegin spawns an arrow. Msg_CombineHero passes the hero's hand-arrow
 * transform to Drawer and LookCamera and switches on curve drawing. Msg_DidShoot places and fires
 * the latest arrow. Msg_Retry destroys the arrows, hero and Jianba and rebuilds them. The handlers
 * share ArrowShoot, the arrows list, Jianba and the drawReady flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗场景
/// </summary>
public class SceneBattle : SceneBase
{
    /// <summary>
    /// Gets the hand-arrow transform from OnHeroCombined and is handed to every arrow that SetArrow
    /// spawns.
    /// </summary>
    public DrawGravityCurve Drawer;
    private GameObject panel;
    /// <summary>
    /// Null means no Jianba exists: SetJianba only spawns one while it is null, and DestroyJianba
    /// sets it back to null.
    /// </summary>
    private Transform Jianba;
    private Transform Obstacle;
    /// <summary>
    /// The most recently spawned arrow, which is the one OnDidShoot fires. Earlier arrows remain in
    /// the arrows list.
    /// </summary>
    private Transform ArrowShoot;
    public LookArrow LookCamera;
    /// <summary>
    /// OnHeroCombined sets this to true and OnRetry sets it to false. While it is true, LateUpdate
    /// redraws the curve every frame.
    /// </summary>
    private bool drawReady;
    /// <summary>
    /// Every arrow spawned since the last retry, kept so DestroyAllArrows can remove them all.
    /// </summary>
    private List<Transform> arrows = new List<Transform>();

    public CombineHero Hero
    {
        get;
        set;
    }

    private void Awake()
    {
        // Each registration here is undone by the matching Remove in OnDestroy, so add or rename a
        // message in both places.
        MSGCenter.GetInstance().Register("Msg_BackToDagong", BackToDagong);

        MSGCenter.GetInstance().Register("Msg_Ready", OnReady);
        MSGCenter.GetInstance().Register("Msg_PopCoinNotEnough", OnPopCoinNotEnough);

        MSGCenter.GetInstance().Register("Msg_Retry", OnRetry);

        MSGCenter.GetInstance().Register("Msg_CombineHero", OnHeroCombined);
        MSGCenter.GetInstance().Register("Msg_DidShoot", OnDidShoot);
        MSGCenter.GetInstance().Register("Msg_LaikaiBegin", OnLakaiBegin);
        MSGCenter.GetInstance().Register("Msg_FirstView", OnGoToFirstView);
        MSGCenter.GetInstance().Register("Msg_ChangeContrl", OnChangeContrl);
    }

    void OnDestroy()
    {
        MSGCenter.GetInstance().Remove("Msg_BackToDagong", BackToDagong);

        MSGCenter.GetInstance().Remove("Msg_Ready", OnReady);
        MSGCenter.GetInstance().Remove("Msg_PopCoinNotEnough", OnPopCoinNotEnough);

        MSGCenter.GetInstance().Remove("Msg_Retry", OnRetry);

        MSGCenter.GetInstance().Remove("Msg_CombineHero", OnHeroCombined);
        MSGCenter.GetInstance().Remove("Msg_DidShoot", OnDidShoot);
        MSGCenter.GetInstance().Remove("Msg_LaikaiBegin", OnLakaiBegin);
        MSGCenter.GetInstance().Remove("Msg_FirstView", OnGoToFirstView);
        MSGCenter.GetInstance().Remove("Msg_ChangeContrl", OnChangeContrl);
    }
    
    private void Start()
    {
        ManagerScene.CurScene = this.transform;
        //加面板
        if(PlayerPrefs.GetInt("contrl",1)==1)
        {
            panel = Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/gamePanel")) as GameObject;
            panel.transform.SetParent(UIRoot,false);
        }
        else
        {
            panel = Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/gamePanelright")) as GameObject;
            panel.transform.SetParent(UIRoot, false);
        }
        // The scene prefab is not kept in a field, and OnRetry does not rebuild it.
        Instantiate(LoadingManager.GetInstance().GetObject(@"prefab/cj/scene"));

        // No Jianba is spawned here; one appears only when OnReady finds CanShoot true, or on
        // retry.
        SetHero();
        SetObstacle();

        //播战斗背景音乐
        MicData mic = new MicData("Fight", true);
        MSGCenter.GetInstance().RunListener("PLAY_BGM", mic);

        // Data is initialised before Msg_StartGame is sent, in the same order OnRetry uses.
        GameConfig.GetInstance().InitCurData();

        //开始游戏
        MSGCenter.GetInstance().RunListener("Msg_StartGame", null);
    }

    void LateUpdate()
    {
        // Because this runs in LateUpdate, the curve uses the hand transform after this frame's
        // Update and animation.
        if(drawReady)
        {
            Drawer.DrawCurve();
        }
    }
    #region 设置Hero,Jianba,Obstacle
    /// <summary>
    /// 设置Hero
    /// </summary>
    private void SetHero()
    {
        // The path is "prefab/hero/GG" plus the equipped hero, so an equipped value of 3 gives
        // "prefab/hero/GG3". Calling this again replaces Hero and LookCamera.Hero, so OnRetry
        // destroys the old hero first.
        GameObject hero = Instantiate(LoadingManager.GetInstance().GetObject("prefab/hero/GG" + UserData.GetInstance().GetEquipHero())) as GameObject;
        Hero = hero.GetComponent<CombineHero>();
        LookCamera.Hero = hero.GetComponent<Animator>();
    }

    /// <summary>
    /// 设置Jianba
    /// </summary>
    private void SetJianba()
    {
        string str = @"prefab/jianba/jianba_guding_1";
        // This guard means repeated Msg_Ready messages leave a single Jianba instead of stacking
        // copies.
        if (Jianba == null)
        {
            GameObject jianba = Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
            Jianba = jianba.transform;
        }
    }

    /// <summary>
    /// Unlike SetJianba, this spawns from the caller's resource path on every call, replaces the
    /// Jianba reference whether or not one exists, and puts the new object into its pull-down
    /// state.
    /// </summary>
    public void SetJianBaAnim(string s)
    {
        GameObject jianba = Instantiate(LoadingManager.GetInstance().GetObject(s)) as GameObject;
        Jianba = jianba.transform;
        Jianba.GetComponent<AnimalJianba>().SetPullDown();

    }

    private void SetArrow()
    {
        // The equipped arrow is appended to the path, so an equipped value of 2 gives
        // "prefab/arrow/arrow_2".
        string arrowpath = @"prefab/arrow/arrow_";
        arrowpath += UserData.GetInstance().GetEquipArrow().ToString();
        GameObject arrow = Instantiate(LoadingManager.GetInstance().GetObject(arrowpath)) as GameObject;
        ArrowShoot = arrow.transform;
        ArrowShoot.GetComponent<Arrow>().Drawer = Drawer;
        arrows.Add(ArrowShoot);
        // The camera now follows the new arrow instead of the previous one.
        LookCamera.Target = ArrowShoot;
    }

    /// <summary>
    /// 设置路障
    /// </summary>
    private void SetObstacle()
    {
        // The path from GetJianBa is used here to spawn the obstacle.
        string str = GameConfig.GetInstance().GetJianBa();
        GameObject obstacle = Instantiate(LoadingManager.GetInstance().GetObject(str)) as GameObject;
        Obstacle = obstacle.transform;
    }
    #endregion

    /// <summary>
    /// 开始更新绘画
    /// </summary>
    private void OnHeroCombined(object data)
    {
        // Drawing begins in the next LateUpdate once drawReady is set.
        Drawer.JianTrans = Hero.GetHandArowTransform();
        LookCamera.HandArrow = Hero.GetHandArowTransform();
        drawReady = true;
    }

    /// <summary>
    /// 发射
    /// </summary>
    private void OnDidShoot(object data)
    {
        // ArrowShoot must already exist, which means Msg_LaikaiBegin must have come first. The
        // arrow keeps the hand's y and z but x is forced to 0, so a hand at (0.4, 1.2, -3)
        // launches from (0, 1.2, -3).
        ArrowShoot.transform.position = new Vector3(0, Hero.GetHandArowTransform().position.y, Hero.GetHandArowTransform().position.z);
        ArrowShoot.transform.eulerAngles = Hero.GetHandArowTransform().eulerAngles;
        ArrowShoot.GetComponent<Arrow>().Shoot();

        Drawer.HideDraw();
    }
    private void OnLakaiBegin(object data)
    {
        SetArrow();
    }

    /// <summary>
    /// 准备游戏。根据能不能射箭来判断是否刷新剑靶
    /// </summary>
    private void OnReady(object data)
    {
        // When CanShoot is false, no Jianba is spawned for this round.
        if (GameConfig.GetInstance().CanShoot())
        {
            SetJianba();
        }
    }
    
    public void BackToDagong(object data)
    {
        Drawer.HideDraw();
    }
    
    /// <summary>
    /// 弹出能量不足。弹商店
    /// </summary>
    private void OnPopCoinNotEnough(object data)
    {
        string path = @"prefab/ui/buyCoinPanel";
        GameObject pannel = Instantiate(LoadingManager.GetInstance().GetObject(path)) as GameObject;
        pannel.transform.SetParent(UIRoot, false);
    }

    private void OnGoToFirstView(object data)
    {
        Drawer.HideDraw();
        Drawer.HideGuijiBalls();
    }

    void DestroyAllArrows()
    {
        // After destroying each arrow the list is cleared, so it never holds references to
        // destroyed objects.
        int count = arrows.Count;
        for(int i = 0; i < count; i ++)
        {
            Destroy(arrows[i].gameObject);
        }
        arrows.Clear();
    }

    void DestroyHero()
    {
        // The Hero reference is not cleared here; SetHero overwrites it straight after in OnRetry.
        Destroy(Hero.gameObject);
    }

    void DestroyJianba()
    {
        Destroy(Jianba.gameObject);
        // Resetting to null is what lets SetJianba spawn a fresh Jianba during retry.
        Jianba = null;
    }

    public void OnRetry(object data)
    {
        // Old objects are destroyed before new ones are created. Clearing drawReady and
        // Drawer.StartDraw stops curve drawing until the next Msg_CombineHero. The obstacle and
        // scene prefab are left as they are.
        DestroyAllArrows();
        DestroyHero();
        DestroyJianba();
        drawReady = false;
        Drawer.StartDraw = false;
        SetHero();
        SetJianba();
        GameConfig.GetInstance().InitCurData();
        MSGCenter.GetInstance().RunListener("Msg_StartGame", null);
    }

    public void OnChangeContrl(object data)
    {
        // Unity's Destroy takes effect at the end of the frame. SetAsFirstSibling puts the new
        // panel at the bottom of UIRoot's children, so it draws behind UI that is already open,
        // such as the settings popup.
        Destroy(panel);
        
        //加面板
        if (PlayerPrefs.GetInt("contrl", 1) == 1)
        {
            panel = Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/gamePanel")) as GameObject;
            panel.transform.SetParent(UIRoot, false);
            panel.transform.SetAsFirstSibling();
        }
        else
        {
            panel = Instantiate(LoadingManager.GetInstance().GetObject("prefab/ui/gamePanelright")) as GameObject;
            panel.transform.SetParent(UIRoot, false);
            panel.transform.SetAsFirstSibling();
        }
        // Touch is re-enabled on the new panel's Power, then Msg_Ready is sent so OnReady can
        // check whether a Jianba is needed.
        panel.GetComponent<ViewGame>().Power.SetCanTouch();
        MSGCenter.GetInstance().RunListener("Msg_Ready", null);
    }

    void OnApplicationPause(bool isPause)
    {
        if(isPause)
        {
            Debug.Log("PAUSE!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            // SDKManager.QuitLevel is only reported when pausing on config id 1 while level 2 is
            // still locked.
            if(GameConfig.GetInstance().config.id == 1)
            {
                if(UserData.GetInstance().IsLevelUnlock(2) == false)
                {
                    SDKManager.QuitLevel("LevelQuit_001");
                }
            }

        }
    }
}
