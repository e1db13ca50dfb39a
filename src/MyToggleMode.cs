/// <summary>
/// Click: a click flips the toggle. Manual: a click leaves it to InitOn / InitOff.
/// </summary>
public enum MyToggleMode
{
    Click,
    Manual
}
