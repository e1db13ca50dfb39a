/*
 * Routes game calls for payments, ads, app rating, quitting and level or event tracking to native
 * code, choosing per call between the Android and iPhone players. On every other platform the
 * calls do nothing, and the Is…Able checks return false. On Android each call fetches the current
 * activity and invokes a static Java method by name. On iOS it uses imported __Internal functions,
 * CppBridge, or MetaUnity.invokeMeta with an integer code and a JSON string. The static RemoveAD
 * flag, when 1, suppresses most ad calls. Native results arrive on the singleton's instance
 * methods, which rebroadcast them through MSGCenter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DG.Tweening;

// 各渠道SDKManager、Android直接调SDKManager、IOS调Objective-C接口编译的SDKManager交互类
public class SDKManager : MonoBehaviour
{
    #region lifecycle
    /// <summary>
    /// Single instance, created only by GetInstance and kept across scene loads.
    /// </summary>
    private static SDKManager _instance;
    /// <summary>
    /// Every method compares Application.platform with these two values; only these platforms get
    /// native calls.
    /// </summary>
    private static RuntimePlatform plat = RuntimePlatform.Android;
    private static RuntimePlatform platIOS = RuntimePlatform.IPhonePlayer;
    public SDKManager() { }

    //------------ IOS SDK -----------------------------
    [DllImport("__Internal", EntryPoint = "IsProductAvailable")]
    private static extern bool IsProductAvailable();

    [DllImport("__Internal", EntryPoint = "RequstProductInfo")]
    private static extern void RequstProductInfo(string s);
    
    /// <summary>
    /// __Internal binds to functions linked into the iOS player binary, which is why Buy calls
    /// BuyProduct only inside the iPhone branch.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "BuyProduct")]
    private static extern void BuyProduct(string s);


    public static int pauseNum = 0;
    public static int overNum = 0;
    public static int winNUm = 0;
    /// <summary>
    /// When 1, the banner, gift check, full post, full-screen and native ads are suppressed; video,
    /// the hide calls, payments and tracking ignore it.
    /// </summary>
    public static int RemoveAD = 0;

    public static string videoPos = "coin";
    #endregion

    // Use this for initialization
    public static SDKManager GetInstance()
    {
        // The object survives scene loads, and Init runs only once, on first creation.
        if (_instance == null)
        {
            GameObject sdkManger = new GameObject();
            _instance = sdkManger.AddComponent<SDKManager>();
            // The object keeps this name; renaming it affects anything that locates the object by
            // name to reach PayResult or PlayVedioCallBack.
            sdkManger.name = "sdkmanager";

            DontDestroyOnLoad(sdkManger);
            _instance.Init();
        }
        return _instance;
    }

    public void Init()
    {
    }

    /// <summary>
    /// 收费
    /// </summary>
    /// <param name="money">金额</param>
    public static void Buy(float money)
    {
        string productid = String.Empty;
        // Any amount below 100 maps to the fixed 099 product. Otherwise the amount is truncated to
        // int and used as the suffix, so 499 gives an id ending in .499 and 299.9 gives one ending
        // in .299.
        if (money < 100)
        {
            productid = "archery.master.leagues.shooting.free.099";
        }
        else
        {
            productid = "archery.master.leagues.shooting.free." + (int)money;
        }
        // The product id is used only on iOS; Android is given the raw money value instead.
        if (Application.platform == platIOS)
        {
            BuyProduct(productid);
        }
        else if (Application.platform == plat)
        {
            // This is the usual Unity bridge: UnityPlayer.currentActivity is the running Android
            // activity, and both Java handles are disposed by the using blocks after the one
            // static call. Every Android branch below repeats this pattern.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("pay", money);
                }
            }
        }
    }

    /// <summary>
    /// Maps a purchase result string to an item number by substring tests, where the first match
    /// wins. An id ending in .499 gives 2, and one ending in .1999 gives 4, because the .999 test
    /// needs the dot directly before 999. If nothing matches, item stays 0 and is still broadcast
    /// as Msg_PaySuccess.
    /// </summary>
    public void PayResult(string s)
    {
        int item = 0;
        if (s.Contains("099"))
        {
            item = 6;
        }
        else if (s.Contains("299"))
        {
            item = 1;
        }
        else if (s.Contains("499"))
        {
            item = 2;
        }
        else if (s.Contains(".999"))
        {
            item = 3;
        }
        else if (s.Contains("1999"))
        {
            item = 4;
        }
        MSGCenter.GetInstance().RunListener("Msg_PaySuccess", item);
    }
    #region Comment

    /// <summary>
    /// Android calls the activity's commentApp; iOS goes through CppBridge.GoToRate; other
    /// platforms do nothing.
    /// </summary>
    public static void Comment()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("commentApp");
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            CppBridge.GoToRate ();
        }
    }
    #endregion

    #region 抓取广告
    public static void ShowBanner()
    {
        // A new banner is blocked while ads are removed, but HideBanner has no such check, so a
        // banner already on screen can still be hidden.
        if (RemoveAD == 1)
            return;
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("showBanner");
                }
            }
        }
        else if (Application.platform == platIOS)
        {
			// On iOS each ad request is an invokeMeta code plus a JSON argument; here code 2 shows
			// the banner and HideBanner uses 3.
			MetaUnity.invokeMeta(2,"{\"page\":\"main\",\"entry\":\"\"}");
        }
    }

    public static void HideBanner()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("hideBanner");
                }
            }
        }
        else if (Application.platform == platIOS)
        {
			MetaUnity.invokeMeta(3,"");
        }
    }

    /// <summary>
    /// Android counts only an int of exactly 1 as available. iOS sends code 32 and then returns the
    /// hasGiftAd flag that IOSAdManager holds at that moment.
    /// </summary>
    public static bool IsGiftAvilable()
    {
        if (RemoveAD == 1)
            return false;
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    int isAvaible = jo.CallStatic<int>("isGiftAdAvailable");
                    if (isAvaible == 1)
                    {
                        return true;
                    }
                }
            }
        }
        else if (Application.platform == platIOS)
        {
			MetaUnity.invokeMeta(32,"{\"page\":\"main\"}");
            return IOSAdManager.GetInstance().hasGiftAd;

        }
        return false;
    }

    /// <summary>
    /// Has no RemoveAD check, unlike IsGiftAvilable.
    /// </summary>
    public static void ShowGiftAd()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("showGiftAd");
                }
            }
        }
        else if (Application.platform == platIOS)
        {
			MetaUnity.invokeMeta(33,"{\"page\":\"main\"}");
        }
    }
    
    /// <summary>
    /// Android only; on iOS nothing happens.
    /// </summary>
    public static void ShowFullPost()
    {
        if (RemoveAD == 1)
            return;
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("showFullPost");
                }
            }
        }
    }
    /// <summary>
    /// Android opens the activity's quit alert; iOS quits at once through Application.Quit, with no
    /// confirmation from this code.
    /// </summary>
    public static void Exit()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("openQuitAlert");
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            Application.Quit();
        }
    }

    #endregion

    #region 全屏广告

    /// <summary>
    /// Android receives position as an int. The iOS JSON carries it as a quoted string, so 3
    /// becomes position "3", with gapEnable set to the string false.
    /// </summary>
    public static void ShowFullScreenAd(int position)
    {
        if (RemoveAD == 1)
            return;
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("showFullScreenADDirectly", position);
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            string str = "{\"page\":\"main\",\"position\":\"" + position + "\",\"gapEnable\":\"false\"}";
            MetaUnity.invokeMeta(5, str);
        }
    }

    #endregion


    #region 全屏视频
    
	/// <summary>
	/// Has no RemoveAD check, so videos stay available after ads are removed. Android needs an int
	/// of exactly 1; iOS returns IOSAdManager's hasVideo right after sending code 6.
	/// </summary>
	public static bool IsVedioAble()
	{
		if (Application.platform == plat)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					int isAvaible = jo.CallStatic<int>("canPlayVideo");
					if (isAvaible == 1)
					{
						return true;
					}
				}
			}
		}
		else if (Application.platform == platIOS)
		{
			MetaUnity.invokeMeta(6,"{\"page\":\"main\",\"entry\":\"\"}");
            return IOSAdManager.GetInstance().hasVideo;
		}
		return false;
	}

	/// <summary>
	/// No result comes back from this call; it only starts playback on the native side.
	/// </summary>
	public static void PlayVedio()
	{
		if (Application.platform == plat)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.CallStatic("playVideo");
				}
			}
		}
		else if (Application.platform == platIOS)
		{
			MetaUnity.invokeMeta(7,"{\"page\":\"main\",\"entry\":\"\"}");
		}
	}

    #endregion


    #region 原生广告
    /// <summary>
    /// Follows the IsVedioAble pattern but also returns false when RemoveAD is 1; iOS sends code 9
    /// and returns IOSAdManager's hasNative.
    /// </summary>
    public static bool IsNativeAble()
    {
        if (RemoveAD == 1)
            return false;
        if (Application.platform == plat)
        {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					int isAvaible = jo.CallStatic<int>("canPlayNativeAd");
					if (isAvaible == 1)
					{
						return true;
					}
				}
			}
		}
		else if (Application.platform == platIOS)
		{
			MetaUnity.invokeMeta(9, "{\"page\":\"main\",\"entry\":\"\"}");
            return IOSAdManager.GetInstance().hasNative;
		}
		return false;
    }

    /// <summary>
    /// 播放原生广告，位置要和图片相同，分辨率是根据屏幕分辨率来的，最常见的是
    /// 1920*1080 以及 1280*720
    /// </summary>
    public static void PlayNative(int w, int h, int x, int y)
    {
        // Android receives w, h, x, y in that order. iOS writes x, y, width and height as quoted
        // strings into the JSON for code 10, so width 1065 is sent as "1065".
        if (RemoveAD == 1)
            return;
        if (Application.platform == plat)
        {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.CallStatic("playNativeAd", w, h, x, y);
				}
			}
		}
		else if (Application.platform == platIOS)
		{
			string s = "{\"page\":\"main\",\"entry\":\"\",\"x\":\"" + x + "\", \"y\":\"" + y 
				+ "\",\"width\":\"" + w +"\", \"height\":\"" + h +"\"}";
			MetaUnity.invokeMeta(10, s);
		}
	}

    /// <summary>
    /// Has no RemoveAD check, so a native ad can always be hidden; iOS sends code 11 with a
    /// single-space argument.
    /// </summary>
    public static void HideNative()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("nativeAdHide");
                }
            }
        }
        else if (Application.platform == platIOS)
        {
			MetaUnity.invokeMeta(11, " ");
        }
    }
    #endregion

    #region 同时拉界面广告
    /// <summary>
    /// Fixed switch: because this always returns false, ShowLoadingAD always hides the banner
    /// before it shows a native ad.
    /// </summary>
    public static bool GetNativeWithBanner()
    {
        return false;
    }
	public static bool GetNativeWithNgs()
	{
		return true;
	}
    /// <summary>
    /// Android only: an int of 1 from the activity gives true; any other value, and every other
    /// platform, gives false.
    /// </summary>
    public static bool GetDevAdSwitch()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    int isAvaible = jo.CallStatic<int>("getDevAdSwitch");
                    if (isAvaible == 1)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

  
    /// <summary>
    /// Android only; it has no effect on iOS.
    /// </summary>
    public static void DecAdClick()
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("decAdClick");
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Ignores its string argument and always broadcasts Msg_VideoSuccess with null data.
    /// </summary>
    public void PlayVedioCallBack(string s)
    {
		MSGCenter.GetInstance().RunListener("Msg_VideoSuccess", null);
    }

    #region 一些封装的逻辑

    /// <summary>
    /// Does nothing unless a native ad is available. Sizes and offsets are fractions of the screen,
    /// truncated to int; on a 1920 by 1080 screen this gives w 1065 and h 722 at x 426, y 262.
    /// </summary>
    public static void ShowLoadingAD()
    {
        bool nativeAble = IsNativeAble();
        if (nativeAble)
        {
            if (GetNativeWithBanner())
                ShowBanner();
            else
                HideBanner();
            PlayNative((int)(0.555f * Screen.width), (int)(0.669f * Screen.height), (int)(0.222f * Screen.width), (int)(0.243f * Screen.height));
        }
    }

    /// <summary>
    /// Skips the IsNativeAble check; only PlayNative's RemoveAD check applies. On a 1280 by 720
    /// screen: w 1105, h 216, x 87, y 219.
    /// </summary>
    public static void ShowPopNative()
    {
        PlayNative((int)(0.864f * Screen.width), (int)(0.300f * Screen.height), (int)(0.068f * Screen.width), (int)(0.30520f * Screen.height));
    }

    /// <summary>
    /// Uses the same size as the loading ad but smaller offsets; on a 1920 by 1080 screen, x is 100
    /// and y is 178.
    /// </summary>
    public static void ShowWinNative()
    {
        PlayNative((int)(0.555f * Screen.width), (int)(0.669f * Screen.height), (int)(0.0526f * Screen.width), (int)(0.1653f * Screen.height));
    }

    #endregion

    #region analysis
    /// <summary>
    /// Each level event goes to a matching activity method on Android and to CppBridge on iOS; the
    /// int overloads below call these with a formatted name.
    /// </summary>
    public static void StartLevel(string level)
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("UmengStartLevel", level);
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            CppBridge.StartLevel(level);
        }
    }

    public static void FinishLevel(string level)
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("UmengFinishLevel", level);
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            CppBridge.FinishLevel(level);
        }
    }

    public static void FailLevel(string level)
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("UmengFailLevel", level);
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            CppBridge.FailLevel(level);
        }
    }

    public static void QuitLevel(string level)
    {
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("UmengQuitLevel", level);
                }
            }
        }
        else if (Application.platform == platIOS)
        {
        }
    }

    /// <summary>
    /// On Android, copies the pairs into a new java.util.HashMap with put; it returns null for null
    /// input and on every other platform. The caller owns the returned Java object and disposes it,
    /// as the map-taking RecordEvent does with using.
    /// </summary>
    public static AndroidJavaObject dicToMap(Dictionary<string, string> dictionary)
    {
        if (dictionary == null)
        {
            return null;
        }
        if (Application.platform == plat)
        {
            AndroidJavaObject jo = new AndroidJavaObject("java.util.HashMap");
            foreach (KeyValuePair<string, string> kvp in dictionary)
            {
                jo.Call<string>("put", kvp.Key, kvp.Value);
            }
            return jo;
        }
        return null;
    }

    /// <summary>
    /// 记录自定义事件名称，每次发生递加count数,区分是谁发的事件
    /// </summary>
    /// <param name="key"></param>
    /// <param name="count"></param>
    public static void RecordEvent(string key, int count)
    {
        // count is passed through unchanged, and no extra fields are sent.
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("RecordEvent", key, count);
                }
            }
        }
        else if (Application.platform == platIOS)
        {
            CppBridge.RecordEvent(key,count);
        }
    }

    /// <summary>
    /// 记录自定义事件名称，和当前捕获的信息，count是说事件发生了多少次,区分是谁发的事件
    /// </summary>
    /// <param name="key">记录的key</param>
    /// <param name="dic">捕获的信息</param>
    /// <param name="count">事件的次数</param>
    public static void RecordEvent(string key, Dictionary<string, string> dic, int count)
    {
        // On iOS this overload does nothing, so the wrappers below record only their CppBridge
        // level calls there. A null dic yields a null map, which using accepts.
        if (Application.platform == plat)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject map = dicToMap(dic))
                    {
                        jo.CallStatic("RecordEvent", key, map, count);
                    }
                }
            }
        }
        else if (Application.platform == platIOS)
        {

        }
    }

    #region 对RecordEvent的封装
    //记录进入场景的次数
    public static void EnterScene(string name)
    {
        Dictionary<string, string> value = new Dictionary<string, string>();
        value["name"] = name;
        SDKManager.RecordEvent("EnterScene", value, 1);
    }
    //记录离开场景的次数
    public static void ExitScene(string name)
    {
        Dictionary<string, string> value = new Dictionary<string, string>();
        value["name"] = name;
        SDKManager.RecordEvent("ExitScene", value, 1);
    }
    //记录开始关卡的次数
    public static void StartLevel(int level)
    {
        // Level 3, for example, becomes "Level 3". It goes to the string StartLevel and also
        // becomes the level field of a StartLevel event with count 1.
        string strLevel = "Level " + level;
        SDKManager.StartLevel(strLevel);
        Dictionary<string, string> value = new Dictionary<string, string>();
        value["level"] = strLevel;
        SDKManager.RecordEvent("StartLevel", value, 1);
    }
    //记录完成此关卡的次数
    public static void FinishLevel(int level)
    {
        // Follows the same pattern as StartLevel(int), but for a completed level.
        string strLevel = "Level " + level;
        SDKManager.FinishLevel(strLevel);
        Dictionary<string, string> value = new Dictionary<string, string>();
        value["level"] = strLevel;
        SDKManager.RecordEvent("FinishLevel", value, 1);
    }
    //记录失败此关卡的次数
    public static void FailLevel(int level)
    {
        // Follows the same pattern as StartLevel(int), but for a failed level.
        string strLevel = "Level " + level;
        SDKManager.FailLevel(strLevel);
        Dictionary<string, string> value = new Dictionary<string, string>();
        value["level"] = strLevel;
        SDKManager.RecordEvent("FailLevel", value, 1);
    }
    //记录剩余星星
    public static void RecordStar(int star)
    {
        // The star count is sent as its decimal string under the key star, for example 2 as "2".
        string strStar = star.ToString();
        Dictionary<string, string> value = new Dictionary<string, string>();
        value["star"] = strStar;
        SDKManager.RecordEvent("Star", value, 1);
    }
    #endregion

    #endregion
    
 
}
