/// <summary>
/// A tip queued by TipsManager and sent with Msg_Tips.
/// </summary>
public class TipInfo
{
}
