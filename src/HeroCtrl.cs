/*
 * Drives the archer's bow state from message-center events and animation callbacks. Awake
 * registers six handlers, and OnDestroy removes them with the same delegates. A shot runs in this
 * order: Dagong, then LaKai on Msg_LaGong, then OnHeroLakai broadcasts Msg_DidLaikai, which
 * OnDidLakai receives to set lakai. While lakai holds, Update writes the aim angle and sign to
 * GameConfig. Shoot and OnHeroShoot then fire the arrow and clear lakai through Msg_DidShoot.
 */
using UnityEngine;
using DG.Tweening;


public class HeroCtrl : MonoBehaviour
{
    private Animator Anim;
    public CombineHero combine;

    /// <summary>
    /// Set by OnDidLakai and cleared by OnDidShoot; while true, Update recomputes the aim and Shoot
    /// plays the shoot animation.
    /// </summary>
    private bool lakai=false;
    /// <summary>
    /// Set by Dagong or BackToDagong and consumed by LaKai, so each draw needs a fresh ready state.
    /// </summary>
    private bool dagong=false;

    void Awake()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_LaGong", LaKai);  //拉弓
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_Shoot", Shoot);//射击
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_DidLaikai", OnDidLakai); //拉开开始射箭
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_DidShoot", OnDidShoot);//射箭
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_BackToDagong", BackToDagong);//松开了射 瞄准时重新设置为待机
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_WinAnim", OnWinAnim);
    }
    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_LaGong", LaKai);  //拉弓
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_Shoot", Shoot);//射击
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_DidLaikai", OnDidLakai); //拉开开始射箭
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_DidShoot", OnDidShoot);//射箭
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_BackToDagong", BackToDagong);//松开了射 瞄准时重新设置为待机
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_WinAnim", OnWinAnim);
    }

    void Start()
    {
        Anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (lakai) //如果拉开了弓，确定 箭方向    GameConfig.angle,  GameConfig.flag
        {  
            Vector3 forward = new Vector3(0, 0, 1); //箭筒和弓构成的初始直线
            // Rotates the forward line by the hand arrow's X euler angle: 30 gives (0, -0.5,
            // 0.866), and 330 gives (0, 0.5, 0.866).
            Vector3 aim = Quaternion.AngleAxis(combine.GetHandArowTransform().eulerAngles.x, new Vector3(1f, 0, 0)) * forward; //箭筒的旋转直线

            // Vector3.Angle returns 0 to 180, so both examples give 30; the direction is kept
            // separately in flag.
            GameConfig.GetInstance().angle = Vector3.Angle(forward, aim); //直线 和 旋转直线的夹角

            // A level aim with y exactly 0 counts as downward, so flag is -1.
            if (aim.y > 0) //判断向上还是向下射箭
            {
                GameConfig.GetInstance().flag = 1f;
            }
            else
            {
                GameConfig.GetInstance().flag = -1f;
            }
        }
    }
    void LateUpdate()
    {
       
    }
    public void Idle()
    {
    }
    public void Shoot(object data)
    {
        if (lakai) //如果是拉开了弓
        {
            Anim.SetBool("lakai", false);
            Anim.SetBool("shoot", true);
        }
        else
        {
            // Without a drawn bow, the release just returns the animator to idle.
            Anim.SetBool("lakai", false);
            Anim.SetBool("shoot",false);
        }
    }
    public void BackToDagong(object data)//松开了射 瞄准时重新设置为待机
    {
        dagong = true;
        Anim.SetBool("lakai", false);
        Anim.SetBool("shoot", false);

    }

    public void LaKai(object data)
    {
        // Ignores draw requests until the hero is ready, so a repeated Msg_LaGong does not restart
        // the draw.
        if (dagong)
        {
            dagong = false;

            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_LaikaiBegin", null);
            Anim.SetBool("lakai", true);
            Anim.SetBool("shoot", false);
        }
        
    }
    public void Dagong()
    {
        combine.EnbaleArrow(true);
        dagong = true;
    }

    public void OnDidLakai(object data)
    {
        lakai = true;
    }
    public void OnDidShoot(object data)
    {
        lakai = false;
    }

    public void OnWinAnim(object data)
    {
        Anim.SetBool("lakai", false);
        Anim.SetBool("shoot", false);
        Anim.SetBool("win", true);
    }

    public void OnDidDagong() //英雄拉弓动画播放完毕 打开射箭按钮
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_DidDagong", null);
    }
    public void ShootOverDown()
    {
    }

    public void OnHeroLakai() //英雄拉弓动画播放完毕
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_DidLaikai", null);
    }
    public void OnHeroShoot()
    {
        // Clears lakai through OnDidShoot, so angle and flag keep their last values from here on.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_DidShoot", null);
        MicData micData = new MicData("fly",false);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", micData);
        // Hides the hand arrow until Dagong shows it again.
        combine.EnbaleArrow(false);
        GameConfig.GetInstance().Shoot();
    }
}
