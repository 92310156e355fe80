/// <summary>
/// String constants naming button groups; the private constructor blocks instantiation.
/// </summary>
public class UIButtonGroups
{
    public const string HUD = "Button_HUD";
    public const string Map = "Button_Map";

    private UIButtonGroups()
    {
    }
}
