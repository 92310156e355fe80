/*
 * Registers the SimpleLeaderboardEntry subclass with Parse when this component wakes.
 */
using Parse;
using UnityEngine;


public class ExtraParseInitialization : MonoBehaviour {

	void Awake()
	{
		ParseObject.RegisterSubclass<SimpleLeaderboardEntry>();
	}
}
