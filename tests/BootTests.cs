/*
 * Checks the boot from the init scene: it reaches start within five seconds, writes the config
 * database to the save folder, loads each data table with its row count, equips the first bow,
 * unlocks level 1 and plays the menu music.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void Boot_LoadsTablesAndProgressAndReachesTheStartScene()
    {
        SceneManager.LoadScene("init");
        // One frame later the game is still in init, so the switch to start takes further frames.
        GameHost.Run(1 / 60f);
        Assert.Equal("init", SceneManager.GetActiveScene().name);
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "start", 5);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Archery_config.sqlite")));
        GameData data = GameData.GetInstance();
        Assert.Equal(6, data.levelsData.Count);
        Assert.Equal(4, data.bowData.Count);
        Assert.Equal(6, data.arrowData.Count);
        Assert.Equal(2, data.HeroData.Count);
        Assert.Equal(7, data.SignData.Count);
        Assert.Equal(4, data.MissionData.Count);
        Assert.Equal("start", LoadingManager.curView);
        Assert.True(UserData.GetInstance().HaveEquipBow(1));
        Assert.True(UserData.GetInstance().IsLevelUnlock(1));
        Assert.Equal("BGmenu", BGMPlayer.GetAudioSource().clip.name);
    }
}
