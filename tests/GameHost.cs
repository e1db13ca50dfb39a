/*
 * Drives the game under test in place of the Unity player: fixed 1/60 s frames through Host.Frame,
 * scene objects created by scene name whenever SceneManager reports a load, and prefabs registered
 * as inactive objects under their resource paths. Scripts are built by reflection, which fills
 * each empty public field with a new named child, a script found above it or a field-named string,
 * down to a bounded depth. The static constructor sets the paths, registers the prefabs and plays
 * the boot through to start, and the module initializer makes that happen as the assembly loads,
 * so every test runs on this one shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is shared, as in one run of the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays Unity's part for the tests, and no more: the paths, the frames, each prefab and scene object
/// built with its script and the children its fields name, each scene's objects when it loads. The
/// game boots once, from its first scene, before any test.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Each run writes saves to its own new temp folder, so no save carries over between runs.
    /// </summary>
    public static readonly string Saves = Path.Combine(Path.GetTempPath(), "archery-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Static field initializers run before the static constructor body, so both paths are set when
    /// Host.SetPaths uses them; a missing folder throws here and surfaces as a
    /// TypeInitializationException on GameHost.
    /// </summary>
    public static readonly string StreamingAssets = FindStreamingAssets();

    /// <summary>The game boots as the test assembly loads, before any test touches it.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Boot()
    {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GameHost).TypeHandle);
    }

    static GameHost()
    {
        Host.SetPaths(StreamingAssets, Saves);
        // The boot asks the update server; nothing listens on this port, so it answers no update.
        UpdateConfig.Server = "http://127.0.0.1:9";
        // Subscribed before the first LoadScene so that init, and every later scene, gets its
        // objects from CreateScene as it loads.
        SceneManager.sceneLoaded += (scene, mode) => CreateScene(scene.name);
        // Prefabs must be registered before the boot, since the scenes it reaches may load them by
        // path.
        RegisterPrefabs();
        SceneManager.LoadScene("init");
        // Up to the default 10 s (600 frames) for the boot to reach start, then 30 more frames for
        // the start scene to settle.
        RunUntil(() => SceneManager.GetActiveScene().name == "start");
        Run(0.5f);
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds × 60 rounded: 0.1 s gives 6 frames, 1/60 s gives 1, and 0.005
        // s gives 0, so very short runs step nothing.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Host.Frame(1 / 60f);
        }
    }

    public static void RunUntil(Func<bool> done, float seconds = 10)
    {
        // done is checked before each frame, so a condition already true runs no frame; with
        // seconds = 5 the assert fails when the 301st check still finds it false, after 300
        // frames.
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds * 60, "not reached in " + seconds + " s");
            Host.Frame(1 / 60f);
        }
    }

    /// <summary>Goes to a view as the game does (Msg_GoTo) and waits for its scene to start.</summary>
    public static void GoTo(string view)
    {
        MSGCenter.GetInstance().RunListener(Msg.Msg_GoTo, view);
        bool loading = false;
        // loading latches once the loading scene has been seen, so the wait cannot end on the
        // scene active before the call, even when it has the same name as view.
        RunUntil(() => (loading = loading || SceneManager.GetActiveScene().name == "loading")
            && SceneManager.GetActiveScene().name == view);
        Run(0.1f);
    }

    /// <summary>Every payload of a message from now on.</summary>
    public static List<object> Listen(string message)
    {
        List<object> heard = new List<object>();
        // The list gets each payload as the message is sent during later frames; a caller clears
        // it to wait for the next one.
        MSGCenter.GetInstance().Register(message, heard.Add);
        return heard;
    }

    /// <summary>A script in the current scene.</summary>
    public static T Find<T>() where T : Component
    {
        return ManagerScene.CurScene.GetComponentInChildren<T>();
    }

    /// <summary>A script on an inactive object, with the children its public fields name.</summary>
    public static T Build<T>(string name = null) where T : Component
    {
        // Deactivated before the script is added, so Awake and OnEnable wait until Spawn or the
        // game activates it.
        GameObject go = new GameObject(name ?? typeof(T).Name, typeof(RectTransform));
        go.SetActive(false);
        return Fit<T>(go);
    }

    public static T Fit<T>(GameObject go) where T : Component
    {
        T script = go.AddComponent<T>();
        Fill(script, 0);
        return script;
    }

    /// <summary>A scene object: built, placed under parent and activated (Awake, OnEnable).</summary>
    public static T Spawn<T>(Transform parent = null, Action<T> setUp = null) where T : Component
    {
        T script = Build<T>();
        // worldPositionStays false keeps the built local values under the new parent; a null
        // parent leaves the object at the root.
        script.transform.SetParent(parent, false);
        if (setUp != null)
        {
            setUp(script);
        }
        script.gameObject.SetActive(true);
        return script;
    }

    public static void Prefab<T>(string path, Action<T> setUp = null) where T : Component
    {
        // The object is named after the last path segment: "prefab/ui/dailyPanel" gives
        // "dailyPanel".
        T script = Build<T>(Path.GetFileName(path));
        if (setUp != null)
        {
            setUp(script);
        }
        Host.RegisterAsset(path, script.gameObject);
    }

    private static void Fill(Component script, int depth)
    {
        // Walks from the script's type up its base types, stopping at the first type from the
        // engine's assembly, so only fields the game declares are filled; DeclaredOnly visits each
        // field once, on its declaring type.
        for (Type type = script.GetType(); type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                object value = field.GetValue(script);
                Array parts = value as Array;
                if (field.FieldType == typeof(string) && value == null)
                {
                    // A null string field takes its own name as its value, so a field named title
                    // holds "title".
                    field.SetValue(script, field.Name);
                }
                else if (parts != null && IsPart(field.FieldType.GetElementType()))
                {
                    // Only an array already allocated is filled, each element named by field and
                    // index: a three-element field stars gets stars0, stars1 and stars2; a null
                    // array stays null.
                    for (int i = 0; i < parts.Length; i++)
                    {
                        parts.SetValue(Part(field.FieldType.GetElementType(), script, field.Name + i, depth), i);
                    }
                }
                else if (IsPart(field.FieldType) && (value == null || value.Equals(null)))
                {
                    // A part is made only when the field is empty, counting a value whose
                    // Equals(null) is true as empty, so values the script set itself are kept.
                    field.SetValue(script, Part(field.FieldType, script, field.Name, depth));
                }
            }
        }
    }

    private static bool IsPart(Type type)
    {
        // Sprites, GameObjects and any Component type, Transform included, count as parts; other
        // fields are left as they are.
        return type == typeof(GameObject) || type == typeof(Sprite) || typeof(Component).IsAssignableFrom(type);
    }

    private static object Part(Type type, Component owner, string name, int depth)
    {
        if (type == typeof(Sprite))
        {
            return new Sprite();
        }
        if (!typeof(Transform).IsAssignableFrom(type) && type != typeof(GameObject))
        {
            // A link back to a script above, as a child's field points at its panel.
            for (Transform above = owner.transform; above != null; above = above.parent)
            {
                // The search starts at the owner itself, so a field typed as the owner's own class
                // gets the owner, and the nearest script wins.
                Component found = above.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
        }
        // New parts are children named after their field, so the object tree mirrors the script's
        // fields.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(owner.transform, false);
        if (type == typeof(GameObject))
        {
            return go;
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return go.transform;
        }
        Component part = go.AddComponent(type);
        // The depth bound ends the recursion: parts made by a Fill at depth 4 keep their own
        // fields empty.
        if (depth < 4)
        {
            Fill(part, depth + 1);
        }
        return part;
    }

    // ---- the game's prefabs and scenes, as far as the tests open them ----

    private static void RegisterPrefabs()
    {
        Prefab<DailyPanel>("prefab/ui/dailyPanel");
        Prefab<SettingPanel>("prefab/ui/settingPanel");
        Prefab<MissionPanel>("prefab/ui/missionPanel");
        Prefab<BuyCoinPanel>("prefab/ui/buyCoinPanel");
        Prefab<TipsPanel>("prefab/ui/tipsPanel");
        Prefab<GiftPanel>("prefab/ui/giftPanel");
        Prefab<StageInfo>("prefab/ui/stageinfoPanel");
        Prefab<PausePanel>("prefab/ui/pausePanel");
        Prefab<WinPanel>("prefab/ui/winPanel");
        Prefab<LosePanel>("prefab/ui/losePanel");
        Prefab<RevivePanel>("prefab/ui/revivePanel");
        Prefab<earnPanel>("prefab/ui/earnPanel");
        Prefab<RatePanel>("prefab/ui/ratePanel");
        Prefab<NullifyWindPanel>("prefab/ui/windPanel");
        Prefab<ViewGame>("prefab/ui/gamePanel");
        Prefab<ViewGame>("prefab/ui/gamePanelright");
        for (int i = 1; i <= 2; i++)
        {
            Prefab<CombineHero>("prefab/hero/GG" + i, hero =>
            {
                hero.gameObject.AddComponent<Animator>();
                Fit<HeroCtrl>(hero.gameObject);
                // The hand that holds the arrow: 1.5 high, aiming level.
                GameObject hand = new GameObject("L1");
                hand.transform.SetParent(hero.transform, false);
                hand.transform.localPosition = new Vector3(0, 1.5f, 0);
                // The hero stands PreLen behind the origin along z; as a root object its position
                // is its local position.
                hero.transform.position = new Vector3(0, 0, -GameConfig.PreLen);
            });
        }
        for (int i = 1; i <= 6; i++)
        {
            Prefab<Arrow>("prefab/arrow/arrow_" + i, arrow =>
            {
                arrow.gameObject.AddComponent<BoxCollider>();
                // Head and tail sit 0.4 either side of the arrow's origin on z, so the arrow is
                // 0.8 long and points along +z.
                arrow.ArrowHead.localPosition = new Vector3(0, 0, 0.4f);
                arrow.ArrowTail.localPosition = new Vector3(0, 0, -0.4f);
            });
        }
        Prefab<Jianba>("prefab/jianba/jianba_guding_1", target =>
        {
            target.gameObject.AddComponent<AudioSource>();
            target.gameObject.AddComponent<BoxCollider>();
            target.tag = "jianba";
            target.JianBaMode = 1;
            target.center.name = "center";
            target.center.localPosition = new Vector3(0, 1.3f, 0);
        });
    }

    private static void CreateScene(string sceneName)
    {
        // Called for every loaded scene; a name not listed here gets no objects.
        switch (sceneName)
        {
            case "init":
                Spawn<SceneInit>();
                break;
            case "loading":
                Spawn<SceneLoading>();
                break;
            case "start":
                // The scene script is spawned first so its filled UIRoot exists to parent the
                // view.
                Spawn<ViewStart>(Spawn<SceneStart>().UIRoot);
                break;
            case "map":
                Spawn<ViewMap>(Spawn<SceneMap>().UIRoot, map =>
                {
                    map.view.content = (RectTransform)map.ScrollContent;
                    for (int i = 0; i < GameData.GetInstance().levelsData.Count; i++)
                    {
                        LevelBlock tile = Build<LevelBlock>("level" + (i + 1));
                        tile.transform.SetParent(map.ScrollContent, false);
                        // One tile per level row, 300 apart on x: with six levels, level1 to
                        // level6 sit at 0 to 1500.
                        tile.transform.localPosition = new Vector3(300 * i, 0, 0);
                        tile.gameObject.SetActive(true);
                    }
                });
                break;
            case "shop":
                Spawn<shopPanel>(Spawn<SceneShop>().UIRoot, shop =>
                {
                    // The tab scripts are added onto the objects made for the shop's fields,
                    // before the shop is activated.
                    Fit<BowPanel>(shop.BowPanel);
                    Fit<ArrowPanel>(shop.ArrowPanel);
                    Fit<HeroPanel>(shop.HeroPanel);
                });
                break;
            case "game":
                Spawn<SceneBattle>(null, battle =>
                {
                    battle.LookCamera.gameObject.AddComponent<Camera>();
                    // MainCamera is the tag Unity's Camera.main looks for.
                    battle.LookCamera.tag = "MainCamera";
                });
                break;
        }
    }

    private static string FindStreamingAssets()
    {
        // Walks up from the test binaries' folder to the first one holding
        // StreamingAssets/Archery_config.sqlite.
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (File.Exists(Path.Combine(dir.FullName, "StreamingAssets", "Archery_config.sqlite")))
            {
                return Path.Combine(dir.FullName, "StreamingAssets");
            }
        }
        throw new DirectoryNotFoundException("StreamingAssets");
    }
}
