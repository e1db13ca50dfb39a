using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class UpdateTests
{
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
    public void ConfigDataUpdate_UnpacksTheBundledDataThenDownloadsTheServersNewerData()
    {
        byte[] tables = File.ReadAllBytes(Bundled + ".sqlite");
        byte[] served = File.ReadAllBytes(Bundled + ".db");
        // The same data, with its size written in the header (bytes 5-12).
        BitConverter.GetBytes((long)tables.Length).CopyTo(served, 5);
        Serve(101, served, () =>
        {
            DataUpdater updater = DataUpdater.GetInstance();
            File.Delete(Manifest);
            File.WriteAllBytes(Saved + ".sqlite", new byte[0]);
            updater.BeginUpdateData();
            Assert.Equal(tables, File.ReadAllBytes(Saved + ".sqlite"));
            Assert.Equal(100, updater.GetLocalVersion());

            File.Delete(Saved + ".sqlite");
            Download(() => File.Exists(Saved + ".sqlite"));
            Assert.Equal(101, updater.GetLocalVersion());
            Assert.Equal(served, File.ReadAllBytes(Saved + ".db"));
            Assert.Equal(tables, File.ReadAllBytes(Saved + ".sqlite"));
        });
    }

    internal static void Download(Func<bool> done)
    {
        GameHost.RunUntil(() =>
        {
            Thread.Sleep(5);
            return done();
        }, 60);
    }

    internal static void Serve(int version, byte[] data, Action test)
    {
        string dir = Path.Combine(Path.GetTempPath(), "archery-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "manifest.json"), "{\"dataversion\": " + version + "}");
        File.WriteAllBytes(Path.Combine(dir, "data.db"), data);
        string address = UpdateConfig.Server;
        try
        {
            using (UpdateServer server = new UpdateServer(Path.Combine(dir, "manifest.json"), Path.Combine(dir, "data.db")))
            {
                UpdateConfig.Server = server.Address;
                test();
            }
        }
        finally
        {
            UpdateConfig.Server = address;
            File.Copy(Bundled + ".sqlite", Saved + ".sqlite", true);
            File.Delete(Saved + ".db");
            File.Delete(Manifest);
            Directory.Delete(dir, true);
        }
    }
}
