/*
 * Drives the shop, coin shop, level map, gift box, pause menu, in-round purchases and sound
 * through the running game host, and checks panel state, coins, player prefs and sent messages
 * after each step. Each test moves to a scene with GameHost.GoTo, finds or spawns components, and
 * calls their click handlers directly. It then advances time with GameHost.Run so that animations
 * and delayed actions settle before asserting. The tests share the UserData singleton and player
 * prefs, so each one records the coins, equipped items or flags it changes and puts them back at
 * its end or in a finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopAndMapTests
{
    /// <summary>
    /// Product id prefix: each billing test appends a suffix and passes the whole id to PayResult,
    /// and the suffix alone decides what is granted.
    /// </summary>
    private const string Product = "archery.master.leagues.shooting.free.";

    private static UserData User
    {
        get { return UserData.GetInstance(); }
    }

    private static Transform UIRoot
    {
        get { return ManagerScene.CurScene.GetComponent<SceneBase>().UIRoot; }
    }

    /// <summary>
    /// Sets an absolute balance by adding the difference, which is negative when lowering it; with
    /// 120 coins, SetCoins(99) calls AddCoin(-21).
    /// </summary>
    private static void SetCoins(int coins)
    {
        User.AddCoin(coins - User.GetCoin());
    }

    /// <summary>
    /// Parents the copy with worldPositionStays false so it keeps its prefab-local layout under the
    /// scene's UI root, as panels opened by the game itself are checked to do.
    /// </summary>
    private static GameObject Open(string prefab)
    {
        GameObject panel = Object.Instantiate(LoadingManager.GetInstance().GetObject(prefab)) as GameObject;
        panel.transform.SetParent(UIRoot, false);
        return panel;
    }

    /// <summary>
    /// One PointerEventData with only a horizontal delta is fed to begin, drag and, unless release
    /// is false, end. Leaving the drag unreleased lets a caller check tile scales mid-swipe before
    /// the view snaps. The short run afterwards lets the view move and settle.
    /// </summary>
    private static void Drag(PageView view, float dx, bool release = true)
    {
        PointerEventData drag = new PointerEventData(null) { delta = new Vector2(dx, 0) };
        view.OnBeginDrag(drag);
        view.OnDrag(drag);
        if (release)
        {
            view.OnEndDrag(drag);
        }
        GameHost.Run(0.05f);
    }

    [Fact]
    public void Shop_TabsBrowseWithWrapBuyShortOfCoinsAndEquip()
    {
        GameHost.GoTo("shop");
        shopPanel shop = GameHost.Find<shopPanel>();
        BowPanel bows = shop.BowPanel.GetComponent<BowPanel>();
        // The ChildPanel's name picks which shop tab OnValueChange switches to; the same component
        // is renamed below to drive the bow tab.
        ChildPanel tab = GameHost.Spawn<ChildPanel>(shop.transform, t => t.name = "arrow");
        tab.OnValueChange(true);
        GameHost.Run(0.05f);
        Assert.True(shop.ArrowPanel.activeSelf);
        Assert.False(shop.BowPanel.activeSelf);
        Assert.False(shop.HeroPanel.activeSelf);
        tab.name = "bow";
        // Unchecking a tab must never show its panel; only a checked tab turns its panel on.
        tab.OnValueChange(false);
        GameHost.Run(0.05f);
        Assert.False(shop.BowPanel.activeSelf);
        tab.OnValueChange(true);
        GameHost.Run(0.05f);
        Assert.True(shop.BowPanel.activeSelf);
        Assert.False(shop.ArrowPanel.activeSelf);

        // The bow page indicator needs one toggle per bow; with four, bow 1 maps to toggle 0 and
        // bow 4 to toggle 3.
        for (int i = 0; i < 4; i++)
        {
            bows.tgroup.toggles.Add(GameHost.Spawn<Toggle>(bows.tgroup.transform));
        }
        Assert.False(User.HaveOwnBow(4));
        int coins = User.GetCoin();
        int equipped = User.GetEquipBow();
        int price = GameData.GetInstance().bowData[4].Price;
        // One coin short of the price, so the purchase below must fail.
        SetCoins(price - 1);
        // Going left from the first bow wraps round to the last, bow 4, whose indicator is the
        // fourth toggle.
        bows.OnClickLeft();
        Assert.Equal(GameData.GetInstance().bowData[4].Name, bows.bowName.text);
        Assert.Equal(new[] { false, false, false, true }, bows.tgroup.toggles.ConvertAll(t => t.isOn));
        Assert.Equal(price.ToString(), bows.Price.text);
        // Short of coins, the equip click buys nothing, leaves the balance alone and opens the
        // coin shop under the UI root.
        bows.OnEquipClick();
        GameHost.Run(0.1f);
        Assert.False(User.HaveOwnBow(4));
        Assert.Equal(price - 1, User.GetCoin());
        BuyCoinPanel coinShop = GameHost.Find<BuyCoinPanel>();
        Assert.Same(UIRoot, coinShop.transform.parent);
        coinShop.OnClickClose();
        // The close animation needs time before the panel is destroyed. Unity's overloaded ==
        // reports a destroyed object as null, so the check is coinShop == null and not
        // Assert.Null.
        GameHost.Run(1);
        Assert.True(coinShop == null);

        // The balance now equals the price exactly, so buying leaves 0 coins and the button turns
        // to a disabled "Equiped".
        User.AddCoin(1);
        bows.OnEquipClick();
        Assert.True(User.HaveOwnBow(4));
        Assert.True(User.HaveEquipBow(4));
        Assert.Equal(0, User.GetCoin());
        Assert.Equal("Equiped", bows.EquipTxt.text);
        Assert.False(bows.Equip.interactable);

        // Going right from bow 4 wraps to bow 1, which is already owned, so equipping it costs
        // nothing and the balance stays 0.
        bows.OnClickRight();
        Assert.Equal(GameData.GetInstance().bowData[1].Name, bows.bowName.text);
        Assert.True(bows.tgroup.toggles[0].isOn);
        Assert.Equal("Equip", bows.EquipTxt.text);
        Assert.True(bows.Equip.interactable);
        bows.OnEquipClick();
        Assert.True(User.HaveEquipBow(1));
        Assert.Equal(0, User.GetCoin());
        // Puts back the bow equipped before the test and the starting balance.
        User.EquipBow(equipped);
        SetCoins(coins);
    }

    [Fact]
    public void Shop_ArrowAndHeroTabsWrapAndBuy()
    {
        GameHost.GoTo("shop");
        shopPanel shop = GameHost.Find<shopPanel>();
        ArrowPanel arrows = shop.ArrowPanel.GetComponent<ArrowPanel>();
        HeroPanel heroes = shop.HeroPanel.GetComponent<HeroPanel>();
        GameHost.Spawn<ChildPanel>(shop.transform, t => t.name = "arrow").OnValueChange(true);
        GameHost.Run(0.05f);
        arrows.OnClickLeft();
        Assert.Equal(GameData.GetInstance().arrowData[6].Name, arrows.bowName.text);
        arrows.OnClickRight();
        Assert.Equal(GameData.GetInstance().arrowData[1].Name, arrows.bowName.text);

        GameHost.Spawn<ChildPanel>(shop.transform, t => t.name = "hero").OnValueChange(true);
        GameHost.Run(0.05f);
        Assert.True(shop.HeroPanel.activeSelf);
        Assert.False(User.HaveOwnHero(2));
        int coins = User.GetCoin();
        int equipped = User.GetEquipHero();
        int price = GameData.GetInstance().HeroData[2].price;
        // Five coins over the hero's price, so a successful purchase must leave exactly 5.
        SetCoins(price + 5);
        heroes.OnClickLeft();
        Assert.Equal(GameData.GetInstance().HeroData[2].name, heroes.bowName.text);
        heroes.OnEquipClick();
        Assert.True(User.HaveOwnHero(2));
        Assert.True(User.HaveEquipHero(2));
        Assert.Equal(5, User.GetCoin());
        Assert.Equal("Equiped", heroes.EquipTxt.text);
        User.EquipHero(equipped);
        SetCoins(coins);
    }

    [Fact]
    public void CoinShop_BillingAnswersUnpaidAndAPaidResultOrVideoGivesCoins()
    {
        GameHost.GoTo("map");
        GameHost.Find<ViewMap>().OnClickCoin();
        GameHost.Run(0.7f);
        BuyCoinPanel panel = GameHost.Find<BuyCoinPanel>();
        Assert.Same(UIRoot, panel.transform.parent);
        int coins = User.GetCoin();
        // Item clicks take the Android billing path only while this platform is set. The finally
        // block always returns the platform to LinuxPlayer, even when a click throws.
        Host.SetPlatform(RuntimePlatform.Android);
        try
        {
            panel.OnClickItem1();
            panel.OnClickItem2();
            panel.OnClickItem3();
            panel.OnClickItem4();
            panel.OnClickItem5();
            panel.OnClickItem6();
            GameHost.Run(0.5f);
        }
        finally
        {
            Host.SetPlatform(RuntimePlatform.LinuxPlayer);
        }
        // Purchases that were only started and never answered must change neither the balance, nor
        // the ad flag, nor open a tip.
        Assert.Equal(coins, User.GetCoin());
        Assert.Equal(0, SDKManager.RemoveAD);
        Assert.Null(GameHost.Find<TipsPanel>());
        try
        {
            // The "299" product grants 5000 coins and sets RemoveAD both in memory and in the
            // "removead" pref.
            SDKManager.GetInstance().PayResult(Product + "299");
            GameHost.Run(1);
            Assert.Equal(coins + 5000, User.GetCoin());
            Assert.Equal(1, SDKManager.RemoveAD);
            Assert.Equal(1, PlayerPrefs.GetInt("removead"));
            Assert.True(panel == null);
            TipsPanel tip = GameHost.Find<TipsPanel>();
            Assert.Equal("You got 5,000 coins!\nAd Removed!", tip.tip.text);
            tip.OnClickOK();
            GameHost.Run(1);
            Assert.True(tip == null);
        }
        finally
        {
            // The ad flag and its pref are reset even on failure, so later tests start with ads
            // enabled.
            SDKManager.RemoveAD = 0;
            PlayerPrefs.SetInt("removead", 0);
        }

        GameHost.Find<ViewMap>().OnClickCoin();
        GameHost.Run(0.1f);
        GameHost.Find<BuyCoinPanel>().OnClickItem5();
        // The result "1" is treated as a completed video: the balance rises by 50 on top of the
        // 5000 paid above, reaching coins + 5050.
        SDKManager.GetInstance().PlayVedioCallBack("1");
        GameHost.Run(0.1f);
        Assert.Equal(coins + 5050, User.GetCoin());
        Assert.Equal("You got 50 coins!", GameHost.Find<TipsPanel>().tip.text);
        // With the video position set to revive, the same callback grants no coins; the position
        // is set back to coin afterwards.
        SDKManager.videoPos = "revive";
        SDKManager.GetInstance().PlayVedioCallBack("1");
        GameHost.Run(0.1f);
        SDKManager.videoPos = "coin";
        Assert.Equal(coins + 5050, User.GetCoin());
        SetCoins(coins);
    }

    /// <summary>
    /// Each product suffix maps to the coins given, the tip text and the ad flag. "099" only
    /// removes ads, and an unknown product grants nothing but still leaves a TipsPanel with empty
    /// text.
    /// </summary>
    [Theory]
    [InlineData("099", 0, "Ad Removed!", 1)]
    [InlineData("499", 9000, "You got 9,000 coins!\nAd Removed!", 1)]
    [InlineData("999", 20000, "You got 20,000 coins!\nAd Removed!", 1)]
    [InlineData("1999", 42000, "You got 42,000 coins!\nAd Removed!", 1)]
    [InlineData("unknown", 0, "", 0)]
    public void CoinShop_EachProductGivesItsItem(string product, int coins, string tip, int removeAd)
    {
        GameHost.GoTo("map");
        GameHost.Find<ViewMap>().OnClickCoin();
        GameHost.Run(0.1f);
        int before = User.GetCoin();
        try
        {
            SDKManager.GetInstance().PayResult(Product + product);
            GameHost.Run(0.1f);
            Assert.Equal(before + coins, User.GetCoin());
            Assert.Equal(tip, GameHost.Find<TipsPanel>().tip.text);
            Assert.Equal(removeAd, SDKManager.RemoveAD);
            Assert.Equal(removeAd, PlayerPrefs.GetInt("removead"));
        }
        finally
        {
            SDKManager.RemoveAD = 0;
            PlayerPrefs.SetInt("removead", 0);
            SetCoins(before);
        }
    }

    [Fact]
    public void LevelMap_LatestLevelCentredPagingSelectsAndOnlyUnlockedCanStart()
    {
        GameHost.GoTo("map");
        ViewMap map = GameHost.Find<ViewMap>();
        int latest = User.GetLatestLevel();
        // There must be a level after the latest one, so a locked tile exists to drag onto.
        Assert.True(latest < GameData.GetInstance().levelsData.Count);
        // Level numbers start at 1 and children at 0, so level n is child n - 1 and the next,
        // locked level is child latest.
        LevelBlock current = map.ScrollContent.GetChild(latest - 1).GetComponent<LevelBlock>();
        LevelBlock locked = map.ScrollContent.GetChild(latest).GetComponent<LevelBlock>();
        LevelBlock first = map.ScrollContent.GetChild(0).GetComponent<LevelBlock>();
        Assert.True(first.SelectUnlock.activeSelf);
        Assert.Equal("1", first.SelectLevelTxt.text);
        Assert.True(locked.SelectLock.activeSelf);
        Assert.True(current.Selected);
        Assert.False(locked.Selected);
        Assert.Equal(latest, GameConfig.LevelId);
        Assert.True(map.BtnStart.interactable);
        // The selected tile sits at LevelBlock.MidPos at full scale, while its resting neighbour
        // is shrunk to 0.8.
        Assert.Equal(LevelBlock.MidPos, current.transform.position.x, 3);
        Assert.Equal(1f, current.transform.localScale.x, 3);
        Assert.Equal(0.8f, locked.transform.localScale.x, 3);

        // At this unreleased offset both tiles are scaled alike, to 0.9, between the centred 1 and
        // the resting 0.8.
        Drag(map.view, -150, false);
        Assert.Equal(0.9f, current.transform.localScale.x, 3);
        Assert.Equal(0.9f, locked.transform.localScale.x, 3);
        // Twenty more units and a release carry the swipe past that point, so the view snaps to
        // the locked tile and selects it.
        Drag(map.view, -20);
        Assert.True(locked.Selected);
        Assert.False(current.Selected);
        Assert.Equal(LevelBlock.MidPos, locked.transform.position.x, 3);
        Assert.False(map.BtnStart.interactable);
        // Selecting a locked level disables Start without changing the level to be played.
        Assert.Equal(latest, GameConfig.LevelId);

        // A 290-unit swipe back snaps to the previous page, the latest level again, and Start
        // becomes usable.
        Drag(map.view, 290);
        Assert.True(current.Selected);
        Assert.False(locked.Selected);
        Assert.True(map.BtnStart.interactable);

        map.OnClickSetting();
        GameHost.Run(0.1f);
        Assert.Same(UIRoot, GameHost.Find<SettingPanel>().transform.parent);
        // Playing loads the game scene with the latest level still chosen.
        map.OnClickPlay();
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "game");
        Assert.Equal(latest, GameConfig.LevelId);
    }

    [Fact]
    public void LevelMap_DragSnapsToTheNearestPageWithinTheEndsAndBackGoesHome()
    {
        GameHost.GoTo("map");
        ViewMap map = GameHost.Find<ViewMap>();
        int latest = User.GetLatestLevel();
        int count = GameData.GetInstance().levelsData.Count;
        List<object> selected = GameHost.Listen(Msg.Msg_SelectLevel);
        Drag(map.view, -140);
        Drag(map.view, 5000);
        Assert.True(map.ScrollContent.GetChild(0).GetComponent<LevelBlock>().Selected);
        Drag(map.view, -5000);
        Assert.True(map.ScrollContent.GetChild(count - 1).GetComponent<LevelBlock>().Selected);
        Assert.Equal(new object[] { latest, 1, count }, selected);
        map.OnClickBack();
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "start");
    }

    [Theory]
    [InlineData(0, false, false, false, false)]
    [InlineData(1, true, true, false, false)]
    [InlineData(2, true, false, true, false)]
    [InlineData(3, true, false, false, true)]
    public void LevelMap_TileShowsItsMedal(int medal, bool shown, bool bronze, bool silver, bool gold)
    {
        LevelBlock tile = GameHost.Build<LevelBlock>();
        tile.Init(new LevelData(1, 0, medal));
        Assert.Equal(shown, tile.SelectMedalImg.activeSelf);
        if (shown)
        {
            Assert.Equal(bronze, tile.SelectTongImg.activeSelf);
            Assert.Equal(silver, tile.SelectSilverImg.activeSelf);
            Assert.Equal(gold, tile.SelectGoldImg.activeSelf);
        }
        Object.Destroy(tile.gameObject);
    }

    [Fact]
    public void GiftBox_PaysItsRandomCoinsThenGoesToTheGame()
    {
        GameHost.GoTo("map");
        GiftPanel gift = Open("prefab/ui/giftPanel").GetComponent<GiftPanel>();
        GameHost.Run(0.7f);
        int gain = int.Parse(gift.CoinNum.text);
        Assert.InRange(gain, 20, 49);
        int coins = User.GetCoin();
        gift.OnClickGet();
        GameHost.Run(0.5f);
        Assert.Equal(coins, User.GetCoin());
        GameHost.Run(0.6f);
        Assert.Equal(coins + gain, User.GetCoin());
        List<object> goTo = GameHost.Listen(Msg.Msg_GoTo);
        gift.OnClickStart();
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "game");
        Assert.Equal(new object[] { "game" }, goTo);
        SetCoins(coins);
    }

    /// <summary>
    /// Opens the pause menu from the in-game view and returns it after one short step.
    /// </summary>
    private static PausePanel OpenPause()
    {
        GameHost.Find<ViewGame>().OnPauseClick();
        GameHost.Run(0.05f);
        return GameHost.Find<PausePanel>();
    }

    [Fact]
    public void Pause_ResumeSettingsBackRetryAndMenu()
    {
        GameHost.GoTo("map");
        GameHost.GoTo("game");
        AudioSource bgm = BGMPlayer.GetAudioSource();
        bool playing = bgm.isPlaying;
        List<object> buff = GameHost.Listen(Msg.Msg_EnableBuff);
        PausePanel pause = OpenPause();
        Assert.False(bgm.isPlaying);
        // A back press right after opening leaves the panel up; only the second press, after a
        // second has run, closes it.
        pause.OnBack();
        GameHost.Run(1);
        Assert.True(pause != null);
        pause.OnBack();
        GameHost.Run(1);
        Assert.True(pause == null);
        Assert.Equal(new object[] { false, true }, buff);
        Assert.Equal(playing, bgm.isPlaying);

        pause = OpenPause();
        GameHost.Run(1);
        pause.OnClickSetting();
        GameHost.Run(1);
        Assert.Equal(Vector2.zero, pause.bgSetting.anchoredPosition);
        bool effect = SoundManager.GetInstance().isEffectOpen();
        bool music = SoundManager.GetInstance().isBGMOpen();
        List<object> contrl = GameHost.Listen(Msg.Msg_ChangeContrl);
        // Each switch flips once and persists the result: the effect and music prefs take the
        // opposite of their starting state, and the control pref goes to 2. Pressing all three
        // again flips them back, with control returning to 1.
        pause.OnSoundClick();
        pause.OnMusicClick();
        pause.OnContrlClick();
        Assert.Equal(effect ? 0 : 1, PlayerPrefs.GetInt("effect"));
        Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("music"));
        Assert.Equal(2, PlayerPrefs.GetInt("contrl"));
        pause.OnSoundClick();
        pause.OnMusicClick();
        pause.OnContrlClick();
        Assert.Equal(effect, SoundManager.GetInstance().isEffectOpen());
        Assert.Equal(music, SoundManager.GetInstance().isBGMOpen());
        Assert.Equal(1, PlayerPrefs.GetInt("contrl"));
        pause.OnBack();
        GameHost.Run(1);
        // Two control presses send two Msg_ChangeContrl messages. Back from settings slides the
        // settings page back up to y 1800 and the main page back to zero.
        Assert.Equal(2, contrl.Count);
        Assert.Equal(Vector2.zero, pause.bg.anchoredPosition);
        Assert.Equal(1800f, pause.bgSetting.anchoredPosition.y);
        pause.OnBack();
        GameHost.Run(1);
        Assert.True(pause == null);

        List<object> retry = GameHost.Listen(Msg.Msg_Retry);
        pause = OpenPause();
        pause.OnClickRetry();
        GameHost.Run(1);
        Assert.Single(retry);
        Assert.True(pause == null);

        OpenPause().OnClickMenu();
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "map");
    }

    [Fact]
    public void BuysDuringRound_NoWindCostsHundredElseTheCoinShopOpens()
    {
        GameHost.GoTo("map");
        GameHost.GoTo("game");
        ViewGame view = GameHost.Find<ViewGame>();
        int coins = User.GetCoin();
        SetCoins(100);
        Assert.True(view.BowSight.IsOn);
        view.OnClickBuyBowSight();
        GameHost.Run(0.7f);
        NullifyWindPanel wind = GameHost.Find<NullifyWindPanel>();
        Assert.Same(UIRoot, wind.transform.parent);
        // The second OK checks that a repeated confirm does not charge again.
        wind.OnClickOK();
        wind.OnClickOK();
        GameHost.Run(1);
        Assert.True(wind == null);
        Assert.Equal(0, User.GetCoin());
        Assert.True(GameConfig.GetInstance().removeWind);
        Assert.False(view.BowSight.IsOn);
        view.OnClickBuyBowSight();
        GameHost.Run(0.1f);
        Assert.Null(GameHost.Find<NullifyWindPanel>());

        GameConfig.GetInstance().removeWind = false;
        // RefreshUI is called after clearing removeWind so the view offers the purchase again.
        view.RefreshUI(null);
        SetCoins(99);
        view.OnClickBuyBowSight();
        GameHost.Run(0.1f);
        Assert.Null(GameHost.Find<NullifyWindPanel>());
        Assert.Same(UIRoot, GameHost.Find<BuyCoinPanel>().transform.parent);
        Assert.Equal(99, User.GetCoin());
        SetCoins(coins);
    }

    [Fact]
    public void BuysDuringRound_BowSightAndConfirmPanelsCharge()
    {
        GameHost.GoTo("map");
        int coins = User.GetCoin();
        SetCoins(1000);
        BowSightPanel sight = GameHost.Spawn<BowSightPanel>(UIRoot);
        GameHost.Run(0.7f);
        sight.OnClickOK();
        sight.OnClickOK();
        GameHost.Run(1);
        Assert.Equal(900, User.GetCoin());

        BuySurePanel arrows = GameHost.Spawn<BuySurePanel>(UIRoot, p => p.data = new BuyData { BuyType = 1, price = 300, id = 2 });
        GameHost.Run(0.7f);
        Assert.Contains(">300<", arrows.text.text);
        Assert.Equal("Function : Wind - " + GameData.GetInstance().arrowData[2].Defend, arrows.descText.text);
        arrows.OnClickOk();
        arrows.OnClickOk();
        GameHost.Run(1);
        Assert.Equal(600, User.GetCoin());

        BuySurePanel bowSight = GameHost.Spawn<BuySurePanel>(UIRoot, p => p.data = new BuyData { BuyType = 2, price = 200 });
        GameHost.Run(0.7f);
        Assert.Equal("Function : The score = 10", bowSight.descText.text);
        bowSight.OnClickClose();
        GameHost.Run(1);
        Assert.True(bowSight == null);
        Assert.Equal(600, User.GetCoin());
        SetCoins(coins);
    }

    [Fact]
    public void Sound_MessagesSetClipsAndSwitchesArePersisted()
    {
        SoundManager sound = SoundManager.GetInstance();
        AudioSource bgm = BGMPlayer.GetAudioSource();
        MSGCenter.GetInstance().RunListener(Msg.PLAY_BGM, new MicData("Fight", true));
        MSGCenter.GetInstance().RunListener(Msg.PLAY_EFFECT, new MicData("equip", false));
        GameHost.Run(0.05f);
        Assert.Equal("Fight", bgm.clip.name);
        Assert.True(bgm.loop);
        Assert.True(bgm.isPlaying);
        Assert.Equal("equip", EffectPlayer.GetAudioSource().clip.name);
        Assert.Same(Resources.Load("music/equip"), EffectPlayer.GetAudioSource().clip);

        sound.CloseBGM();
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        MSGCenter.GetInstance().RunListener(Msg.PLAY_BGM, new MicData("BGmenu", true));
        GameHost.Run(0.05f);
        Assert.Equal("BGmenu", bgm.clip.name);
        Assert.False(bgm.isPlaying);
        sound.OpenBGM();
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.True(bgm.isPlaying);

        ButtonSound press = GameHost.Spawn<ButtonSound>(null, b => b.gameObject.AddComponent<Button>());
        AudioSource tap = press.GetComponent<AudioSource>();
        GameHost.Run(0.05f);
        sound.CloseEffect();
        Assert.Equal(0, PlayerPrefs.GetInt("effect"));
        press.OnPointerDown(null);
        Assert.False(tap.isPlaying);
        sound.OpenEffect();
        Assert.Equal(1, PlayerPrefs.GetInt("effect"));
        press.OnPointerDown(null);
        Assert.True(tap.isPlaying);
        Assert.Equal("tap", tap.clip.name);
        // The tap is stopped so that the next check shows only whether the disabled button starts
        // it again.
        tap.Stop();
        press.GetComponent<Button>().interactable = false;
        press.OnPointerDown(null);
        Assert.False(tap.isPlaying);

        BattleBirdSound birds = GameHost.Spawn<BattleBirdSound>();
        GameHost.Run(12.1f);
        Assert.True(birds.source.isPlaying);
        Assert.StartsWith("Fight", birds.source.clip.name);
        sound.CloseEffect();
        GameHost.Run(12.1f);
        Assert.False(birds.source.isPlaying);
        sound.OpenEffect();
        Object.Destroy(press.gameObject);
        Object.Destroy(birds.gameObject);
        GameHost.Run(0.05f);
    }

    [Theory]
    [InlineData("prefab/ui/winPanel", "success")]
    [InlineData("prefab/ui/losePanel", "fail")]
    public void Sound_MusicIsLowWhileAResultPanelShows(string prefab, string effect)
    {
        GameHost.GoTo("map");
        GameObject panel = Open(prefab);
        GameHost.Run(0.1f);
        Assert.Equal(0.2f, BGMPlayer.GetAudioSource().volume, 3);
        Assert.Equal(effect, EffectPlayer.GetAudioSource().clip.name);
        Object.Destroy(panel);
        GameHost.Run(0.05f);
        Assert.Equal(1f, BGMPlayer.GetAudioSource().volume, 3);
    }
}
