using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one entry in the level select list. Init stores its LevelData and sets the lock state,
/// the level number and the medal images. Every frame it shrinks as it moves away from a shared
/// horizontal centre. Each block listens for Msg_SelectLevel: the block whose id matches selects
/// itself and the others deselect. Select also writes the level's config and save data into
/// GameConfig when the level is unlocked or GameData.test is on, then broadcasts Msg_ChangeLevel.
/// </summary>
public class LevelBlock : MonoBehaviour
{
    private LevelData levelData;

    public GameObject SelectLock;
    public GameObject SelectUnlock;
    public Text SelectLevelTxt;
    public GameObject SelectMedalImg;
    public GameObject SelectGoldImg;
    public GameObject SelectSilverImg;
    public GameObject SelectTongImg;

    /// <summary>
    /// MidPos is the centre X and Offset the distance at which the shrink reaches its limit. They
    /// are static, so every block shares them, and they are set outside this class.
    /// </summary>
    public static float MidPos;
    public static float Offset;
    public bool Selected { get; set; }

    /// <summary>
    /// Selected starts false, so only a Msg_SelectLevel broadcast or a direct Select call turns it
    /// on.
    /// </summary>
    public LevelBlock()
    {
        this.Selected = false;
    }

    // Use this for initialization
    void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_SelectLevel", OnMsgSelected);
    }

    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_SelectLevel", OnMsgSelected);
    }

    void Start()
    {
    }

    void Update()
    {
        var posx = this.transform.position.x ;
 

        // For example, a block Offset/2 from MidPos gives f = 0.5 and scale 0.9. At Offset or
        // beyond, the clamp holds the scale at 0.8.
        float f =Mathf.Abs(posx - MidPos) / Offset;
        
        f = Mathf.Clamp(f, 0, 1);

        var scale = 1 - 0.2f * f;

        this.transform.localScale = Vector3.one * scale;

    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    public void Init(LevelData data)
    {
        this.levelData = data;
        this.InitUI();
    }

    /// <summary>
    /// 初始化显示内容
    /// </summary>
    void InitUI()
    {
        // Id 0 leaves every image as it already is.
        if (this.levelData.id == 0)   //无关卡
        {

        }
        else
        {
            if (UserData.GetInstance().IsLevelUnlock(this.levelData.id) )    //已解锁
            {
                this.SelectUnlock.SetActive(true);
                this.SelectLock.SetActive(false);

                this.SelectLevelTxt.text = this.levelData.id.ToString();

                // Metal 0 hides the medal, 1 shows SelectTongImg, 2 shows SelectSilverImg, and any
                // other value shows SelectGoldImg.
                int medal = this.levelData.Metal;
                if (medal == 0)
                {
                    this.SelectMedalImg.SetActive(false);
                } 
               else if(medal == 1)
                {
                    this.SelectMedalImg.SetActive(true);
                    this.SelectTongImg.SetActive(true);
                    this.SelectSilverImg.SetActive(false);
                    this.SelectGoldImg.SetActive(false);
                }
                else if (medal == 2)
                {
                    this.SelectMedalImg.SetActive(true);
                    this.SelectTongImg.SetActive(false);
                    this.SelectSilverImg.SetActive(true);
                    this.SelectGoldImg.SetActive(false);
                }
                else
                {
                    this.SelectMedalImg.SetActive(true);
                    this.SelectTongImg.SetActive(false);
                    this.SelectSilverImg.SetActive(false);
                    this.SelectGoldImg.SetActive(true);
                }
            }
            else                                                          //未解锁
            {
                // A locked level shows only the lock object; its text and medal are left
                // untouched.
                this.SelectUnlock.SetActive(false);
                this.SelectLock.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 选择这个块
    /// </summary>
    public void Select()
    {
        this.Selected = true;
        this.InitUI();
        // GameData.test lets a locked level become the configured level.
        if (UserData.GetInstance().IsLevelUnlock(this.levelData.id) || GameData.test)//游戏是否要指定关卡
        {
            GameConfig.LevelId = this.levelData.id;  //关卡数据
            GameConfig.GetInstance().config = GameData.GetInstance().GetLevelInfo(this.levelData.id);
            GameConfig.GetInstance().data = UserData.GetInstance().GetLevelInfo(this.levelData.id);
        }
        // The broadcast is sent even for a locked level, so ViewMap can disable the start button.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ChangeLevel", levelData.id);

    }

    /// <summary>
    /// 取消选择
    /// </summary>
    public void UnSelect()
    {
        this.Selected = false;
        this.InitUI();
    }

    public void OnClickLevel()
    {
    }

    /// <summary>
    /// data must be a boxed int, or the cast throws. A selected block with another id deselects, an
    /// unselected block with this id selects, and every other case changes nothing.
    /// </summary>
    public void OnMsgSelected(object data)
    {
        int id = (int)data;
        if (this.Selected == true && this.levelData.id != id)
        {
            this.UnSelect();
        }
        else if (this.Selected == false && this.levelData.id == id)
        {
            this.Select();
        }
    }
}
