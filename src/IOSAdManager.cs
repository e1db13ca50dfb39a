/// <summary>
/// Receives the iOS ad service's reports; each flag stays false until the service reports an ad.
/// </summary>
public class IOSAdManager : BaseAllSceneSingleton<IOSAdManager>
{
    public bool hasGiftAd;
    public bool hasVideo;
    public bool hasNative;
}
