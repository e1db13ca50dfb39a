/*
 * Checks that the game boots from its bundled config data, downloads newer data from an update
 * server, and loads that saved data on the next boot. Serve writes a manifest with a version and a
 * database into a temp folder, serves them and points UpdateConfig.Server there while the test
 * runs. Afterwards it restores the address, the saved database and the manifest, then reloads
 * GameData. Boot restarts from the init scene, and Download steps frames until a condition holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UpdateTests
{
    /// <summary>
    /// Bundled and saved data share one base name; callers append .sqlite for the unpacked database
    /// and .db for the downloaded one.
    /// </summary>
    public static readonly string Bundled = Path.Combine(GameHost.StreamingAssets, "Archery_config");

    public static string Saved
    {
        get { return Path.Combine(Application.persistentDataPath, "Archery_config"); }
    }

    public static string Manifest
    {
        get { return Path.Combine(Application.persistentDataPath, "manifest.json"); }
    }

    [Fact]
    public void ConfigDataUpdate_TheBootUnpacksTheBundledDataDownloadsTheServersNewerDataAndTheNextBootKeepsIt()
    {
        // Newer data: sign-in day 3 pays 777 coins instead of 40.
        byte[] served = File.ReadAllBytes(Path.Combine(GameHost.StreamingAssets, "..", "tests", "data", "Archery_config.db"));
        Serve(101, served, () =>
        {
            DataUpdater updater = DataUpdater.GetInstance();
            // With no manifest and an empty saved database, the first boot must use the bundled
            // data, which pays 40 on day 3.
            File.Delete(Manifest);
            File.WriteAllBytes(Saved + ".sqlite", new byte[0]);
            Boot();
            Assert.Equal(40, GameData.GetInstance().SignData[3].coin);

            Download(() => File.Exists(Saved + ".db") && File.ReadAllBytes(Saved + ".db").SequenceEqual(served));
            Assert.Equal(101, updater.GetLocalVersion());

            // The next start of the game: GameData is created anew.
            typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Clearing serverVersionLoaded makes the second boot ask the server again, and
            // Download waits until it has answered.
            FieldInfo answered = typeof(DataUpdater).GetField("serverVersionLoaded", BindingFlags.NonPublic | BindingFlags.Instance);
            answered.SetValue(updater, false);
            Boot();
            Download(() => (bool)answered.GetValue(updater));
            Assert.Equal(777, GameData.GetInstance().SignData[3].coin);
            Assert.Equal(101, updater.GetLocalVersion());
        });
    }

    private static void Boot()
    {
        SceneManager.LoadScene("init");
        GameHost.Run(1 / 60f);
        GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "start");
    }

    internal static void Download(Func<bool> done)
    {
        GameHost.RunUntil(() =>
        {
            // The short sleep gives background download work time between frames; RunUntil gets 60
            // as its limit.
            Thread.Sleep(5);
            return done();
        }, 60);
    }

    internal static void Serve(int version, byte[] data, Action test)
    {
        string dir = Path.Combine(Path.GetTempPath(), "archery-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "manifest.json"), "{\"dataversion\": " + version + "}");
        File.WriteAllBytes(Path.Combine(dir, "Archery_config.db"), data);
        string address = UpdateConfig.Server;
        try
        {
            using (UpdateServer server = new UpdateServer(Path.Combine(dir, "manifest.json"), Path.Combine(dir, "Archery_config.db")))
            {
                UpdateConfig.Server = server.Address;
                test();
            }
        }
        finally
        {
            UpdateConfig.Server = address;
            // Copies the bundled database back over the saved one and reloads GameData, so later
            // tests see the bundled values.
            File.Copy(Bundled + ".sqlite", Saved + ".sqlite", true);
            File.Delete(Saved + ".db");
            File.Delete(Manifest);
            Directory.Delete(dir, true);
            GameData.GetInstance().GetData();
        }
    }
}
