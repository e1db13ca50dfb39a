/*
 * Static table of sound asset names grouped by use: skill and item cues, the battle scene, UI
 * panels and UI events. The fields are mutable statics rather than constants, so any code can
 * reassign a name while the game runs. Several entries share one value, so editing one string does
 * not change its twin. A caller picks a field by meaning and passes its string on as a clip name.
 */
using UnityEngine;

public class AudioDefine
{
    //技能准备
	public static string skill_Warn = "warn";
	public static string skill_Prepare = "skill_attack04";
	public static string skill_Shield = "sheld03";
	public static string skill_ShieldLei = "sheld02";
	public static string skill_Super = "skill_giant";
	public static string skill_ShieldBroke = "sheldDes";
	public static string get_Tool = "getTool";
	public static string skill_Rush = "rush";
	/// <summary>
	/// Same clip name as skill_Rush.
	/// </summary>
	public static string skill_Blink = "rush";
	public static string item_Boom = "battle_boom03";
	public static string get_Coin = "battle_gold";

    //train战斗场景
    public static string bamboo_Out = "block_attack02";
    /// <summary>
    /// Same clip name as bamboo_Out.
    /// </summary>
    public static string bamboo_Shoot = "block_attack02";
    

    //UI 界面
    public static string kill_Fruit = "battle_fruit";
    public static string kill_Sushi = "battle_sushi";
    public static string panel_Win = "ui_reward01";
    public static string bgm_Win = "battleWin";
    public static string bgm_Lose = "battleLose";
    public static string panel_Revive = "lose";
    public static string panel_PopOut = "ui_out001";
    /// <summary>
    /// Same clip name as panel_PopOut.
    /// </summary>
    public static string panel_PopIn = "ui_out001";
    
    // UI事件
    public static string btn_Normal = "ui_click003";

    public static string ui_GetHeart = "ui_getheart";
    public static string ui_GetGold = "ui_getgold";
    public static string ui_bgShop = "bgShop";
    public static string ui_levelUp = "ui_levelUp";

    /// <summary>
    /// Same clip name as panel_Win.
    /// </summary>
    public static string ui_Star = "ui_reward01";
    public static string ui_Card = "ui_card";
    public static string ui_Dajiang = "ui_dajiang";

    public static string ui_fight001 = "ui_fight001";
    public static string ui_fight002 = "ui_fight002";
}
