/*
 * Defines the saved player record and the singleton that loads it from PlayerPrefs, changes it and
 * writes it back. Coin changes and mission events are announced through MSGCenter. Owned bows,
 * arrows, heroes and signed days are stored as comma-separated ids, and levels as id:score:metal
 * entries; on load these are rebuilt against GameData's tables. Daily sign-in runs in rounds of
 * seven days, and one timed mission at a time is tracked by its type and start ticks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A value type, so callers get copies. Save writes only id, Score and Metal, so lastTime comes
/// back empty after a restart.
/// </summary>
public struct LevelData{
	public int id;
	public int Score;
	public int Metal;
	public string lastTime;

	public LevelData(int i, int sc,int m)
	{
		id = i;
		Score = sc;
		Metal = m;
		lastTime = string.Empty;
	}
}
/// <summary>
/// In-memory form of the save. Each dictionary is keyed by config id, except SignData, which is
/// keyed by day number.
/// </summary>
public class DataDefine
{
	public int Coin{get;set;}
	public int EquipBow{get;set;}
	public int EquipArrow{get;set;}
	public int EquipEffect{get;set;}
	public int EquipHero{get;set;}
	public Dictionary<int,BowConfig> OwnGong = new Dictionary<int, BowConfig>();
	public Dictionary<int,ArrowConfig> OwnArrow = new Dictionary<int, ArrowConfig>();
	public Dictionary<int,ComConfig> OwnCom = new Dictionary<int, ComConfig>();
	public Dictionary<int,SignConfig> SignData = new Dictionary<int, SignConfig>();
	public Dictionary<int,HeroConfig> HeroData = new Dictionary<int, HeroConfig>();
	public Dictionary<int,LevelData> Levels = new Dictionary<int, LevelData>();
}

/// <summary>
/// The player's progress, kept in a DataDefine record that is saved to PlayerPrefs at every change
/// and read back at start. The sign-in date and the running mission are kept in PlayerPrefs alone.
/// </summary>
public class UserData
{
	private static UserData _instance;
	private DataDefine data = new DataDefine();

	/// <summary>
	/// Load indexes GameData's tables, so GameData.GetData must have filled them before the first
	/// call.
	/// </summary>
	public static UserData GetInstance()
	{
		if (_instance == null) {
			_instance = new UserData();
			_instance.Load();
		}
		return _instance;
	}

	private void Load()
	{
		GameData game = GameData.GetInstance();
		// The coin key marks an existing save. Coin is set before the unlock calls because each of
		// them saves and so writes the coin key.
		if (!PlayerPrefs.HasKey("coin")) {
			// First run: the first bow, arrow and hero, and level 1.
			data.Coin = 0;
			UnlockBow(1);
			EquipBow(1);
			UnlockArrow(1);
			EquipArrow(1);
			UnlockHero(1);
			EquipHero(1);
			UnlockLevel(1);
			return;
		}
		data.Coin = PlayerPrefs.GetInt("coin");
		data.EquipBow = PlayerPrefs.GetInt("equipbow");
		data.EquipArrow = PlayerPrefs.GetInt("equiparrow");
		data.EquipHero = PlayerPrefs.GetInt("equiphero");
		// An id missing from the GameData table makes the indexer throw KeyNotFoundException.
		foreach (int id in ReadIds("ownbow")) {
			data.OwnGong[id] = game.bowData[id];
		}
		foreach (int id in ReadIds("ownarrow")) {
			data.OwnArrow[id] = game.arrowData[id];
		}
		foreach (int id in ReadIds("ownhero")) {
			data.HeroData[id] = game.HeroData[id];
		}
		foreach (int day in ReadIds("signdays")) {
			data.SignData[day] = SignedDay(day);
		}
		// Entries look like "1:250:2;2:0:0". An empty stored string splits into one empty piece,
		// which is skipped.
		foreach (string level in PlayerPrefs.GetString("levels").Split(';')) {
			if (level.Length > 0) {
				string[] parts = level.Split(':');
				int id = int.Parse(parts[0]);
				data.Levels[id] = new LevelData(id, int.Parse(parts[1]), int.Parse(parts[2]));
			}
		}
	}

	/// <summary>
	/// A missing key reads as an empty string and gives an empty list; "1,3" gives [1, 3].
	/// </summary>
	private static List<int> ReadIds(string key)
	{
		List<int> ids = new List<int>();
		foreach (string id in PlayerPrefs.GetString(key).Split(',')) {
			if (id.Length > 0) {
				ids.Add(int.Parse(id));
			}
		}
		return ids;
	}

	/// <summary>
	/// Rewrites every key on each call, so any single change persists the whole record.
	/// </summary>
	private void Save()
	{
		PlayerPrefs.SetInt("coin", data.Coin);
		PlayerPrefs.SetInt("equipbow", data.EquipBow);
		PlayerPrefs.SetInt("equiparrow", data.EquipArrow);
		PlayerPrefs.SetInt("equiphero", data.EquipHero);
		PlayerPrefs.SetString("ownbow", string.Join(",", data.OwnGong.Keys));
		PlayerPrefs.SetString("ownarrow", string.Join(",", data.OwnArrow.Keys));
		PlayerPrefs.SetString("ownhero", string.Join(",", data.HeroData.Keys));
		PlayerPrefs.SetString("signdays", string.Join(",", data.SignData.Keys));
		List<string> levels = new List<string>();
		foreach (LevelData level in data.Levels.Values) {
			levels.Add(level.id + ":" + level.Score + ":" + level.Metal);
		}
		PlayerPrefs.SetString("levels", string.Join(";", levels));
	}

	#region coin
	public int GetCoin()
	{
		return data.Coin;
	}

	public void AddCoin(int n)
	{
		data.Coin += n;
		Save();
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CoinUpdate, data.Coin);
	}
	#endregion

	#region bow, arrow, hero
	public bool HaveOwnBow(int id)
	{
		return data.OwnGong.ContainsKey(id);
	}

	public bool HaveEquipBow(int id)
	{
		return data.EquipBow == id;
	}

	/// <summary>
	/// Throws if the id is not in bowData. Unlocking an owned bow just replaces its entry.
	/// </summary>
	public void UnlockBow(int id)
	{
		data.OwnGong[id] = GameData.GetInstance().bowData[id];
		Save();
	}

	public void EquipBow(int id)
	{
		data.EquipBow = id;
		Save();
	}

	public int GetEquipBow()
	{
		return data.EquipBow;
	}

	public bool HaveOwnArrow(int id)
	{
		return data.OwnArrow.ContainsKey(id);
	}

	public bool HaveEquipArrow(int id)
	{
		return data.EquipArrow == id;
	}

	public void UnlockArrow(int id)
	{
		data.OwnArrow[id] = GameData.GetInstance().arrowData[id];
		Save();
	}

	public void EquipArrow(int id)
	{
		data.EquipArrow = id;
		Save();
	}

	public int GetEquipArrow()
	{
		return data.EquipArrow;
	}

	public bool HaveOwnHero(int id)
	{
		return data.HeroData.ContainsKey(id);
	}

	public bool HaveEquipHero(int id)
	{
		return data.EquipHero == id;
	}

	public void UnlockHero(int id)
	{
		data.HeroData[id] = GameData.GetInstance().HeroData[id];
		Save();
	}

	public void EquipHero(int id)
	{
		data.EquipHero = id;
		Save();
	}

	public int GetEquipHero()
	{
		return data.EquipHero;
	}
	#endregion

	#region level
	public bool IsLevelUnlock(int id)
	{
		return data.Levels.ContainsKey(id);
	}

	/// <summary>
	/// An existing record is kept, so unlocking again never resets its score or medal.
	/// </summary>
	public void UnlockLevel(int id)
	{
		if (!IsLevelUnlock(id)) {
			data.Levels[id] = new LevelData(id, 0, 0);
			Save();
		}
	}

	/// <summary>
	/// The record of an unlocked level; a locked one gives a blank record.
	/// </summary>
	public LevelData GetLevelInfo(int id)
	{
		LevelData level;
		if (data.Levels.TryGetValue(id, out level)) {
			return level;
		}
		return new LevelData(id, 0, 0);
	}

	/// <summary>
	/// Only a better score and a better medal replace the saved ones.
	/// </summary>
	public void ChangeLevelInfo(int id, int score, int metal)
	{
		// A locked level reads as a blank record, so this also unlocks it. With 250/2 saved, a
		// call with 200/3 stores 250/3.
		LevelData level = GetLevelInfo(id);
		data.Levels[id] = new LevelData(id, score > level.Score ? score : level.Score,
			metal > level.Metal ? metal : level.Metal);
		Save();
	}

	/// <summary>
	/// Returns the highest unlocked id that also exists in the level table, or 1. With levels 1 to
	/// 4 unlocked and only 1 to 3 configured, it returns 3.
	/// </summary>
	public int GetLatestLevel()
	{
		int latest = 1;
		foreach (int id in data.Levels.Keys) {
			if (id > latest && GameData.GetInstance().levelsData.ContainsKey(id)) {
				latest = id;
			}
		}
		return latest;
	}
	#endregion

	#region sign
	private static string Today()
	{
		// The invariant culture makes the stored and compared date strings identical whatever the
		// device locale.
		return System.DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
	}

	private SignConfig SignedDay(int day)
	{
		SignConfig sign = new SignConfig();
		sign.day = day;
		sign.sign = true;
		// Throws if GameData has no sign-in row for that day.
		sign.coin = GameData.GetInstance().SignData[day].coin;
		return sign;
	}

	public bool IsSignToday()
	{
		return PlayerPrefs.GetString("signdate") == Today();
	}

	/// <summary>
	/// The day signed today, else the day after the last one signed; after day 7 comes day 1.
	/// </summary>
	public int GetSignDayIndex()
	{
		// Three days signed and none today gives 4; seven signed gives 7 % 7 + 1 = 1.
		int last = data.SignData.Count;
		if (IsSignToday()) {
			return last;
		}
		return last % 7 + 1;
	}

	public bool IsSign(int day)
	{
		if (!IsSignToday() && data.SignData.Count == 7) {
			// A new round of seven days starts with nothing signed.
			return false;
		}
		return data.SignData.ContainsKey(day);
	}

	public void Sign()
	{
		if (IsSignToday()) {
			return;
		}
		int day = GetSignDayIndex();
		if (day == 1) {
			// Day 1 starts a new round, so the previous round's days are dropped.
			data.SignData.Clear();
		}
		data.SignData[day] = SignedDay(day);
		// The new day and the date are stored before AddCoin, whose Save then persists the signed
		// days.
		PlayerPrefs.SetString("signdate", Today());
		AddCoin(GameData.GetInstance().SignData[day].coin);
	}
	#endregion

	#region mission
	public int RandMission()
	{
		List<int> ids = new List<int>(GameData.GetInstance().MissionData.Keys);
		// Random.Range with int bounds excludes the maximum, so every id can be picked. An empty
		// mission table leaves no element to return.
		return ids[Random.Range(0, ids.Count)];
	}

	public void GetMission(int id)
	{
		PlayerPrefs.SetInt("missiontype", id);
		// Ticks are kept as a string because PlayerPrefs stores no long values.
		PlayerPrefs.SetString("missiontime", System.DateTime.Now.Ticks.ToString());
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_GetMission, id);
	}

	public int GetLastMissionType()
	{
		return PlayerPrefs.GetInt("missiontype", 0);
	}

	public System.DateTime GetLastMissionTime()
	{
		string ticks = PlayerPrefs.GetString("missiontime");
		// A missing start time reads as now, so no time has elapsed.
		return ticks.Length > 0 ? new System.DateTime(long.Parse(ticks)) : System.DateTime.Now;
	}

	public bool IsLastMissionComplete()
	{
		int type = GetLastMissionType();
		// Type 0 means no mission. A mission with time 600 started ten minutes ago gives 600 >=
		// 600 and is complete.
		return type != 0
			&& GetTimeOffset(System.DateTime.Now, GetLastMissionTime()) >= GameData.GetInstance().MissionData[type].time;
	}

	public void CompleteMission(int id)
	{
		// Clearing the type first makes IsLastMissionComplete false before the reward is paid.
		PlayerPrefs.SetInt("missiontype", 0);
		AddCoin(GameData.GetInstance().MissionData[id].reward);
		BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CompleteMission, id);
	}

	/// <summary>
	/// Whole seconds from then to now.
	/// </summary>
	public static int GetTimeOffset(System.DateTime now, System.DateTime then)
	{
		// The int cast truncates, so 59.9 seconds gives 59.
		return (int)(now - then).TotalSeconds;
	}
	#endregion
}
