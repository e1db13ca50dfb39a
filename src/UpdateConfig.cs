/*
 * Holds the static settings shared by DataUpdater: the manifest and database file names, package
 * name, build data version and server base URL.
 */
using UnityEngine;

public class UpdateConfig
{

    public static readonly string VersionFile = "manifest.json";

    public static readonly string DBFile = "Archery_config";

    public static readonly string PackageName = "com.soltalia.shooting.archery.free";

    /// <summary>
    /// The data version bundled with this build, compared against the version in the persistent
    /// manifest.
    /// </summary>
    public static int Version = 100;

    public static string Server = "http://203.0.113.15";
}
