/*
 * Sets the Parse application ID and .NET key on the base initializer before calling its Awake.
 */
using UnityEngine;
using Parse;

public class GameParseAPI : ParseInitializeBehaviour {

	public override void Awake()
	{
		applicationID = "YOUR_PARSE_APPLICATION_ID";
		dotnetKey = "YOUR_PARSE_DOTNET_KEY";
		base.Awake();
	}
}
