/*
 * Drives the archery game's round rules, tutorial, display helpers, scoring, arrow grading,
 * aiming, wind, trajectory drawing and data layer through GameHost, which loads scenes, advances
 * simulated time and captures messages. Round and EndRound are the shared path: Round opens a
 * level through the map and its stage dialog, and EndRound empties the quiver, records hits and
 * sends Msg_Ready so the game judges the round. The tests share singletons such as GameConfig and
 * UserData, so several save the fields they overwrite and put them back before returning. Listen
 * must be called before the action whose message it should catch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using SevenZip;
using SevenZip.Compression.LZMA;
using Spine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Goes to the map, selects the level, goes to the game and confirms the stage dialog. The
    /// short waits let each message, which arrives a frame later, act before the next step. Returns
    /// the round's ViewGame.
    /// </summary>
    private static ViewGame Round(int level)
    {
        // A shot of the test before readies its round again 2.5 s after the camera returns.
        GameHost.Run(3);
        GameHost.GoTo("map");
        MSGCenter.GetInstance().RunListener(Msg.Msg_SelectLevel, level);
        GameHost.Run(0.1f);
        GameHost.GoTo("game");
        GameHost.Find<StageInfo>().OnClickOK();
        GameHost.Run(0.5f);
        return GameHost.Find<ViewGame>();
    }

    private static void EndRound(params int[] bulls)
    {
        // With zero arrows left, the following Msg_Ready ends the round instead of preparing
        // another shot.
        GameConfig.GetInstance().ArrowNum = 0;
        foreach (int bull in bulls)
        {
            // Each value goes through OneShootResult, which adds it to the running total and caps
            // a single shot at 11.
            GameConfig.GetInstance().OneShootResult(bull);
        }
        MSGCenter.GetInstance().RunListener(Msg.Msg_Ready);
        GameHost.Run(0.05f);
    }

    [Fact]
    public void EndOfRound_WinPaysSavesTheRecordUnlocksTheNextLevelAndShowsTheWinPanel()
    {
        Round(1);
        // winNUm 0 keeps this win away from the rating prompt that every fifth win brings.
        SDKManager.winNUm = 0;
        UserData user = UserData.GetInstance();
        int coins = user.GetCoin();
        List<object> winAnim = GameHost.Listen(Msg.Msg_WinAnim);
        // 11 + 11 + 12 counts as 33 because the 12 is capped at 11. That total earns all three
        // medals on level 1.
        EndRound(11, 11, 12);
        Assert.Single(winAnim);
        // 15 × (1.2 + 0.4 × 2) for 3 medals
        Assert.Equal(coins + 30, user.GetCoin());
        Assert.Equal(new[] { 33, 3 }, new[] { user.GetLevelInfo(1).Score, user.GetLevelInfo(1).Metal });
        Assert.True(user.IsLevelUnlock(2));
        // The win panel appears between 1.9 and 2.1 s after the round ends, so this first check
        // still finds none.
        GameHost.Run(1.9f);
        Assert.True(GameHost.Find<WinPanel>() == null);
        GameHost.Run(0.2f);
        WinPanel win = GameHost.Find<WinPanel>();
        Assert.Equal("COINS+30", win.Coin.text);
        // Three medals show the gold badge and hide the copper one.
        Assert.True(win.Gold.activeSelf && !win.Copper.activeSelf);

        // Next passes through the loading scene back into the game with level 2's config.
        win.OnClickNext();
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "loading");
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "game");
        Assert.Equal(2, GameConfig.GetInstance().config.id);
    }

    [Fact]
    public void EndOfRound_EveryFifthWinAfterLevelFiveAsksForARatingOnce()
    {
        // Unlocking level 5 meets the level-five condition, and deleting HaveRate lets the prompt
        // show.
        UserData.GetInstance().UnlockLevel(5);
        PlayerPrefs.DeleteKey("HaveRate");
        Round(1);
        List<object> winAnim = GameHost.Listen(Msg.Msg_WinAnim);
        // winNUm 4 makes this the fifth win, so the rate panel takes the place of the win
        // animation.
        SDKManager.winNUm = 4;
        EndRound(11, 11);
        Assert.Empty(winAnim);
        int coins = UserData.GetInstance().GetCoin();
        RatePanel rate = GameHost.Find<RatePanel>();
        // The second click pays nothing more, so the total gain stays at 20 coins.
        rate.OnClickRate();
        rate.OnClickRate();
        GameHost.Run(1);
        Assert.Equal(coins + 20, UserData.GetInstance().GetCoin());
        Assert.NotNull(GameHost.Find<WinPanel>());

        // winNUm 9 would make this the tenth win, but rating saved HaveRate. The win animation
        // plays and no rate panel opens.
        SDKManager.winNUm = 9;
        EndRound();
        Assert.Single(winAnim);
        Assert.True(GameHost.Find<RatePanel>() == null);
        PlayerPrefs.DeleteKey("HaveRate");
    }

    [Fact]
    public void EndOfRound_ShortOfTheTargetLosesAndAWatchedVideoRevivesWithOneArrow()
    {
        ViewGame view = Round(1);
        GameConfig cfg = GameConfig.GetInstance();
        // 5 + 9 = 14 falls short of level 1's target, and the lose panel shows that total.
        EndRound(5, 9);
        LosePanel lose = GameHost.Find<LosePanel>();
        Assert.Equal("YOUR SCORE : 14", lose.Score.text);
        lose.OnClickRetry();
        GameHost.Run(1);
        // A destroyed Unity object compares equal to null, which is how panel removal is checked
        // here.
        Assert.True(lose == null);
        // The retry sets up a new target at once.
        Assert.True(cfg.Center != null);
        Assert.Equal(new[] { cfg.config.ArrowNum, 0 }, new[] { cfg.ArrowNum, cfg.TotalBull });

        List<object> continued = GameHost.Listen(Msg.Msg_ContinueGame);
        cfg.ArrowNum = 0;
        view.OnShowRevive(null);
        GameHost.Run(0.7f);
        GameHost.Find<RevivePanel>().OnClickVideo();
        GameHost.Run(1);
        // Clicking the video grants nothing yet; the revive waits for PlayVedioCallBack.
        Assert.Equal(0, cfg.reviveNum);
        SDKManager.GetInstance().PlayVedioCallBack("");
        GameHost.Run(0.7f);
        GameHost.Find<earnPanel>().OnClickOK();
        GameHost.Run(1);
        // Confirming the earn panel grants exactly one arrow and sends Msg_ContinueGame once.
        Assert.Equal(1, cfg.ArrowNum);
        Assert.Single(continued);
        Assert.True(GameHost.Find<RevivePanel>() == null && GameHost.Find<earnPanel>() == null);
        // Resets the shared static video position to coin.
        SDKManager.videoPos = "coin";

        view.OnShowRevive(null);
        GameHost.Run(0.7f);
        // Declining the revive leads to the lose panel, whose menu button returns to the map.
        GameHost.Find<RevivePanel>().OnClickNo();
        GameHost.Run(1);
        GameHost.Find<LosePanel>().OnClickMenu();
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "map");
    }

    [Fact]
    public void Tutorial_StepsFollowTheFirstShotAndItsEndSavesTheFlag()
    {
        // Setting guide to 1 in both the saved prefs and GameConfig starts the round at tutorial
        // step 1.
        PlayerPrefs.SetInt("guide", 1);
        GameConfig.guide = 1;
        ViewGame view = Round(1);
        Guide guide = view.guide;
        Assert.True(guide.bg.activeSelf && guide.step1Txt.activeSelf && guide.skeletonAnimation1.gameObject.activeSelf);

        HeroCtrl hero = GameHost.Find<SceneBattle>().Hero.GetComponent<HeroCtrl>();
        List<object> firstViewDone = GameHost.Listen(Msg.Msg_FirstViewDone);
        // The hero's animation callbacks are called directly, in order, so no animation has to
        // play.
        hero.Dagong();
        hero.OnDidDagong();
        Host.SetMousePosition(new Vector3(960, 540, 0));
        // Pressing the power button moves the tutorial from step 1 to step 2.
        view.Power.OnPointerDown();
        Assert.True(guide.step2Txt.activeSelf && !guide.step1Txt.activeSelf && !guide.skeletonAnimation1.gameObject.activeSelf);

        // A 300 px drag to the left, the hero's callback and then the release finish the aim. Step
        // 3 waits for Msg_FirstViewDone.
        Host.SetMousePosition(new Vector3(660, 540, 0));
        view.Power.OnPointMove();
        hero.OnHeroLakai();
        GameHost.Run(0.1f);
        view.Power.OnPointerUp();
        GameHost.RunUntil(() => firstViewDone.Count > 0);
        GameHost.Run(0.05f);
        Assert.True(guide.step3.activeSelf && !guide.step2Txt.activeSelf && !guide.skeletonAnimation2.gameObject.activeSelf);

        // Shooting and the shot callback end the tutorial, hide its overlay and save guide as 0.
        view.OnClickShoot();
        Host.Frame(0.001f);
        hero.OnHeroShoot();
        GameHost.Run(0.1f);
        Assert.False(guide.bg.activeSelf || guide.step3.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("guide", 1));
        // the arrow flies past and the round is ready again 2.5 s after the camera returns
        GameHost.Run(4);
    }

    [Fact]
    public void SpineScaleTimeline_ScalesTheBoneByItsKeyedFrames()
    {
        // Bone 0 is filler, so boneIndex 1 shows that the timeline picks its bone by index.
        Skeleton skeleton = new Skeleton();
        skeleton.bones.Add(new Bone(new BoneData()));
        Bone bone = new Bone(new BoneData { scaleX = 2, scaleY = 3 });
        skeleton.bones.Add(bone);
        ScaleTimeline timeline = new ScaleTimeline(3) { boneIndex = 1 };
        // Frames are (index, time, x, y): t=1 gives 1×1, t=2 gives 2×2 and t=4 gives 4×6. Keyed
        // values multiply the bone's setup scale of 2×3.
        timeline.SetFrame(0, 1, 1, 1);
        timeline.SetFrame(1, 2, 2, 2);
        timeline.SetFrame(2, 4, 4, 6);
        Func<float, float, float[]> apply = (time, alpha) =>
        {
            timeline.Apply(skeleton, 0, time, null, alpha);
            return new[] { bone.scaleX, bone.scaleY };
        };
        // Before the first frame nothing is applied, and the setup scale of 2×3 stays.
        Assert.Equal(new[] { 2f, 3f }, apply(0.5f, 1));
        // t=3 is halfway between the t=2 and t=4 frames: (3, 4) × (2, 3) = (6, 12).
        Assert.Equal(new[] { 6f, 12f }, apply(3, 1));
        // Past the last frame the last key holds: (4, 6) × (2, 3) = (8, 18).
        Assert.Equal(new[] { 8f, 18f }, apply(9, 1));
        // At alpha 0.5 the keyed (2, 3) is mixed half and half with the (8, 18) left by the
        // previous call, giving (5, 10.5). This check therefore depends on running after the one
        // above.
        Assert.Equal(new[] { 5f, 10.5f }, apply(1, 0.5f));
    }

    [Fact]
    public void DisplayHelpers_MoveFrameByFrameAsTheirCommentsSay()
    {
        // PicCarmeraPos reads JianBaDistance from the current level config, so the config is set
        // first.
        GameConfig.GetInstance().config = GameData.GetInstance().GetLevelInfo(GameConfig.LevelId);
        Transform root = new GameObject("helpers").transform;
        // Spawns each helper under one root with setUp applied. Destroying the root at the end
        // removes all of them.
        T Add<T>(Action<T> setUp = null) where T : Component
        {
            return GameHost.Spawn(root, setUp);
        }
        Text coin = Add<CoinUpdater>(c => c.gameObject.AddComponent<Text>()).GetComponent<Text>();
        MyToggle click = Add<MyToggle>();
        MyToggle manual = Add<MyToggle>(t => t.Mode = MyToggleMode.Manual);
        Transform breath = Add<ImgBreath>().transform;
        Image glow = Add<ImageBreathParam>(g => g.gameObject.AddComponent<Image>()).GetComponent<Image>();
        Transform heart = Add<ImageHeartBeat>().transform;
        Text fade = Add<TextFade>(f => f.gameObject.AddComponent<Text>()).GetComponent<Text>();
        HandAct hand = Add<HandAct>();
        Transform around = Add<Aroud>().transform;
        Transform bow = Add<BowAround>().transform;
        Transform arrow = Add<ArrowAround>().transform;
        // The UI AutoDeth gets a Canvas with sorting order 7. The non-UI one sets order 3 on the
        // Renderer beneath it.
        AutoDeth ui = Add<AutoDeth>(a => a.order = 7);
        Renderer part = new GameObject("part").AddComponent<Renderer>();
        Add<AutoDeth>(a =>
        {
            a.order = 3;
            a.isUI = false;
            part.transform.SetParent(a.transform, false);
        });
        Transform target = new GameObject("target").transform;
        target.SetParent(root, false);
        target.position = new Vector3(1, 2, 3);
        Transform follow = Add<TextFollow>(f => f.target = target).transform;
        Transform pic = Add<PicCarmeraPos>().transform;
        Vector2 scrolled = Vector2.zero;
        // The knob size of 200 gives a drag radius of 100. A (300, 400) drag, 500 long, ends up as
        // (60, 80) through CallBack.
        ScrollCircle stick = Add<ScrollCircle>(s =>
        {
            s.content = (RectTransform)new GameObject("knob", typeof(RectTransform)).transform;
            ((RectTransform)s.transform).sizeDelta = new Vector2(200, 200);
            s.CallBack = v => scrolled = v;
        });
        int dragged = 0;
        Add<DirButton>(d => d.callBack = i => dragged = i).OnDrag();
        CompleteTip tip = Add<CompleteTip>(c => c.txt = "done");
        TipsPanel tips = Add<TipsPanel>(t => t.txt = "hello");
        GuidePanel sight = Add<GuidePanel>(g => g.mode = 1);
        GuidePanel wind = Add<GuidePanel>(g => g.mode = 2);
        LoadingPanel loading = Add<LoadingPanel>();
        // Spins and breathing advance by a fixed step per frame, so later checks use the frame
        // count rather than elapsed time.
        int start = Time.frameCount;

        // One frame lets every helper run its start-up before the checks.
        GameHost.Run(1 / 60f);
        UserData.GetInstance().AddCoin(1000);
        click.OnClick();
        manual.OnClick();
        // The default toggle turns off and shows its Off object, while the Manual toggle stays on
        // after its click.
        Assert.True(!click.IsOn && click.Off.activeSelf && !click.On.activeSelf && click.CanPlaySound() && manual.IsOn);
        // InitOff shows the Manual toggle as off and stops it from playing sound.
        manual.InitOff();
        Assert.True(manual.Off.activeSelf && !manual.CanPlaySound());
        Canvas canvas = ui.GetComponent<Canvas>();
        Assert.True(canvas.overrideSorting && canvas.sortingOrder == 7 && part.sortingOrder == 3);
        Assert.Equal(target.position, follow.position);
        Assert.Equal(GameConfig.GetInstance().config.JianBaDistance - GameConfig.PreLen - 1.72f, pic.position.z);
        stick.OnDrag(new UnityEngine.EventSystems.PointerEventData(null) { delta = new Vector2(300, 400) });
        // DirButton's OnDrag reports -1 through callBack.
        Assert.Equal(-1, dragged);
        Assert.Equal(new[] { "done", "hello" }, new[] { tip.showTxt.text, tips.tip.text });
        // The tip starts at scale 0 and reaches 1 within the next 0.4 s.
        Assert.Equal(0, tip.transform.localScale.x);
        Assert.True(sight.bowsight.activeSelf && !sight.wind.activeSelf && wind.wind.activeSelf && !wind.bowsight.activeSelf);
        Assert.True(loading.NormalUI.activeSelf && !loading.NativeUI.activeSelf);

        // After 0.3 s the coin text shows the 1000-coin increase with thousands grouping.
        GameHost.Run(0.3f);
        Assert.Equal(string.Format("{0:N0}", UserData.GetInstance().GetCoin()), coin.text);
        Assert.Equal(0, (scrolled - new Vector2(60, 80)).magnitude, 3);
        Assert.Equal(0, (hand.pos1 - ((RectTransform)hand.transform).anchoredPosition).magnitude, 3);
        GameHost.Run(0.1f);
        Assert.Equal(1, tip.transform.localScale.x, 3);
        GameHost.Run(0.4f);
        Assert.Equal(0.3f, fade.color.a, 3);
        Assert.Equal(0, tips.bg.anchoredPosition.y, 3);
        GameHost.Run(0.4f);
        Assert.Equal(1.2f, heart.localScale.x, 3);
        // Bow and arrow spin 3° per frame, wrapped to 0–360. Aroud turns 5° per 60 frames, and the
        // breath scale and glow alpha move 0.071 per 60 frames in opposite directions.
        int frames = Time.frameCount - start;
        Assert.Equal(3f * frames % 360, bow.localEulerAngles.y, 2);
        Assert.Equal(3f * frames % 360, arrow.localEulerAngles.z, 2);
        Assert.Equal(5f * frames / 60, around.localEulerAngles.y, 2);
        Assert.Equal(1 + 0.071f * frames / 60, breath.localScale.x, 3);
        Assert.Equal(1 - 0.071f * frames / 60, glow.color.a, 3);

        // Closing the tips panel and sending Msg_RemoveGuide remove those panels within 2 s. The
        // tip removes itself in the same time.
        tips.OnClickOK();
        MSGCenter.GetInstance().RunListener(Msg.Msg_RemoveGuide);
        GameHost.Run(2);
        Assert.True(tip == null && tips == null && sight == null && wind == null);
        // past 1.1 the breath turns back
        Assert.InRange(breath.localScale.x, 0.9f, 1);
        UnityEngine.Object.Destroy(root.gameObject);
        GameHost.Run(1 / 60f);
    }

    [Fact]
    public void GameConfig_ShotsCapAtElevenCountRingsRaiseMedalsAndTheResultPaysAndKeepsTheBest()
    {
        GameConfig cfg = GameConfig.GetInstance();
        LevelConfig config = cfg.config;
        LevelData data = cfg.data;
        UserData user = UserData.GetInstance();
        // A made-up level 90 with 5 arrows and medal thresholds of 25, 30 and 35. The real config
        // and data are restored at the end.
        cfg.config = new LevelConfig { id = 90, ArrowNum = 5, TaskOneScore = 25, TaskTwoScore = 30, TaskThreeScore = 35 };
        cfg.data = user.GetLevelInfo(90);
        cfg.InitCurData();
        List<int> medals = new List<int>();
        // Running totals are 11, 21, 21, 30 and 41, with the 12 counted as 11. The fourth shot
        // crosses 25 and 30 at once, hence medals 0, 0, 0, 2, 3.
        foreach (int bull in new[] { 12, 10, 0, 9, 11 })
        {
            cfg.OneShootResult(bull);
            medals.Add(cfg.CurData.Metal);
        }
        Assert.Equal(new[] { 0, 0, 0, 2, 3 }, medals);
        // The 0 is the one miss. Shots of 9 or better number four, 10 or better three, and 11 or
        // better two.
        Assert.Equal(new[] { 41, 1, 4, 3, 2 }, new[] { cfg.TotalBull, cfg.MissNum, cfg.MoreThan9, cfg.MoreThan10, cfg.BullEye });
        int coins = user.GetCoin();
        // 50 coins matches 25 × (1.2 + 0.4 × 2) for three medals, and the result unlocks level 91.
        cfg.CalResult();
        Assert.Equal(coins + 50, user.GetCoin());
        Assert.True(user.IsLevelUnlock(91));

        // Reloading level 90's record starts a fresh run against the saved best.
        cfg.data = user.GetLevelInfo(90);
        cfg.InitCurData();
        cfg.OneShootResult(11);
        cfg.OneShootResult(11);
        // 11 + 11 + 5 = 27 earns one medal. The saved record keeps the earlier 41 and 3.
        cfg.OneShootResult(5);
        cfg.CalResult();
        // 25 × 1.2 for one medal
        Assert.Equal(coins + 80, user.GetCoin());
        Assert.Equal(new[] { 41, 3 }, new[] { user.GetLevelInfo(90).Score, user.GetLevelInfo(90).Metal });
        cfg.config = config;
        cfg.data = data;
    }

    [Fact]
    public void GameConfig_TargetPrefabByModeAndTheChecksForShootingAndBuyingArrows()
    {
        GameConfig cfg = GameConfig.GetInstance();
        LevelConfig config = cfg.config;
        int arrows = cfg.ArrowNum;
        // Each JianbaMode picks a prefab path, and Substring(21) compares only the end of that
        // path.
        Assert.Equal(new[] { "guding_1", "yidong_1", "anim_1", "sp_3" }, new[] { 1, 2, 4, 3 }.Select(mode =>
        {
            cfg.config = new LevelConfig { JianbaMode = mode };
            return cfg.GetJianBa().Substring(21);
        }));
        cfg.config = config;

        int coins = UserData.GetInstance().GetCoin();
        // Sets coins to exactly 1000, which passes CanBuyArrow here, while 999 fails.
        UserData.GetInstance().AddCoin(1000 - coins);
        cfg.ArrowNum = 1;
        // Buying is allowed only with no arrows left, and shooting only with arrows.
        Assert.True(cfg.CanShoot() && !cfg.CanBuyArrow());
        cfg.ArrowNum = 0;
        Assert.True(!cfg.CanShoot() && cfg.CanBuyArrow());
        UserData.GetInstance().AddCoin(-1);
        Assert.False(cfg.CanBuyArrow());
        // Returns the coin count to where it started: 999 + (coins − 999).
        UserData.GetInstance().AddCoin(coins - 999);
        cfg.ArrowNum = 1;
        // quickUnlock blocks shooting even with an arrow left.
        GameData.quickUnlock = true;
        Assert.False(cfg.CanShoot());
        GameData.quickUnlock = false;
        cfg.ArrowNum = arrows;
    }

    [Fact]
    public void Arrow_GradeByRingEdges()
    {
        // GetGrade is private, so it is reached by reflection.
        MethodInfo grade = typeof(Arrow).GetMethod("GetGrade", BindingFlags.NonPublic | BindingFlags.Instance);
        Arrow arrow = GameHost.Build<Arrow>();
        // A distance exactly on edge i grades 11 − i, and one just past it grades 10 − i, so each
        // edge belongs to the higher grade. For example, 0.0430 grades 11 and 0.0431 grades 10.
        float[] edges = { 0.0430f, 0.0700f, 0.1176f, 0.1715f, 0.2350f, 0.2951f, 0.3614f, 0.4171f, 0.4797f, 0.5403f, 0.6005f };
        for (int i = 0; i < edges.Length; i++)
        {
            Assert.Equal(11 - i, grade.Invoke(arrow, new object[] { edges[i] }));
            Assert.Equal(10 - i, grade.Invoke(arrow, new object[] { edges[i] + 0.0001f }));
        }
        UnityEngine.Object.Destroy(arrow.gameObject);
    }

    [Fact]
    public void Arrow_AShotScoredAsFlownPastIsNotScoredAgainByAnObstacle()
    {
        Round(1);
        Arrow arrow = GameHost.Spawn<Arrow>();
        GameHost.Run(1 / 60f);
        List<object> results = GameHost.Listen(Msg.Msg_HitResult);
        GameObject obstacle = new GameObject("obstacle");
        obstacle.tag = "obstacle";
        // An arrow already shot and already marked as flown past ignores the obstacle, so no
        // second Msg_HitResult is sent.
        arrow.IsShooted = true;
        arrow.IsLeave = true;
        arrow.OnCollisionEnter(Host.Collide(obstacle.AddComponent<BoxCollider>()));
        GameHost.Run(0.1f);
        Assert.Empty(results);
        UnityEngine.Object.Destroy(obstacle);
    }

    [Fact]
    public void PowerButton_ReadyDrawsTheWindInItsRangeAndTheDragGivesTheAngle()
    {
        PowerButton power = Round(1).Power;
        GameConfig cfg = GameConfig.GetInstance();
        LevelConfig config = cfg.config;
        // Each call sets the wind range, draws 40 winds through OnReady and returns the signed
        // wind, Wind × WindDir. WindDir is always ±1.
        Func<double, double, float[]> winds = (min, max) =>
        {
            cfg.config = new LevelConfig { WindMin = min, WindMax = max };
            return Enumerable.Range(0, 40).Select(i =>
            {
                power.OnReady(null);
                Assert.Equal(1, Math.Abs(cfg.WindDir));
                return cfg.Wind * cfg.WindDir;
            }).ToArray();
        };
        // A minimum above the maximum gives no wind.
        Assert.All(winds(1, 0), w => Assert.Equal(0, w));
        // A negative minimum still yields winds of at least 0.1.
        Assert.All(winds(-1, 0.15), w => Assert.InRange(Math.Abs(w), 0.1f, 0.15f));
        float[] drawn = winds(1, 2);
        Assert.All(drawn, w => Assert.InRange(Math.Abs(w), 1, 2));
        // Both directions turn up over 40 draws.
        Assert.True(drawn.Min() < 0 && drawn.Max() > 0);
        cfg.config = config;

        // A press and release while not ready leave the next press free to start the pull.
        power.OnDidShoot(null);
        power.OnPointerDown();
        power.OnPointerUp();
        power.OnContinue(null);

        float angle = -1;
        // callBack reports the pull angle measured from the press point at (960, 540).
        power.callBack = f => angle = f;
        Host.SetMousePosition(new Vector3(960, 540, 0));
        power.OnPointerDown();
        Func<float, float, float> drag = (x, y) =>
        {
            Host.SetMousePosition(new Vector3(x, y, 0));
            power.OnPointMove();
            return angle;
        };
        // Straight up gives 0, up-left gives 0.25, level on either side gives 0.5 and straight
        // down gives 1. The value is the angle from straight up in half-turns, the same to the
        // left and right.
        Assert.Equal(0, drag(960, 240), 3);
        Assert.Equal(0.25f, drag(660, 240), 3);
        Assert.Equal(0.5f, drag(660, 540), 3);
        Assert.Equal(0.5f, drag(1260, 540), 3);
        Assert.Equal(1, drag(960, 840), 3);
    }

    [Fact]
    public void Wind_GaugeLightsTheStrengthsMarkerAndPointsWithTheDirection()
    {
        GameConfig cfg = GameConfig.GetInstance();
        Wind gauge = GameHost.Spawn<Wind>();
        cfg.Wind = 2.3f;
        cfg.WindDir = -1;
        // A strength of 2.3 lights only winds[2]. Direction −1 turns it 180° about z, and
        // direction +1 turns it back to 0.
        gauge.FreshWind();
        Assert.Equal(new[] { false, false, true, false, false }, gauge.winds.Select(w => w.activeSelf));
        Assert.Equal(180, gauge.winds[2].transform.localEulerAngles.z, 3);
        Assert.Equal("2.3", gauge.num.text);
        cfg.WindDir = 1;
        gauge.FreshWind();
        Assert.Equal(0, gauge.winds[2].transform.localEulerAngles.z, 3);
        UnityEngine.Object.Destroy(gauge.gameObject);
    }

    [Fact]
    public void DrawGravityCurve_WindMovesTheFlightAlongXAndTheAimStopTurnsTheLaunch()
    {
        GameConfig cfg = GameConfig.GetInstance();
        ArrowConfig equipped = cfg.DefWind;
        DrawGravityCurve drawer = GameHost.Spawn<DrawGravityCurve>();
        drawer.JianTrans = drawer.transform;
        // Full strength and ShouldDraw let DrawCurve lay out every point.
        cfg.strenth = GameConfig.StrenthLimite;
        cfg.ShouldDraw = true;
        cfg.Wind = 2;
        // The curve points are children of the drawer, so the last point's x is the total sideways
        // drift.
        Func<int, int, bool, float> drift = (dir, arrow, removeWind) =>
        {
            cfg.WindDir = dir;
            cfg.DefWind = GameData.GetInstance().arrowData[arrow];
            cfg.removeWind = removeWind;
            drawer.DrawCurve();
            return drawer.transform.GetChild(drawer.PointNum - 1).position.x;
        };
        // 2 m/s over the 30 × 0.02 s the points cover; arrows 3 and 6 defend 1 and 2.5
        Assert.Equal(1.2f, drift(1, 1, false), 3);
        Assert.Equal(-1.2f, drift(-1, 1, false), 3);
        Assert.Equal(0.6f, drift(1, 3, false), 3);
        // An arrow that defends 2.5 against a wind of 2 gives no drift, not drift the other way.
        // removeWind also gives none.
        Assert.Equal(0, drift(1, 6, false), 3);
        Assert.Equal(0, drift(1, 1, true), 3);
        cfg.DefWind = equipped;
        cfg.removeWind = false;

        // FixStartVNoraml turns a forward launch by the aim stop in Userangle. With argument 10,
        // an angle of 35 gives the widest turn, where x/z = −AimRange / 10.
        Func<float, Vector3> turned = userAngle =>
        {
            cfg.Userangle = userAngle;
            drawer.StartVNormal = Vector3.forward;
            drawer.FixStartVNoraml(10);
            return drawer.StartVNormal;
        };
        Assert.Equal(0, turned(0).x);
        Vector3 widest = turned(35);
        Assert.Equal(-drawer.AimRange / 10, widest.x / widest.z, 4);
        Assert.True(widest.x < turned(20).x && turned(20).x < turned(10).x && turned(10).x < 0);
        // 350 mirrors 10, giving the same turn to the other side.
        Assert.Equal(-turned(10).x, turned(350).x, 4);
        cfg.Userangle = 0;
        UnityEngine.Object.Destroy(drawer.gameObject);
    }

    [Fact]
    public void SqliteDatabase_CellsByStorageClassAndSqlitesMessageOnABadQuery()
    {
        SqliteDatabase sql = GameData.GetInstance().Sql;
        DataTable table = sql.ExecuteQuery("select 7 as i, 1.5 as d, 'bow' as s, null as n");
        // Each cell keeps SQLite's storage class: integer becomes int, real becomes double, text
        // becomes string and NULL becomes null.
        Assert.Equal(new object[] { 7, 1.5, "bow", null }, table.Columns.Select(c => table[0][c]));
        SqliteException error = Assert.Throws<SqliteException>(() => sql.ExecuteQuery("select * from missing"));
        // The exception carries SQLite's own error text.
        Assert.Contains("no such table: missing", error.Message);

        DataTable two = new DataTable();
        two.Columns.AddRange(new[] { "a", "b" });
        // A row with fewer values than columns throws and leaves the table empty.
        Assert.Throws<IndexOutOfRangeException>(() => two.AddRow(new object[] { 1 }));
        Assert.Empty(two.Rows);
    }

    [Fact]
    public void LzmaDecoder_UnpacksByKnownSizeOrEndMarkerAndRejectsDamagedData()
    {
        byte[] packed = File.ReadAllBytes(UpdateTests.Bundled + ".db");
        byte[] plain = File.ReadAllBytes(UpdateTests.Bundled + ".sqlite");
        // The .lzma layout is 5 property bytes, an 8-byte size at offset 5 and the packed stream
        // from offset 13. A size of −1 means decode until the end marker.
        Func<byte[], byte[]> unpack = file =>
        {
            Decoder decoder = new Decoder();
            decoder.SetDecoderProperties(file);
            MemoryStream output = new MemoryStream();
            decoder.Code(new MemoryStream(file, 13, file.Length - 13), output, -1, BitConverter.ToInt64(file, 5), null);
            return output.ToArray();
        };
        // The bundled file stores −1, so it decodes by end marker.
        Assert.Equal(-1, BitConverter.ToInt64(packed, 5));
        Assert.Equal(plain, unpack(packed));
        // A copy with the real size written in decodes to the same bytes.
        byte[] sized = (byte[])packed.Clone();
        BitConverter.GetBytes((long)plain.Length).CopyTo(sized, 5);
        Assert.Equal(plain, unpack(sized));
        // Half of the stream fails with DataErrorException.
        Assert.Throws<DataErrorException>(() => unpack(packed.Take(packed.Length / 2).ToArray()));
    }

    [Fact]
    public void DataUpdater_NoManifestIsVersionZeroAndAServerNotNewerIsNotDownloaded()
    {
        DataUpdater updater = DataUpdater.GetInstance();
        File.Delete(UpdateTests.Manifest);
        File.Delete(UpdateTests.Saved + ".db");
        // With no manifest, the local version is 0.
        Assert.Equal(0, updater.GetLocalVersion());
        UpdateTests.Serve(101, File.ReadAllBytes(UpdateTests.Bundled + ".db"), () =>
        {
            // The manifest now says 101, the same as the server, so GetServerVersion saves no
            // file.
            File.WriteAllText(UpdateTests.Manifest, "{\"dataversion\": 101}");
            bool done = false;
            updater.StartCoroutine(Then(updater.GetServerVersion(), () => done = true));
            UpdateTests.Download(() => done);
            // Waits out any download before a frame step and the check.
            Thread.Sleep(300);
            GameHost.Run(0.1f);
            Assert.False(File.Exists(UpdateTests.Saved + ".db"));
            Assert.Equal(101, updater.GetLocalVersion());
        });
    }

    /// <summary>
    /// Runs the routine to its end and then calls after, so a test can tell when a coroutine has
    /// finished.
    /// </summary>
    private static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }
}
