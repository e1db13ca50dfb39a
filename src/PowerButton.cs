/*
 * Turns a drag gesture into a shot's power and aim. A press places a touch anchor and dragging
 * moves a point relative to it; each frame the drag length past a dead radius sets GameConfig
 * strength and the progress display, and the drag direction is mapped to a 0..1 value passed to
 * callBack. Messages from MSGCenter gate input: Msg_Ready and Msg_ContinueGame set ready,
 * Msg_DidShoot clears it, and Msg_DidDagong sets canTouch. When Msg_Ready arrives but GameConfig
 * allows no shot, OnReady decides the level outcome instead, reporting it to SDKManager and
 * sending win, rate, revive or lose messages. Listeners are registered in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerButton : MonoBehaviour
{
    /// <summary>
    /// Set by Msg_Ready (when a shot is allowed) and by Msg_ContinueGame, cleared by Msg_DidShoot;
    /// press, move and release all do nothing without it.
    /// </summary>
    private bool ready;
    private bool touch;
    private float counter;
    public Image Progress;
    public Text power;
    public RectTransform touchPoint;
    public RectTransform movePoint;
    public PowerButton.CallBack callBack;
    /// <summary>
    /// True from an accepted press until a release counts as finished; a second press during a drag
    /// is ignored.
    /// </summary>
    private bool inMove;
    private bool canTouch = true;

    /// <summary>
    /// Drag lengths in canvas units: the first r units count as zero, and full strength is reached
    /// at r + limite = 280.5 units from the anchor.
    /// </summary>
    private float limite = 200f;
    private float r = 80.5f;
    public ViewGame parent;
    private int contrl = 1; // 1:右手持机，2：左手持机

    /// <summary>
    /// 给角度
    /// </summary>
    /// <param name="f">返回偏转后的方向，（0~0.25，0.25~0.5，0.5~0.75，0.75~1）.</param>
    public delegate void CallBack(float f);
    // Use this for initialization
    private void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_DidDagong", OnDidDagong);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_LaikaiBegin", OnLakaiBegin);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_DidLaikai", OnDidLakai);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_DidShoot", OnDidShoot);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_Ready", OnReady);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_ContinueGame", OnContinue);
    }

    private void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_DidDagong", OnDidDagong);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_LaikaiBegin", OnLakaiBegin);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_DidLaikai", OnDidLakai);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_DidShoot", OnDidShoot);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_Ready", OnReady);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_ContinueGame", OnContinue);
    }

    private void Start()
    {
    }

    public void SetCanTouch()
    {
        canTouch = true;
    }

    private void Update()
    {
        if (touch)
        {
            // Example: movePoint at (0, -180) gives 180 - 80.5 = 99.5, so val is 99.5 / 200 =
            // 0.4975, strength is 0.4975 times StrenthLimite, and the P1 label shows about 49.8 %.
            float dis = Vector2.Distance(Vector2.zero, movePoint.anchoredPosition) - r;
            dis = dis < 0 ? 0 : dis;
            dis = dis > limite ? limite : dis;
            float val = dis / limite;
            GameConfig.GetInstance().strenth = GameConfig.StrenthLimite * val;
            Progress.fillAmount = val;
            power.text = string.Format("{0:P1}", val);
        }
    }

    public void OnPointerDown()
    {
        if (inMove)
        {
            return;
        }
        // The hand setting is read on each press, so a change from the pause menu's control toggle
        // applies from the next drag.
        contrl = PlayerPrefs.GetInt("contrl", 1);
        if (ready && canTouch)
        {
            inMove = true;
            parent.OnPowerDown();
            GameConfig.GetInstance().ShouldDraw = true;
            touch = true;
            touchPoint.gameObject.SetActive(true);
            Vector2 screenpos = Vector2.zero;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Viewport coordinates 0..1 are scaled to a fixed 1920x1080 canvas. For the second
                // hand setting x is mirrored: a touch at viewport x 0.25 lands at 1920 - 480 =
                // 1440.
                screenpos = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);
                if (contrl == 1)
                {
                    touchPoint.anchoredPosition = new Vector2(1920f * screenpos.x, 1080f * screenpos.y);
                }
                else
                {
                    touchPoint.anchoredPosition = new Vector2(1920f - 1920f * screenpos.x, 1080f * screenpos.y);
                }
            }
            else
            {
                screenpos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                if (contrl == 1)
                {
                    touchPoint.anchoredPosition = new Vector2(1920f * screenpos.x, 1080f * screenpos.y);
                }
                else
                {
                    touchPoint.anchoredPosition = new Vector2(1920f - 1920f * screenpos.x, 1080f * screenpos.y);
                }
            }
            // The move point starts on the anchor, so strength stays 0 until the drag goes past r.
            movePoint.anchoredPosition = Vector2.zero;
            MicData data = new MicData("pull", false);
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", data);
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_LaGong", null);
        }
    }

    public void OnPointMove()
    {
        if (!inMove || !ready)
        {
            return;
        }
        Vector2 screenpos = Vector2.zero;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            screenpos = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);
            if (contrl == 1)
            {
                // movePoint holds the drag offset from the anchor in canvas units.
                movePoint.anchoredPosition = new Vector2(1920f * screenpos.x, 1080f * screenpos.y) - touchPoint.anchoredPosition;
            }
            else // 左手持机
            {
                // The anchor was stored mirrored on press, so its x is mirrored back before
                // subtracting; the resulting offset is not mirrored.
                Vector2 tmp = touchPoint.anchoredPosition;
                tmp.x = 1920f - tmp.x;
                tmp = new Vector2(1920f * screenpos.x, 1080f * screenpos.y) - tmp;
                movePoint.anchoredPosition = tmp;
            }
        }
        else
        {
            screenpos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            if (contrl == 1)
            {
                movePoint.anchoredPosition = new Vector2(1920f * screenpos.x, 1080f * screenpos.y) - touchPoint.anchoredPosition;
            }
            else // 左手持机
            {
                Vector2 tmp = touchPoint.anchoredPosition;
                tmp.x = 1920f - tmp.x;
                tmp = new Vector2(1920f * screenpos.x, 1080f * screenpos.y) - tmp;
                movePoint.anchoredPosition = tmp;
            }
        }
        // Making x non-positive makes left and right drags give the same result. Example: offset
        // (100, -100) becomes (-100, -100), Angle is 135, 180 - 135 = 45, y < 0 gives 90 - 45 =
        // 45, and 45 / 180 = 0.25. Offset (-100, 100) gives 45 + 90 = 135, so 0.75. Downward drags
        // give 0..0.5 (straight down 0), upward drags 0.5..1 (straight up 1), and a level drag
        // gives 0.5.
        Vector2 dir = movePoint.anchoredPosition;
        if (dir.x > 0)
        {
            dir.x *= -1;
        }
        float ang = Vector2.Angle(new Vector2(1, 0), dir);
        ang = 180 - ang;
        ang = ang > 90 ? 90 : ang;
        if (movePoint.anchoredPosition.y < 0)
        {
            ang = 90 - ang; // 反向是[-90, 0]
            ang = ang < 0 ? 0 : ang;
        }
        else
        {
            ang = ang > 90 ? 90 : ang;
            ang += 90; //[90, 180]
        }
        ang = ang / 180;
        if (callBack != null)
        {
            callBack(ang);
        }
    }

    public void OnPointerUp()
    {
        if (!ready || !inMove)
        {
            return;
        }
        // On mobile a release only counts when there is a touch and touch 0 is in its Ended phase;
        // otherwise inMove stays set and the method returns below, keeping the drag going.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    inMove = false;
                }
            }
        }
        else
        {
            inMove = false;
        }
        if (inMove)
        {
            return;
        }
        parent.OnPowerUp();
        GameConfig.GetInstance().ShouldDraw = false;
        // A release with zero strength, such as a drag that never left the dead radius, sends
        // Msg_BackToDagong instead of Msg_FirstView.
        if (GameConfig.GetInstance().strenth > 0)
        {
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_FirstView", null);
        }
        else
        {
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_BackToDagong", null);
        }
        // The progress fill is cleared, but the power label keeps its last text.
        touch = false;
        Progress.fillAmount = 0;
        touchPoint.gameObject.SetActive(false);
    }

    public void OnDidDagong(object data)
    {
        canTouch = true;
    }

    public void OnLakaiBegin(object data)
    {
    }

    public void OnDidLakai(object data)
    {
    }

    public void OnDidShoot(object data)
    {
        ready = false;
    }

    public void OnContinue(object data)
    {
        ready = true;
    }

    public void OnReady(object data)
    {
        if (GameConfig.GetInstance().CanShoot())
        {
            ready = true;
            CalWind();
        }
        else
        {
            // Win when TotalBull reaches the config's TaskOneScore; equal counts as a win.
            if (GameConfig.GetInstance().TotalBull >= GameConfig.GetInstance().config.TaskOneScore)
            {
                GameConfig.GetInstance().CalResult();
                SDKManager.overNum++;
                SDKManager.FinishLevel(GameConfig.GetInstance().config.id);
                // 新写胜利条件
                if (UserData.GetInstance().IsLevelUnlock(5))
                {
                    // Once level 5 is unlocked winNUm counts each win; before that it is set from
                    // the latest level, e.g. latest level 4 gives 3.
                    SDKManager.winNUm++;
                }
                else
                {
                    SDKManager.winNUm = UserData.GetInstance().GetLatestLevel() - 1;
                }
                // The rate prompt replaces the win animation only if the player has never rated,
                // level 5 is unlocked, and winNUm is a multiple of 5 above 1, such as 5, 10 or 15.
                if (PlayerPrefs.GetInt("HaveRate", 0) == 0 && UserData.GetInstance().IsLevelUnlock(5) && SDKManager.winNUm % 5 == 0 && SDKManager.winNUm > 1)
                {
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ShowRate", null);
                }
                else
                {
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_WinAnim", null);
                    // Msg_ShowWin follows Msg_WinAnim after a 2 s delay through DelayShowWin.
                    StartCoroutine(DelayShowWin());
                }
            }
            else
            {
                SDKManager.FailLevel(GameConfig.GetInstance().config.id);
                SDKManager.overNum++;
                // Revive is offered only while reviveNum is positive and SDKManager reports a
                // video available; otherwise the lose screen is shown.
                if (GameConfig.GetInstance().reviveNum > 0 && SDKManager.IsVedioAble())
                {
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ShowRevive", null);
                }
                else
                {
                    BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ShowLose", null);
                }

            }
        }
    }

    System.Collections.IEnumerator DelayShowWin()
    {
        yield return new WaitForSeconds(2);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ShowWin", null);
    }

    private void CalWind()
    {
        // A WindMin of zero or less becomes 0.1, and a WindMax of zero or less sets Wind to 0. The
        // float Range includes both ends, so min 0.5 and max 2 give any value in [0.5, 2].
        float min = (float)GameConfig.GetInstance().config.WindMin;
        min = min <= 0 ? 0.1f : min;
        float max = (float)GameConfig.GetInstance().config.WindMax;
        if (max <= 0)
        {
            GameConfig.GetInstance().Wind = 0;
        }
        else
        {
            GameConfig.GetInstance().Wind = Random.Range(min, max);
        }
        // The int overload of Range excludes 11, so roll is 0..10. That makes -1 come up 5 times
        // in 11 and +1 come up 6 times in 11.
        int roll = Random.Range(0, 11);
        if (roll < 5)
        {
            GameConfig.GetInstance().WindDir = -1;
        }
        else
        {
            GameConfig.GetInstance().WindDir = 1;
        }
        // Listeners are told only after both Wind and WindDir are set.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ChangeWind", null);
    }
}
