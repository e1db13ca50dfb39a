/*
 * Keeps a local SQLite data file in persistent storage in step with the build and a server.
 * BeginUpdateData first compares the data version in the persistent manifest with
 * UpdateConfig.Version. If the local copy is older, it installs the bundled LZMA-compressed .db as
 * .sqlite and copies the bundled manifest. It then starts GetServerVersion, which overwrites the
 * local manifest with the server's answer. If that answer carries a newer dataversion,
 * DownloadDBFile fetches and decompresses a fresh .db over the same .sqlite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SevenZip;
using SevenZip.Compression.LZMA;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DataUpdater : BaseAllSceneSingleton<DataUpdater>
{
    /// <summary>
    /// Holds the build version from Start until GetServerVersion replaces it with the server's
    /// dataversion, or resets it to the build version on a request error.
    /// </summary>
    private int serverVersion;
    /// <summary>
    /// Set to true when GetServerVersion finishes, whether the request succeeded or failed.
    /// </summary>
    private bool serverVersionLoaded;

    // Use this for initialization
    void Start()
    {
        serverVersion = UpdateConfig.Version;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void BeginUpdateData()
    {
        string sourceFirstPath = Path.Combine(Application.streamingAssetsPath, UpdateConfig.VersionFile);
        string dataNewPath = Path.Combine(Application.persistentDataPath, UpdateConfig.VersionFile);
        string firstDBSourcePath = Path.Combine(Application.streamingAssetsPath,
            UpdateConfig.DBFile + ".db");
        string DBNewPath = Path.Combine(Application.persistentDataPath, UpdateConfig.DBFile + ".db");
        // Example: on a first run there is no persistent manifest, so 0 < 100 and the bundled data
        // is installed. The manifest is copied last, so if copying or decompressing throws, the
        // version stays low and the next call retries.
        if (GetLocalVersion() < GetClientVersion())
        {
            //复制内置数据文件
            CopyFile(firstDBSourcePath, DBNewPath);
            //将数据文件解压到目标路径
            DecompressFileLZMA(DBNewPath,
                Path.Combine(Application.persistentDataPath, UpdateConfig.DBFile + ".sqlite"));
            //将原版本文件复制
            CopyFile(sourceFirstPath, dataNewPath);
        }
        // The server check always runs, even right after the bundled install, and reports the
        // local version that is current at this point.
        StartCoroutine(GetServerVersion());
    }

    /// <summary>
    /// Paths containing "://" are read through WWW, which blocks this call until the read
    /// completes. A failed read or a missing local source writes nothing and throws nothing.
    /// </summary>
    public void CopyFile(string sourcePath, string targetPath)
    {
        if (sourcePath.Contains("://"))
        {
            WWW www = new WWW(sourcePath);
            while (!www.isDone)
            {
            }

            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes(targetPath, www.bytes);
            }
        }
        else
        {
            if (File.Exists(sourcePath))
            {
                File.Copy(sourcePath, targetPath, true);
            }
        }
    }

    public int GetLocalVersion()
    {
        string targetPath = Path.Combine(Application.persistentDataPath, UpdateConfig.VersionFile);
        
        // A missing manifest counts as version 0, which forces the bundled install.
        if (!File.Exists(targetPath))
            return 0;
        
        return GetVersionFromFile(targetPath);
        
    }

    public int GetClientVersion()
    {
        return UpdateConfig.Version;
    }

    /// <summary>
    /// Reads the whole file as JSON and returns the integer stored under "dataversion".
    /// </summary>
    public int GetVersionFromFile(string s)
    {
        using (StreamReader reader = File.OpenText(s))
        {
            string dataAsJson = reader.ReadToEnd();
            MyJson.IJsonNode node = MyJson.Parse(dataAsJson);
            int ver = node.GetDictItem("dataversion").AsInt();
            return ver;
        }
    }

    public IEnumerator GetServerVersion()
    {
        string targetPath = Path.Combine(Application.persistentDataPath, UpdateConfig.VersionFile);

        WWW www = new WWW(GetUrl());

        // Wait for download to complete.
        yield return www;
        // After yielding the WWW object the download is already done; this loop only waits further
        // if it is not.
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.02f);
        }

        if (string.IsNullOrEmpty(www.error))
        {
            // The local version is read before the response overwrites the manifest, so the
            // comparison below uses the version held before this request.
            int localVersion = GetLocalVersion();
            File.WriteAllBytes(targetPath, www.bytes);
            serverVersion = GetVersionFromFile(targetPath);

            if (serverVersion > localVersion)
            {
                StartCoroutine(DownloadDBFile());
            }
        }
        else
        {
            // On error the local manifest is left untouched.
            serverVersion = UpdateConfig.Version;
        }

        serverVersionLoaded = true;
    }

    /// <summary>
    /// By the time this runs, GetServerVersion has already written the new manifest. On a download
    /// error, neither the .db nor the .sqlite is changed.
    /// </summary>
    public IEnumerator DownloadDBFile()
    {
        WWW www = new WWW(UpdateConfig.Server + "/" + UpdateConfig.DBFile + ".db");

        // Wait for download to complete.
        yield return www;
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.02f);
        }

        if (string.IsNullOrEmpty(www.error))
        {
            string targetDBPath = Path.Combine(Application.persistentDataPath, UpdateConfig.DBFile + ".db");
            File.WriteAllBytes(targetDBPath, www.bytes);
            //将数据文件解压到目标路径
            DecompressFileLZMA(targetDBPath, Path.Combine(Application.persistentDataPath, UpdateConfig.DBFile + ".sqlite"));
        }
    }

    private string GetUrl()
    {
        // The query carries the package name, a platform channel, a fixed versioncode of 100 and
        // the current local data version.
        return string.Format(UpdateConfig.Server + "/request.php?name=archeryclub" +
                             "&packagename={0}" +
                             "&chanal={1}" +
                             "&versioncode={2}" +
                             "&dataversion={3}",
            UpdateConfig.PackageName,
            GetChanal(),
            100,
            GetLocalVersion());
    }

    private string GetChanal()
    {
        // Every platform other than Android, including the editor, reports "ios".
        if (Application.platform == RuntimePlatform.Android)
            return "Google";
        else
            return "ios";
    }

    /// <summary>
    /// Expects the LZMA-alone layout: a 5-byte properties header, an 8-byte uncompressed length,
    /// then the compressed stream. The output file is created or truncated.
    /// </summary>
    private static void DecompressFileLZMA(string inFile, string outFile)
    {
        SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();

        using (FileStream input = new FileStream(inFile, FileMode.Open))
        using (FileStream output = new FileStream(outFile, FileMode.Create))
        {
            // Read the decoder properties
            byte[] properties = new byte[5];
            input.Read(properties, 0, 5);

            // Read in the decompress file size.
            byte[] fileLengthBytes = new byte[8];
            input.Read(fileLengthBytes, 0, 8);
            // BitConverter reads the length in the host's byte order.
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            decoder.SetDecoderProperties(properties);
            // Decoding starts at byte 13 and writes fileLength bytes to the output.
            decoder.Code(input, output, input.Length, fileLength, null);
            output.Flush();
            output.Close();
            input.Close();
        }
    }
}
