/*
 * Loads the game's fixed tables (levels, bows, arrows, heroes, sign-in rewards and missions) from
 * a SQLite database into dictionaries keyed by id or day, as a lazily created singleton. On first
 * creation it copies the bundled database file from StreamingAssets to the persistent data folder
 * when the stored version differs from the client version, and only then creates the
 * SqliteDatabase. The tables stay empty until GetData runs. GameConfig and UserData index them
 * directly, so GetData must run before either is first used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class GameData
{
	private static GameData _instance;
	public SqliteDatabase Sql;
	/// <summary>
	/// Client version of the bundled database. Changing it makes overrideDBFile copy the file again
	/// on the next launch.
	/// </summary>
	private static int version = 1;

	public Dictionary<int, LevelConfig> levelsData = new Dictionary<int, LevelConfig>();
	public Dictionary<int, BowConfig> bowData = new Dictionary<int, BowConfig>();
	public Dictionary<int, ArrowConfig> arrowData = new Dictionary<int, ArrowConfig>();
	public Dictionary<int, ComConfig> comData = new Dictionary<int, ComConfig>();
	public Dictionary<int, QuiverConfig> quiverData = new Dictionary<int, QuiverConfig>();
	public Dictionary<int, SignConfig> SignData = new Dictionary<int, SignConfig>();
	public Dictionary<int, HeroConfig> HeroData = new Dictionary<int, HeroConfig>();
	public Dictionary<int, MissionConfig> MissionData = new Dictionary<int, MissionConfig>();
	/// <summary>
	/// test wipes all PlayerPrefs during the database check; quickUnlock makes GameConfig refuse
	/// shots and record a full result.
	/// </summary>
	public static bool test = false;
	public static bool quickUnlock = false;

	public static GameData GetInstance()
	{
		if (_instance == null) {
			_instance = new GameData();
			// The file copy runs before the SqliteDatabase is constructed.
			_instance.overrideDBFile(UpdateConfig.DBFile + ".sqlite");
			_instance.Sql = new SqliteDatabase();
		}
		return _instance;
	}


	public static int GetLocalVersion()
	{
		// Returns 0 when no version has been stored, so a first launch differs from the client
		// version 1.
		return PlayerPrefs.GetInt("version", 0);
	}

	public static void SetLocalVersion(int version)
	{
		PlayerPrefs.SetInt("version", version);
	}

	public static int GetClientVersion()
	{
		return version;
	}

	public void DealSignData()
	{
		string sqlQuery = string.Format("select * from signconfig");
		DataTable dt = Sql.ExecuteQuery (sqlQuery);
		for (int i = 0, n = dt.Rows.Count; i < n; i++) {
			var row = dt.Rows[i];
			var config = new SignConfig();
			// Cells are unboxed with exact casts, so a column whose stored type differs throws
			// InvalidCastException. Rows with the same day overwrite each other, and the last one
			// is kept.
			config.day = (int)row["day"];
			config.sign = false;
			config.coin = (int)row["coin"];
			SignData[config.day] = config;
		}
	}

	public void DealHeroData()
	{
		string sqlQuery = string.Format("select * from heroconfig");
		DataTable dt = Sql.ExecuteQuery (sqlQuery);
		for (int i = 0, n = dt.Rows.Count; i < n; i++) {
			var row = dt.Rows[i];
			var config = new HeroConfig();
			config.id = (int)row["id"];
			config.name = (string)row["name"];
			config.price = (int)row["price"];
			HeroData[config.id] = config;
		}
	}

	public void DealLevelData()
	{
		string sqlQuery = string.Format("select * from levelconfig");
		DataTable dt = Sql.ExecuteQuery (sqlQuery);
		for (int i = 0, n = dt.Rows.Count; i < n; i++) {
			var row = dt.Rows[i];
			var config = new LevelConfig();
			config.id = (int)row["id"];
			config.WindMin = (double)row["windmin"];
			config.WindMax = (double)row["windmax"]; 
			config.ArrowNum = (int)row["arrownum"]; 
			config.TaskOneScore = (int)row["taskonescore"]; 
			config.TaskTwoScore = (int)row["tasktwoscore"];
			config.TaskThreeScore = (int)row["taskthreescore"]; 
			config.MoveSpeed = (int)row["movespeed"]; 
			config.JianbaMode = (int)row["jianbatype"]; 
			// The value is unboxed as double before narrowing to float, because unboxing it
			// straight to float would throw.
			config.JianBaDistance = (float)(double)row["jianbadistance"];
			config.Tip = (string)row["tip"]; 
			config.HSpeed = (double)row["hspeed"];
			// This has the same effect as the indexer assignment used by the other tables: a
			// repeated id keeps the last row.
			if (levelsData.ContainsKey(config.id))
			{
				levelsData[config.id] = config;
			}
			else
			{
				levelsData.Add(config.id, config);
			}
		}
	}

	public void DealBowData()
	{
		string sqlQuery = string.Format("select * from bowconfig");
		DataTable dt = Sql.ExecuteQuery (sqlQuery);
		for (int i = 0, n = dt.Rows.Count; i < n; i++) {
			var row = dt.Rows[i];
			var config = new BowConfig();
			config.id = (int)row["id"];
			config.Name = (string)row["name"];
			config.Power = (double)row["power"]; 
			config.Price = (int)row["price"]; 
			config.Desc = (string)row["desc"];
			bowData[config.id] = config;
		}
	}

	public void DealArrowData()
	{
		string sqlQuery = string.Format("select * from arrowconfig");
		DataTable dt = Sql.ExecuteQuery (sqlQuery);
		for (int i = 0, n = dt.Rows.Count; i < n; i++) {
			var row = dt.Rows[i];
			var config = new ArrowConfig();
			config.id = (int)row["id"];
			config.Name = (string)row["name"];
			config.Defend = (double)row["defend"]; 
			config.Price = (int)row["price"]; 
			config.Desc = (string)row["desc"];
			arrowData[config.id] = config;
		}
	}


	public void DealMissionData()
	{
		string sqlQuery = string.Format("select * from missionconfig");
		DataTable dt = Sql.ExecuteQuery (sqlQuery);
		for (int i = 0, n = dt.Rows.Count; i < n; i++) {
			var row = dt.Rows[i];
			var config = new MissionConfig();
			config.id = (int)row["id"];
			config.name = (string)row["name"];
			config.desc = (string)row["desc"];
			config.reward = (int)row["reward"];
			config.time = (int)row["time"];
			MissionData[config.id] = config;
		}
	}

	/// <summary>
	/// Fills every table. Existing entries are overwritten by id, so calling it again refreshes the
	/// tables rather than duplicating entries.
	/// </summary>
	public void GetData()
	{
		DealSignData();
		DealLevelData();
		DealBowData();
		DealArrowData();
		DealHeroData();
		DealMissionData();
	}

	private void overrideDBFile(string fileName)
	{	
		if (test) {
			// Deleting all keys also drops the stored version, so the copy below runs.
			PlayerPrefs.DeleteAll();
		}
		if (GetClientVersion() != GetLocalVersion())
		{
			// first is cleared only when the versions differ; equal versions return here without
			// touching the file.
			PlayerPrefs.SetInt("first",0);
		}
		else
		{
			return;
		}
		string sourcePath = Path.Combine(Application.streamingAssetsPath, fileName);
		string destinationPath = Path.Combine(Application.persistentDataPath, fileName);
		// URL-style paths cannot be read with File, so they are loaded with WWW, spinning on
		// isDone until the download ends. On error, nothing is written.
		if (sourcePath.Contains("://"))
		{
			var loader = new WWW(sourcePath);
			while (!loader.isDone){}
			if (string.IsNullOrEmpty(loader.error))
			{
				File.WriteAllBytes(destinationPath, loader.bytes);
			}
		}
		else if (File.Exists(sourcePath))
		{
			// Overwrites any earlier copy.
			File.Copy(sourcePath, destinationPath, true);
		}
		else
		{
			Debug.Log ("ERROR: the file DB named " + fileName
			           + " doesn't exist in the StreamingAssets Folder, please copy it there.");
		}
		// The version is stored even when no file was written, so the copy is tried once per
		// version change.
		SetLocalVersion(GetClientVersion());

	}

	public LevelConfig GetLevelInfo(int levelId)
	{
		// Throws KeyNotFoundException for an id absent from the level table.
		return levelsData[levelId];
	}
}
