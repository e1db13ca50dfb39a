/*
 * Routes string-keyed messages to registered callbacks with a one-frame delay. Register and Remove
 * keep a dictionary from message id to a MsgGroup of Msg wrappers. RunListener only queues the
 * id's group with its payload; MyUpdate, driven from Update, later runs every queued group in
 * order and empties the queue. Msg skips callbacks whose target is a destroyed Unity object, and
 * MsgDefine supplies the id strings, whose values match their names.
 */
using System.Collections.Generic; 
using UnityEngine;
public class MSGCenter : BaseAllSceneSingleton<MSGCenter>
{
	/// <summary>
	/// Maps each message id to its listeners; Remove drops an id once its group is empty.
	/// </summary>
	private Dictionary<string,MsgGroup> dic = new Dictionary<string,MsgGroup>();
	/// <summary>
	/// Groups queued by RunListener, kept index-aligned with _paramList, so both lists are locked
	/// and cleared together.
	/// </summary>
	private List<MsgGroup> waitForRun = new List<MsgGroup>();
	/// <summary>
	/// Payload for the waitForRun entry at the same index; null entries are allowed and passed
	/// straight to the callbacks.
	/// </summary>
	private List<object> _paramList = new List<object>();
	public MSGCenter()
	{
	}
	// Update is called once per frame
	public void Update ()
	{
        // Dispatch happens here rather than in RunListener, so listeners run on the update loop
        // after the sender has returned.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().MyUpdate(Time.unscaledDeltaTime);
	}
	/// <summary>
	/// 注册
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="callback">Callback.</param>
	public void Register(string id,Msg.MsgDelegate callback)
	{
		lock(this.dic)
		{
			// Lookup and insert share the dic lock, so two Register calls for a new id cannot both
			// create a group.
			MsgGroup msgGroup = this.ContainsId(id);
			if(msgGroup == null)
			{
				msgGroup = new MsgGroup();
				Msg msg = new Msg(callback);
				msgGroup.AddMsg(msg);
				this.dic.Add(id,msgGroup);
			}else{
				// Delegate equality compares target and method, so registering the same instance
				// method twice for one id keeps a single entry.
				if(msgGroup.ContainsMsg(callback) == false)
				{
					Msg msg = new Msg(callback);
					msgGroup.AddMsg(msg);
				}
			}
		}
		
	}


	/// <summary>
	/// 移除某个id下某消息
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="callback">Callback.</param>
	public void Remove(string id,Msg.MsgDelegate callback)
	{
		lock(this.dic)
		{
			MsgGroup msgGroup = this.ContainsId(id);
			if(msgGroup != null)
			{
				if(msgGroup.ContainsMsg(callback))
				{
					// Register refuses duplicates, so normally one entry matches; an unknown id
					// changes nothing.
					msgGroup.RemoveMsg(callback);
				}
				
				if(msgGroup.GroupLength() == 0)//如果移除后这一组为空，则将这一组移除
				{
					this.dic.Remove(id);
				}
			}
		}
	}

	
	
	/// <summary>
	/// 运行监听
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="data">Data.</param>
	public void RunListener(string id, object data = null)
	{
		lock(this.waitForRun)
		{
			lock(this._paramList)
			{
				// The group object itself is queued, so callbacks added to it before the next
				// MyUpdate also receive this payload; an id with no group is dropped, not kept for
				// later listeners.
				MsgGroup msgGroup = this.ContainsId(id);
				if (msgGroup != null)
				{
					this.waitForRun.Add(msgGroup);
					this._paramList.Add(data);
				}
			}
		}
		
	}
	
	
	public void MyUpdate(float t)
	{
		lock(this.waitForRun)
		{
			lock(this._paramList)
			{
				// Count is re-read on every pass and the locks are re-entrant. A callback that
				// calls RunListener on this thread therefore has its message run in this same
				// pass: queue [A], and A's callback queuing B, runs A then B before Clear.
				for (int i = 0; i < this.waitForRun.Count; i++)
				{
					if (this.waitForRun[i] != null)
					{
						this.waitForRun[i].Excute(this._paramList[i]);
					}
				}
				this.waitForRun.Clear();
				this._paramList.Clear();	
			}
		}
	}
	
	
	
	/// <summary>
	/// 如果含有某个ID，返回指定ID下所有消息
	/// </summary>
	/// <returns>The identifier.</returns>
	/// <param name="id">Identifier.</param>
	private MsgGroup ContainsId(string id){
		// Returns null for an unknown id, which callers treat as no listeners.
		if(this.dic.ContainsKey(id))
		{
			return this.dic[id];
		}
		return null;
	}
	

}

/// <summary>
/// Wraps one callback; inheriting MsgDefine also makes the id constants reachable through Msg.
/// </summary>
public class Msg : MsgDefine
{
	public MsgDelegate _myDelegate;
	public Msg(MsgDelegate callback)
	{
		this._myDelegate = callback;
	}

	public void Excute(object data)
	{
		// Target is null for static methods, which run whenever the delegate is set. Unity objects
		// override Equals so that a destroyed one equals null, and its callback is skipped.
		if(this._myDelegate != null && (this._myDelegate.Target == null || this._myDelegate.Target.Equals(null) == false))//是null或者空
		{
			this._myDelegate(data);
		}
	}
	public bool ContainsDelegate(MsgDelegate cb)
	{
		// == on delegates compares target and method, not reference identity, so a new delegate
		// built from the same method matches.
		if (this._myDelegate == cb)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Listeners receive the RunListener payload untyped and possibly null.
	/// </summary>
	public delegate void MsgDelegate(object data);
}


/// <summary>
/// Message ids used as dic keys; each value is the same text as its constant name.
/// </summary>
public class MsgDefine{

