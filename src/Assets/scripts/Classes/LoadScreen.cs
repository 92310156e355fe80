/// <summary>
/// Screen that shows during level and app load - Just uses some UI that lives on the HUD prefab
/// </summary>
public class LoadScreen : ScreenBase
{
}
