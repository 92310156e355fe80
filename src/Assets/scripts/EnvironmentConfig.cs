/// <summary>
/// Holds compile-time string constants for the Parse, Flurry and Facebook settings; callers embed
/// const values, so changing one needs a rebuild.
/// </summary>
public class EnvironmentConfig
{
	#region Parse Service
	public const string ParseApplicationId = "YOUR_PARSE_APPLICATION_ID";
	public const string ParseDotnetKey = "YOUR_PARSE_DOTNET_KEY";
	#endregion

	#region Flurry
	public const string FlurryAPIKey = "???";
	#endregion

	#region Facebook
	public const string FacebookNamespace = "???";
	#endregion
}