	public const string Msg_DetecGuide = "Msg_DetecGuide";
	public const string Msg_ShowBoxEff = "Msg_ShowBoxEff";
	public const string Msg_HitPos = "Msg_HitPos";//计算落点
	public const string Msg_HitResult = "Msg_HitResult";//落点计算结果
	public const string Msg_Ready = "Msg_Ready"; 
	public const string Msg_ArrowBack = "Msg_ArrowBack";
	public const string Msg_HitOrNot = "Msg_HitOrNot";
	public const string Msg_HeroPos = "Msg_HeroPos";//获取士兵位置
	public const string Msg_Retry = "Msg_Retry";

    public const string Msg_ChangeWind = "Msg_ChangeWind";
    public const string Msg_JianbaPerfect = "Msg_JianbaPerfect";
    public const string Msg_JianbaDown = "Msg_JianbaDown";//通知剑把人物可以启动
	public const string Msg_EnableJianbaMove = "Msg_EnableJianbaMove";//使能剑把移动


	public const string Msg_ChangeHero = "Msg_ChangeHero";
	public const string Msg_CompleteMission = "Msg_CompleteMission";
	public const string Msg_GetMission = "Msg_GetMission";
	public const string Msg_ChangeArrow = "Msg_ChangeArrow";

	public const string Msg_LoadDone = "Msg_LoadDone";//发送可以开始游戏的消息


	public const string Msg_GoTo = "Msg_GoTo";
	public const string Msg_MapClick = "Msg_MapClick";

    public const string Msg_ShowStageSelect = "Msg_ShowStageSelect";
    public const string Msg_ClickStageButton = "Msg_ClickStageButton";
    public const string Msg_StartGame = "Msg_StartGame";

	public const string Msg_CoinUpdate = "Msg_CoinUpdate";

    public const string Msg_ChangeMap = "Msg_ChangeMap";


    public const string Msg_EnableBlank = "Msg_EnableBlank";

    public const string Msg_EnableBuff = "Msg_EnableBuff";

    public const string Msg_StartAnim = "Msg_StartAnim";

    public const string Msg_TaskComplte = "Msg_TaskComplte";

    public const string Msg_ArrowNum = "Msg_ArrowNum";
    public const string Msg_IncreaseArrowNum = "Msg_IncreaseArrowNum";
    public const string Msg_DecreaseArrowNum = "Msg_DecreaseArrowNum";

    public const string Msg_HitNum = "Msg_HitNum";
    public const string Msg_BullNum = "Msg_BullNum";

    public const string Msg_Tips = "Msg_Tips";

    public const string Msg_EnableCircle = "Msg_EnableCircle";

    public const string Msg_ShopChangeTab = "Msg_ShopChangeTab";//切换商店页面

    public const string Msg_GameUIRefresh = "Msg_GameUIRefresh";//更新GameUI
	public const string Msg_GiftBoxRefresh = "Msg_GiftBoxRefresh";//更新盒子
	public const string Msg_ShowWin = "Msg_ShowWin";
	public const string Msg_WinAnim = "Msg_WinAnim";
	public const string Msg_ShowLose = "Msg_ShowLose";
	public const string Msg_ShowRate = "Msg_ShowRate";

	public const string Msg_ShowRevive = "Msg_ShowRevive";//显示复活界面
	public const string Msg_VideoSuccess = "Msg_VideoSuccess";//看视频成功
	public const string Msg_ContinueGame = "Msg_ContinueGame";//继续游戏

	public const string Msg_RemoveGuide = "Msg_RemoveGuide";

    public const string PLAY_EFFECT = "PLAY_EFFECT";
    public const string PLAY_BGM = "PLAY_BGM";

	public const string Msg_KeyBack = "Msg_KeyBack";//监听手机键盘返回
	public const string Msg_CombineHero = "Msg_CombineHero";//合并英雄
	public const string Msg_SelectLevel = "Msg_SelectLevel";//选择关卡


	public const string Msg_LaikaiBegin = "Msg_LaikaiBegin";
	public const string Msg_DidLaikai = "Msg_DidLaikai";

	public const string Msg_DidShoot = "Msg_DidShoot";


	public const string Msg_DagongBegin = "Msg_DagongBegin";
	public const string Msg_DidDagong = "Msg_DidDagong";

	public const string Msg_LaGong = "Msg_LaGong";
	public const string Msg_Shoot = "Msg_Shoot";
	public const string Msg_BackToDagong = "Msg_BackToDagong";
	public const string Msg_CameReturn = "Msg_CameReturn";
	public const string Msg_SendHitPos = "Msg_SendHitPos";

	public const string Msg_PopCoinNotEnough = "Msg_PopCoinNotEnough";
	public const string Msg_FirstView = "Msg_FirstView";
	public const string Msg_FirstViewDone = "Msg_FirstViewDone";
	public const string Msg_ChangeContrl = "Msg_ChangeContrl";//更换操作方式
	public const string Msg_PaySuccess = "Msg_PaySuccess";//支付成功
	public const string Msg_ChangeLevel = "Msg_ChangeLevel";//更换关卡
}
