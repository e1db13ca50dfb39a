using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-level record; Metal holds the medal count, 0 to 3.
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
		// lastTime always starts empty; this constructor takes no value for it.
		lastTime = string.Empty;
	}
}
public class DataDefine
{
	public int Coin{get;set;}
	public int EquipBow{get;set;}
	public int EquipArrow{get;set;}
	public int EquipEffect{get;set;}
	public int EquipHero{get;set;}
	/// <summary>
	/// Owned items and records, each keyed by id.
	/// </summary>
	public Dictionary<int,BowConfig> OwnGong = new Dictionary<int, BowConfig>();
	public Dictionary<int,ArrowConfig> OwnArrow = new Dictionary<int, ArrowConfig>();
	public Dictionary<int,ComConfig> OwnCom = new Dictionary<int, ComConfig>();
	public Dictionary<int,SignConfig> SignData = new Dictionary<int, SignConfig>();
	public Dictionary<int,HeroConfig> HeroData = new Dictionary<int, HeroConfig>();
	public Dictionary<int,LevelData> Levels = new Dictionary<int, LevelData>();
}
