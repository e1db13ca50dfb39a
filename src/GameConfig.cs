/*
 * Holds the state of one round of archery as a lazily created singleton. The level record `data`
 * and the LevelConfig `config` are assigned from outside, and InitCurData resets the round's
 * counters from them. Each shot goes through CanShoot, then Shoot, then OneShootResult, which adds
 * the score and raises the medal. CalResult closes the round by paying coins and writing the best
 * score and medal through UserData. Changes are announced through MSGCenter messages, and the
 * instance reads GameData's arrow table when it is created, so those tables must be loaded first.
 */
using UnityEngine;

public class GameConfig
{
	static GameConfig _instance;
	public float Wind{ get; set; }
	public int WindDir { get; set; }
	public static float PreLen = 35;
	
	public LevelData data;
	public LevelData CurData;

	public LevelConfig config;

	public string JianBa { get; set; }
	public int ArrowNum;
	public int CurBull;
	public int TotalBull;
	public int Coin;
	public int MissNum;
	public int MoreThan9;
	public int MoreThan10;
	public int BullEye;

	public int JianbaSpeed = 30;
	public float strenth;
	public float angle;
	public float Userangle;
	public static float StrenthLimite = 10;
	public float flag = 1;
	public int reviveNum = 1;

	public bool ShouldDraw = true;
	public bool removeWind;

	/// <summary>
	/// The arrow table is indexed when the instance is created, so id 1 must already be loaded or
	/// the Dictionary indexer throws. InitCurData later replaces this with the equipped arrow.
	/// </summary>
	public ArrowConfig DefWind = GameData.GetInstance().arrowData[1];
    public Transform Center { get; set; }
	
	public static GameConfig GetInstance()
	{
		if (_instance == null) {
			_instance = new GameConfig();
			_instance.JianBa = "prefab/jianba/jianba_guding_1";
		}
		return _instance;
	}
	public static int guide = 1;
	public static int LevelId = 1;
	/// <summary>
	/// Chooses the target prefab path from config.JianbaMode. Modes 1, 2 and 4 have fixed paths,
	/// and any other mode maps to a numbered path; mode 3, for example, gives
	/// prefab/jianba/jianba_sp_3. config must be set first.
	/// </summary>
	public string GetJianBa()
	{

		if (config.JianbaMode == 1)
		{
			JianBa = "prefab/jianba/jianba_guding_1";
		}
		else if (config.JianbaMode == 2)
		{
			JianBa = "prefab/jianba/jianba_yidong_1";
		}
		else if (config.JianbaMode == 4)
		{
			JianBa = "prefab/jianba/jianba_anim_1";
		}
		else
		{
			JianBa = "prefab/jianba/jianba_sp_" + config.JianbaMode.ToString();
		}

		return JianBa;
	}
	public string GetShowArrow()
	{
		return "prefab/arrow/jian" + DefWind.id;
	}

	public string GetBow()
	{
		return "prefab/bow/bow_" + UserData.GetInstance().GetEquipBow();
	}

	public void InitCurData()
	{
		// LevelData is a struct, so CurData is a copy. The resets below leave `data` holding the
		// saved record that CalResult compares against.
		CurData = data;
		CurData.Metal = 0;
		CurData.Score = 0;
		ArrowNum = config.ArrowNum;
		Coin = 0;
		CurBull = 0;
		TotalBull = 0;
		MissNum = 0;
		MoreThan9 = 0;
		MoreThan10 = 0;
		BullEye = 0;
		JianbaSpeed = config.MoveSpeed;
		strenth = 0;
		reviveNum = 1;
		DefWind = GameData.GetInstance().arrowData[UserData.GetInstance().GetEquipArrow()];
	}

	public bool CanShoot()
	{
		// With quickUnlock set, the score is forced to 30000 and no shot is allowed.
		if (GameData.quickUnlock) {
			CurData.Score = 30000;
			return false;
		}
		if (ArrowNum > 0){
			return true;
		}
		return false;
	}
	public bool CanBuyArrow()
	{
		if (ArrowNum <= 0 && UserData.GetInstance().GetCoin() >= 1000)
		{
			return true;
		}
		return false;
	}
	public void Shoot()
	{
		ShouldDraw = false;
		// The count drops and Msg_ArrowNum is raised before Msg_DecreaseArrowNum, so listeners of
		// the second message already see the new count.
		AddArrow(-1);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_DecreaseArrowNum", 1);
	}

	public void AddArrow(int num)
	{
		ArrowNum += num;
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_ArrowNum", null);
	}
	public void  TaskOneJudge()
	{
		if (CurData.Metal == 0)
		{
			if (TotalBull >= config.TaskOneScore){
				CurData.Metal = 1;
			}
		}
	}
	public void  TaskTwoJudge()
	{
		if (CurData.Metal == 1)
		{
			if (TotalBull >= config.TaskTwoScore){
				CurData.Metal = 2;
			}
		}
	}
	public void  TaskThreeJudge()
	{
		if (CurData.Metal == 2)
		{
			if (TotalBull >= config.TaskThreeScore){
				CurData.Metal = 3;
			}
		}
	}
	public void  OneShootResult(int bull)
	{
        removeWind = false;
        CurBull = bull;
		// Shots above 11 count as 11, so a 12 adds 11 to TotalBull. The counters below are
		// cumulative: an 11 bumps MoreThan9, MoreThan10 and BullEye together.
		if (bull < 11){
            TotalBull += bull;
		} else {
            TotalBull += 11;
		}
		CurData.Score = TotalBull;

		if (bull == 0) {
            MissNum += 1;
		}
		if (bull >= 9) {
            MoreThan9 += 1;
		}
		if (bull >= 10) {
            MoreThan10 += 1;
		}
		if (bull >= 11) {
            BullEye += 1;
		}

        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_HitResult", bull);
        string str = bull.ToString();
        MicData data = new MicData(str, false);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("PLAY_EFFECT", data);
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener("Msg_BullNum", null);
		// The judges run in medal order, and each checks the medal the previous one may just have
		// set, so a single shot can raise Metal from 0 to 3.
		TaskOneJudge();
		TaskTwoJudge();
		TaskThreeJudge();
	}
	public void CalResult()
	{
		// Decimal arithmetic keeps the factor exact. With TaskOneScore 50, medal 3 gives 50 × 2.0
		// = 100 coins, medal 1 gives 60, and medal 0 gives 50 × 0.8 = 40.
		Coin = (int)System.Math.Ceiling(config.TaskOneScore * (1.2m + (CurData.Metal - 1) * 0.4m));
		UserData.GetInstance().AddCoin(Coin);
		int maxscore = data.Score;
		if (CurData.Score > maxscore)
		{
			maxscore = CurData.Score;
		}
		int maxmetal = data.Metal;
		if (CurData.Metal > maxmetal)
		{
			maxmetal = CurData.Metal;
		}
		if (GameData.quickUnlock) {
			UserData.GetInstance().ChangeLevelInfo(config.id, 300, 3);
		} else {
			UserData.GetInstance().ChangeLevelInfo(config.id, maxscore, maxmetal);
		}
		// The next id is unlocked on every call, even past the last configured level;
		// UserData.GetLatestLevel ignores ids missing from the level table.
		if (UserData.GetInstance().IsLevelUnlock(config.id+1) == false)
		{
			UserData.GetInstance().UnlockLevel(config.id+1);
		}
	}
}
