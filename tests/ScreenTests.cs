/*
 * Exercises screen navigation, the home screen, daily sign-in, missions, settings, the back key,
 * the tips queue, MSGCenter and the saved user data, driving scenes through GameHost and input and
 * platform through Host. Open and RunUntilScene follow the loading scene into the target scene.
 * DayPasses and StartedAgo rewrite the saved sign date and mission start, so day and timer rules
 * can be tested without waiting. UserData, LoadingManager and MSGCenter are shared singletons, so
 * several tests clear or restore what they change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Coins paid for sign-in days 1 to 7, indexed by day − 1.
    /// </summary>
    private static readonly int[] SignCoins = { 20, 30, 40, 50, 60, 80, 100 };

    /// <summary>
    /// A MonoBehaviour listener, so that a listener whose object was destroyed can be tested.
    /// </summary>
    public class Ear : MonoBehaviour
    {
        public readonly List<object> Heard = new List<object>();

        public void Hear(object data)
        {
            Heard.Add(data);
        }
    }

    /// <summary>
    /// Counts OnBack calls to show which layer received the back key.
    /// </summary>
    private class Layer : LayerOderInterface
    {
        public int Backs;

        public void OnBack()
        {
            Backs++;
        }
    }

    [Fact]
    public void GoingBetweenScreens_ThroughLoadingAndShopBackReturnsWhereItCameFrom()
    {
        Open("start");
        // Msg_LoadDone carries the name of the view that finished loading.
        List<object> loaded = GameHost.Listen(Msg.Msg_LoadDone);
        GameHost.Find<ViewStart>().OnClickShop();
        RunUntilScene("shop");
        Assert.Equal(new object[] { "shop" }, loaded);
        Assert.Equal("start", LoadingManager.lastView);
        Assert.Equal("shop", LoadingManager.curView);
        Assert.NotNull(ManagerScene.CurScene.GetComponent<SceneShop>());

        // Back from the shop returns to the view recorded in lastView.
        GameHost.Find<shopPanel>().OnClickBack();
        RunUntilScene("start");
        Assert.Equal("shop", LoadingManager.lastView);
        Assert.Equal("start", LoadingManager.curView);
        Assert.NotNull(ManagerScene.CurScene.GetComponent<SceneStart>());

        Open("map");
        Open("game");
        // From a shop opened in the game, back lands on the map rather than the game.
        Open("shop");
        Assert.Equal("game", LoadingManager.lastView);
        GameHost.Find<shopPanel>().OnClickBack();
        RunUntilScene("map");
        Assert.Equal("map", LoadingManager.curView);
        Assert.NotNull(ManagerScene.CurScene.GetComponent<SceneMap>());
    }

    [Fact]
    public void HomeScreen_ButtonsOpenCoinShopSettingsAndMap()
    {
        Open("start");
        ViewStart view = GameHost.Find<ViewStart>();
        Transform ui = GameHost.Find<SceneStart>().UIRoot;
        view.OnClickCoin();
        GameHost.Run(0.1f);
        // Panels open under the start scene's UIRoot.
        Assert.Same(ui, GameHost.Find<BuyCoinPanel>().transform.parent);
        view.OnClickSetting();
        GameHost.Run(0.1f);
        Assert.Same(ui, GameHost.Find<SettingPanel>().transform.parent);
        Assert.False(view.daily.interactable);
        view.OnClickStart();
        RunUntilScene("map");
        Assert.Equal("start", LoadingManager.lastView);
    }

    [Fact]
    public void HomeScreen_DailyOpensByItselfOnlyOnFirstEntryWhenTodayIsNotSigned()
    {
        // A sign date one day back leaves today unsigned. Arriving from another view still shows
        // no daily panel.
        DayPasses(1);
        Open("start");
        Assert.Null(GameHost.Find<DailyPanel>());

        // An empty curView makes the next entry look like the first one, with an empty lastView,
        // so the daily panel opens by itself.
        LoadingManager.curView = string.Empty;
        Open("start");
        Assert.Equal(string.Empty, LoadingManager.lastView);
        DailyPanel daily = GameHost.Find<DailyPanel>();
        Assert.NotNull(daily);
        daily.OnClickSign();

        // Once today is signed, even a first entry does not open the panel.
        LoadingManager.curView = string.Empty;
        Open("start");
        Assert.Null(GameHost.Find<DailyPanel>());
    }

    [Fact]
    public void HomeScreen_SoundAndMusicSwitchesAreSaved()
    {
        Open("start");
        ViewStart view = GameHost.Find<ViewStart>();
        SoundManager sound = SoundManager.GetInstance();
        bool effect = sound.isEffectOpen();
        bool music = sound.isBGMOpen();
        // Two rounds show each switch going both ways. The prefs save 1 for on and 0 for off, and
        // music playback follows its switch.
        for (int i = 0; i < 2; i++)
        {
            view.OnSoundClick();
            effect = !effect;
            Assert.Equal(effect, sound.isEffectOpen());
            Assert.Equal(effect ? 1 : 0, PlayerPrefs.GetInt("effect"));
            view.OnMusicClick();
            music = !music;
            Assert.Equal(music, sound.isBGMOpen());
            Assert.Equal(music ? 1 : 0, PlayerPrefs.GetInt("music"));
            Assert.Equal(music, BGMPlayer.GetAudioSource().isPlaying);
        }
    }

    [Fact]
    public void HomeScreen_BackAsksTheSdkToQuit()
    {
        Open("start");
        // OnBack does not quit on the default platform. On IPhonePlayer, the Escape key requests
        // quit.
        GameHost.Find<ViewStart>().OnBack();
        Assert.False(Host.QuitRequested);
        Host.SetPlatform(RuntimePlatform.IPhonePlayer);
        try
        {
            Host.PressKey(KeyCode.Escape);
            GameHost.Run(0.1f);
            Assert.True(Host.QuitRequested);
        }
        finally
        {
            // Restores the platform the other tests run on.
            Host.SetPlatform(RuntimePlatform.LinuxPlayer);
        }
    }

    [Fact]
    public void DailySignIn_ShowsTheWeekAndClaimPaysTodaysCoinsOnce()
    {
        Open("start");
        UserData user = UserData.GetInstance();
        DayPasses(1);
        int day = user.GetSignDayIndex();
        int coins = user.GetCoin();
        // OpenDaily clears the buttons first, so the checks see only what the panel sets.
        DailyPanel panel = OpenDaily();
        for (int i = 1; i <= 7; i++)
        {
            DailyButton button = panel.btns[i - 1];
            // Only today's button is marked and can collect, and every button shows its day's
            // coins.
            Assert.Equal(i == day, button.CurDay.activeSelf);
            Assert.Equal(i == day, button.Collect.interactable);
            Assert.Equal("+" + SignCoins[i - 1], button.CoinNum.text);
        }
        panel.OnClickSign();
        GameHost.Run(1);
        Assert.True(panel == null);
        Assert.Equal(coins + SignCoins[day - 1], user.GetCoin());

        // Reopened after claiming, today's button is neither marked nor collectable, and signing
        // again pays nothing.
        panel = OpenDaily();
        Assert.False(panel.btns[day - 1].CurDay.activeSelf);
        Assert.False(panel.btns[day - 1].Collect.interactable);
        panel.OnClickSign();
        GameHost.Run(1);
        Assert.Equal(coins + SignCoins[day - 1], user.GetCoin());

        // On the next day, closing with back still pays that day's coins. day % 7 is the next
        // day's index, so day 7 wraps to 20 coins.
        DayPasses(1);
        panel = OpenDaily();
        panel.OnBack();
        GameHost.Run(1);
        Assert.True(panel == null);
        Assert.Equal(coins + SignCoins[day - 1] + SignCoins[day % 7], user.GetCoin());
    }

    [Fact]
    public void Missions_TakeOneCountDownCollectItsRewardAndGetANewOffer()
    {
        Open("start");
        UserData user = UserData.GetInstance();
        // Collects any running mission first, so the button offers a new one.
        if (user.GetLastMissionType() != 0)
        {
            user.CompleteMission(user.GetLastMissionType());
        }
        ViewStart home = GameHost.Find<ViewStart>();
        MissionButton button = GameHost.Spawn<MissionButton>(home.transform);
        GameHost.Run(0.1f);
        Assert.True(button.CangetMission.activeSelf);
        Assert.True(button.self.interactable);

        button.OnClickMission();
        GameHost.Run(0.1f);
        MissionPanel panel = GameHost.Find<MissionPanel>();
        Assert.Same(home.transform.parent, panel.transform.parent);
        Assert.Equal("START", panel.ButtonTxt.text);
        int id = panel.curIndex;
        MissionConfig mission = GameData.GetInstance().MissionData[id];
        Assert.Equal(mission.name, panel.MissionTitle.text);
        Assert.Equal("+" + mission.reward, panel.MissionReward.text);
        // Starts the mission, and StartedAgo then backdates it by 100 s.
        panel.OnClickMid();
        StartedAgo(100);
        GameHost.Run(1.1f);
        Assert.True(panel == null);
        Assert.Equal(id, user.GetLastMissionType());
        Assert.True(button.Doing.activeSelf);
        Assert.False(button.self.interactable);
        // The time may read 100 or 101 s elapsed if a second ticks between the backdate and the
        // check. The fill is elapsed time over the total.
        Assert.Contains(button.time.text, new[] { UtilFunction.ConvertToTimeStr(mission.time - 100), UtilFunction.ConvertToTimeStr(mission.time - 101) });
        Assert.InRange(button.progressImage.fillAmount, 100f / mission.time, 102f / mission.time);

        // Backdating by the full length completes the mission, and reopening start rebuilds the
        // button.
        StartedAgo(mission.time);
        Open("start");
        home = GameHost.Find<ViewStart>();
        button = GameHost.Spawn<MissionButton>(home.transform);
        GameHost.Run(0.1f);
        Assert.True(button.CangetReward.activeSelf);
        Assert.Equal("COMPLETE", button.time.text);

        int coins = user.GetCoin();
        button.OnClickMission();
        GameHost.Run(0.1f);
        panel = GameHost.Find<MissionPanel>();
        Assert.Equal("COLLECT", panel.ButtonTxt.text);
        // A double click pays the reward once. The panel stays open and offers a new mission.
        panel.OnClickMid();
        panel.OnClickMid();
        GameHost.Run(1);
        Assert.Equal(coins + mission.reward, user.GetCoin());
        Assert.True(button.CangetMission.activeSelf);
        Assert.True(panel != null);
        Assert.Equal("START", panel.ButtonTxt.text);
    }

    [Fact]
    public void Settings_MusicEffectsAndHandAreSavedAndTheHandChangeIsSent()
    {
        Open("start");
        SoundManager sound = SoundManager.GetInstance();
        bool music = sound.isBGMOpen();
        bool effect = sound.isEffectOpen();
        // contrl holds the hand, 1 or 2, and reads as 1 when unsaved.
        int hand = PlayerPrefs.GetInt("contrl", 1);
        List<object> changed = GameHost.Listen(Msg.Msg_ChangeContrl);
        SettingPanel panel = OpenSettings();
        Assert.Equal(music, panel.Music.On.activeSelf);
        Assert.Equal(effect, panel.Sound.On.activeSelf);
        Assert.Equal(hand == 1, panel.Contrl.On.activeSelf);

        // Each switch's MyToggle click and the panel handler are called as a pair, and each pair
        // flips one setting once.
        panel.Music.OnClick();
        panel.OnMusicClick();
        panel.Sound.OnClick();
        panel.OnSoundClick();
        panel.Contrl.OnClick();
        panel.OnContrlClick();
        GameHost.Run(0.1f);
        // A hand change sends Msg_ChangeContrl once.
        Assert.Single(changed);
        Assert.Equal(hand == 1 ? 2 : 1, PlayerPrefs.GetInt("contrl"));
        Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("music"));
        Assert.Equal(effect ? 0 : 1, PlayerPrefs.GetInt("effect"));
        Assert.Equal(!music, panel.Music.On.activeSelf);

        panel.OnClickClose();
        GameHost.Run(1);
        Assert.True(panel == null);
        // The reopened panel shows the saved values. Flipping everything again restores the start
        // state and sends the second change.
        panel = OpenSettings();
        Assert.Equal(!music, panel.Music.On.activeSelf);
        Assert.Equal(!effect, panel.Sound.On.activeSelf);
        Assert.Equal(hand != 1, panel.Contrl.On.activeSelf);
        panel.OnMusicClick();
        panel.OnSoundClick();
        panel.OnContrlClick();
        GameHost.Run(0.1f);
        Assert.Equal(2, changed.Count);
        Assert.Equal(hand, PlayerPrefs.GetInt("contrl", 1));
        Assert.Equal(music, sound.isBGMOpen());
    }

    [Fact]
    public void BackKey_ActsOnThePanelOnTop()
    {
        Open("map");
        GameHost.Find<ViewMap>().OnClickSetting();
        GameHost.Run(0.1f);
        SettingPanel settings = GameHost.Find<SettingPanel>();
        // Two quick presses close the settings panel and leave the map open. Only a third press
        // leaves for start.
        Back();
        Back();
        GameHost.Run(1);
        Assert.True(settings == null);
        Assert.Equal("map", SceneManager.GetActiveScene().name);
        Back();
        RunUntilScene("start");
    }

    [Fact]
    public void TipsQueue_SendsPushedTipsOneAtATime2_2SecondsApart()
    {
        // Tips go out as Msg_Tips one at a time, each following the previous one by 2.2 s: not
        // after 2.1 s, but by 2.3 s.
        TipsManager tips = BaseAllSceneSingleton<TipsManager>.GetInstance();
        List<object> sent = GameHost.Listen(Msg.Msg_Tips);
        TipInfo first = new TipInfo();
        TipInfo second = new TipInfo();
        TipInfo third = new TipInfo();
        tips.PushTip(first);
        GameHost.RunUntil(() => sent.Count == 1, 3);
        tips.PushTip(second);
        tips.PushTip(third);
        GameHost.Run(2.1f);
        Assert.Single(sent);
        GameHost.Run(0.2f);
        Assert.Equal(2, sent.Count);
        GameHost.Run(2.0f);
        Assert.Equal(2, sent.Count);
        GameHost.Run(0.2f);
        Assert.Equal(new object[] { first, second, third }, sent);
    }

    [Fact]
    public void MSGCenter_DeliversNextFrameOnceToEachLiveListener()
    {
        MSGCenter center = MSGCenter.GetInstance();
        const string id = "Test_ScreenMsg";
        List<object> heard = new List<object>();
        Ear gone = GameHost.Spawn<Ear>();
        center.Register(id, heard.Add);
        center.Register(id, heard.Add);
        center.Register(id, gone.Hear);
        UnityEngine.Object.Destroy(gone.gameObject);
        Host.Frame(0.01f);
        // Messages arrive on the next frame, not inside RunListener.
        center.RunListener(id, 1);
        Assert.Empty(heard);
        Host.Frame(0.01f);
        // Two registrations of the same method deliver only once, and the destroyed object's
        // listener is skipped.
        Assert.Equal(new object[] { 1 }, heard);
        Assert.Empty(gone.Heard);

        // A message sent while nobody listens is dropped, and registering before the frame does
        // not receive it.
        center.Remove(id, heard.Add);
        center.RunListener(id, 2);
        center.Register(id, heard.Add);
        Host.Frame(0.01f);
        Assert.Equal(new object[] { 1 }, heard);
        center.Remove(id, heard.Add);

        // A static method listens as well as an object's.
        center.Register(id, GC.KeepAlive);
        center.Register(id, heard.Add);
        center.RunListener(id, 3);
        Host.Frame(0.01f);
        Assert.Equal(new object[] { 1, 3 }, heard);
        center.Remove(id, GC.KeepAlive);
        center.Remove(id, heard.Add);
    }

    [Fact]
    public void UserData_SignInDays_MissedDaysKeepTheOrderAndDaySevenWrapsToOne()
    {
        UserData user = UserData.GetInstance();
        // Signs one day at a time until day 7 is signed today, at most 8 times.
        for (int i = 0; i < 8 && !(user.IsSignToday() && user.GetSignDayIndex() == 7); i++)
        {
            DayPasses(1);
            user.Sign();
        }
        Assert.Equal(7, user.GetSignDayIndex());
        Assert.True(user.IsSign(7));

        // Three missed days after day 7 start a new week at day 1 with nothing signed.
        DayPasses(3);
        Assert.Equal(1, user.GetSignDayIndex());
        Assert.DoesNotContain(true, Enumerable.Range(1, 7).Select(user.IsSign));
        int coins = user.GetCoin();
        user.Sign();
        Assert.Equal(coins + SignCoins[0], user.GetCoin());
        Assert.Equal(1, user.GetSignDayIndex());
        Assert.True(user.IsSign(1));
        Assert.False(user.IsSign(7));

        // Five missed days after day 1 only move on to day 2, and day 1 stays signed.
        DayPasses(5);
        Assert.Equal(2, user.GetSignDayIndex());
        Assert.True(user.IsSign(1));
        Assert.False(user.IsSign(2));
        user.Sign();
        Assert.Equal(coins + SignCoins[0] + SignCoins[1], user.GetCoin());
        Assert.True(user.IsSign(2));
    }

    [Fact]
    public void UserData_Missions_RunUntilTheirTimeThenCollectOnce()
    {
        UserData user = UserData.GetInstance();
        // Mission 2 lasts 600 s and pays 200 coins.
        user.GetMission(2);
        Assert.Equal(2, user.GetLastMissionType());
        StartedAgo(599);
        Assert.False(user.IsLastMissionComplete());
        StartedAgo(600);
        Assert.True(user.IsLastMissionComplete());
        int coins = user.GetCoin();
        user.CompleteMission(2);
        Assert.Equal(coins + 200, user.GetCoin());
        Assert.Equal(0, user.GetLastMissionType());
        Assert.False(user.IsLastMissionComplete());
        DateTime then = new DateTime(2024, 1, 1);
        // GetTimeOffset counts whole seconds and drops the 0.9.
        Assert.Equal(90, UserData.GetTimeOffset(then.AddSeconds(90.9), then));
    }

    [Fact]
    public void UserData_LevelRecords_KeepTheBestAndLatestIgnoresUnknownIds()
    {
        UserData user = UserData.GetInstance();
        // Score and medals keep separate bests. 500 with 2 and then 300 with 3 keeps 500 and 3,
        // and 600 with 1 raises only the score. Recording a level also unlocks it.
        user.ChangeLevelInfo(99, 500, 2);
        user.ChangeLevelInfo(99, 300, 3);
        Assert.Equal(500, user.GetLevelInfo(99).Score);
        Assert.Equal(3, user.GetLevelInfo(99).Metal);
        user.ChangeLevelInfo(99, 600, 1);
        Assert.Equal(600, user.GetLevelInfo(99).Score);
        Assert.Equal(3, user.GetLevelInfo(99).Metal);
        Assert.True(user.IsLevelUnlock(99));
        // GetLatestLevel is the highest unlocked id among the configured levels, so id 99 outside
        // them is ignored.
        int latest = Enumerable.Range(1, GameData.GetInstance().levelsData.Count).Where(user.IsLevelUnlock).Max();
        Assert.Equal(latest, user.GetLatestLevel());
    }

    [Fact]
    public void LoadingManager_KeepsResourcesPerViewAndDropsTheViewLeft()
    {
        const string path = "test/screenRes";
        Open("start");
        LoadingManager loading = LoadingManager.GetInstance();
        // Each Asset call registers a new object at the same path, so the object returned shows
        // when a view loaded it.
        GameObject first = Asset(path);
        Assert.Same(first, loading.GetObject(path));
        GameObject second = Asset(path);
        // Reopening start keeps its cached object.
        Open("start");
        Assert.Same(first, loading.GetObject(path));
        // The map loads its own copy. Back at start the path loads anew, so start's cache was
        // dropped when start was left.
        Open("map");
        Assert.Same(second, loading.GetObject(path));
        GameObject third = Asset(path);
        Open("start");
        Assert.Same(third, loading.GetObject(path));
    }

    [Fact]
    public void LayerOderManager_BackGoesToTheLastPushedThenTheOneBelow()
    {
        LayerOderManager layers = LayerOderManager.GetInstance();
        Layer below = new Layer();
        Layer top = new Layer();
        try
        {
            // top is pushed twice, once on each side of below.
            layers.Push(top);
            layers.Push(below);
            layers.Push(top);
            Back();
            Assert.Equal(1, top.Backs);
            Assert.Equal(0, below.Backs);
            // After top is removed, back reaches below.
            layers.Remove(top);
            Back();
            Assert.Equal(1, top.Backs);
            Assert.Equal(1, below.Backs);
        }
        finally
        {
            layers.Remove(top);
            layers.Remove(below);
        }
    }

    private static void Open(string view)
    {
        // Sends Msg_GoTo and waits through the loading scene into the target view.
        MSGCenter.GetInstance().RunListener(Msg.Msg_GoTo, view);
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "loading");
        RunUntilScene(view);
    }

    private static void RunUntilScene(string name)
    {
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == name);
        // The extra 0.1 s lets the new scene's start-up run.
        GameHost.Run(0.1f);
    }

    private static void Back()
    {
        Host.PressKey(KeyCode.Escape);
        // The short run lets the key press be handled.
        GameHost.Run(0.05f);
    }

    private static void DayPasses(int days)
    {
        // Backdates the last sign date by the given days in the saved yyyy-MM-dd form.
        PlayerPrefs.SetString("signdate", DateTime.Now.AddDays(-days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
    }

    private static void StartedAgo(int seconds)
    {
        // Saves the mission start time, in ticks, as the given number of seconds ago.
        PlayerPrefs.SetString("missiontime", DateTime.Now.AddSeconds(-seconds).Ticks.ToString());
    }

    private static GameObject Asset(string path)
    {
        GameObject asset = new GameObject(path);
        // Registered with Host so that LoadingManager.GetObject finds it at path.
        Host.RegisterAsset(path, asset);
        return asset;
    }

    private static DailyPanel OpenDaily()
    {
        GameHost.Find<ViewStart>().OnClickDaily();
        DailyPanel panel = GameHost.Find<DailyPanel>();
        foreach (DailyButton button in panel.btns)
        {
            button.CurDay.SetActive(false);
            button.Collect.interactable = false;
        }
        // Lets the panel set its buttons for today.
        GameHost.Run(0.1f);
        return panel;
    }

    private static SettingPanel OpenSettings()
    {
        GameHost.Find<ViewStart>().OnClickSetting();
        GameHost.Run(0.1f);
        return GameHost.Find<SettingPanel>();
    }
}
