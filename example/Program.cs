// The start. Unity can't run here, so this plays Unity's player on the stand-in engine, and no more:
// it loads scene 0 (SceneInit with its UIRoot), creates each scene's root object with its scene
// script when that scene is loaded, and runs frames until the start scene is reached. Then it prints
// what the game holds. Usage: dotnet run --project example [-- <save folder>]; the update server's
// address is read from ARCHERY_UPDATE_SERVER, by default the stand-in server's (http://127.0.0.1:8765).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string saves = args.Length > 0
            ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "archery");
        Directory.CreateDirectory(saves);
        Host.SetPaths(FindStreamingAssets(), Path.GetFullPath(saves));
        UpdateConfig.Server = Environment.GetEnvironmentVariable("ARCHERY_UPDATE_SERVER") ?? "http://127.0.0.1:8765";

        SceneManager.sceneLoaded += (scene, mode) => CreateScene(scene.name);
        SceneManager.LoadScene("init");
        for (int frame = 0; SceneManager.GetActiveScene().name != "start"; frame++)
        {
            if (frame >= 300)
            {
                Console.Error.WriteLine("The start scene was not reached after 5 s of game time (scene: '"
                    + SceneManager.GetActiveScene().name + "').");
                return 1;
            }
            Host.Frame(1 / 60f);
        }
        // As the player keeps running, 2 s of frames at its pace let the data update be answered.
        for (int frame = 0; frame < 120; frame++)
        {
            Host.Frame(1 / 60f);
            Thread.Sleep(1000 / 60);
        }

        GameData data = GameData.GetInstance();
        UserData user = UserData.GetInstance();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Tables: " + data.levelsData.Count + " levels, " + data.bowData.Count + " bows, "
            + data.arrowData.Count + " arrows, " + data.HeroData.Count + " heroes, " + data.SignData.Count
            + " sign days, " + data.MissionData.Count + " missions");
        Console.WriteLine("Player: " + user.GetCoin() + " coins, bow " + user.GetEquipBow() + ", arrow "
            + user.GetEquipArrow() + ", hero " + user.GetEquipHero() + ", latest level " + user.GetLatestLevel()
            + ", signed today: " + (user.IsSignToday() ? "yes" : "no"));
        Console.WriteLine("Data version " + DataUpdater.GetInstance().GetLocalVersion() + ", sign-in coins by day: "
            + string.Join(", ", data.SignData.Values.Select(day => day.coin)));
        Console.WriteLine("Saved in: " + Application.persistentDataPath);
        return 0;
    }

    /// <summary>What Unity loads for a scene: its root object with the scene script (and its UIRoot).</summary>
    private static void CreateScene(string sceneName)
    {
        GameObject root = new GameObject(sceneName);
        root.SetActive(false);
        switch (sceneName)
        {
            case "init":
                root.AddComponent<SceneInit>().UIRoot = CreateUIRoot(root);
                break;
            case "loading":
                root.AddComponent<SceneLoading>();
                break;
            case "start":
                root.AddComponent<SceneStart>().UIRoot = CreateUIRoot(root);
                break;
        }
        root.SetActive(true);
    }

    private static Transform CreateUIRoot(GameObject root)
    {
        GameObject ui = new GameObject("UIRoot", typeof(RectTransform));
        ui.transform.SetParent(root.transform, false);
        return ui.transform;
    }

    /// <summary>The repository's StreamingAssets folder, found upwards from the program.</summary>
    private static string FindStreamingAssets()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "StreamingAssets");
            if (File.Exists(Path.Combine(candidate, "Archery_config.sqlite")))
            {
                return candidate;
            }
        }
        throw new DirectoryNotFoundException("StreamingAssets with Archery_config.sqlite not found above "
            + AppContext.BaseDirectory);
    }
}
