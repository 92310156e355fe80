using System;
using System.IO;
using System.Linq;
using UnityEngine;

// A test of the game as a player meets it: its own data folder, booted as the host does.
public abstract class GameSession : IDisposable
{
	/// <summary>
	/// A new Guid per instance gives each test its own folder. xUnit builds one instance per test.
	/// </summary>
	protected readonly string mData = Path.Combine(Path.GetTempPath(), "ralrafen-test-" + Guid.NewGuid().ToString("N"));

	protected GameSession()
	{
		Directory.CreateDirectory(mData);
		// This is set before any Boot, so the saves the booted game writes land in this folder.
		Environment.SetEnvironmentVariable("RALRAFEN_DATA", mData);
	}

	public virtual void Dispose()
	{
		// The delete is recursive, so the saves the game wrote go with the folder.
		Directory.Delete(mData, true);
	}

	// A fresh start, as a new process: the engine's world and the state factory (other tests register their own states).
	protected static void Boot(bool touch = false)
	{
		Engine.Reset();
		// The touch setting is chosen before the Boot scene loads.
		Input.touchSupported = touch;
		LbStateMachine.Factory = new LbStateFactory();
		Scenes.Register();
		Application.LoadLevel("Boot");
		// Three seconds is enough for Boot to reach the title screen.
		Engine.Run(3f);
	}

	protected static void Click(string name, float seconds = 1f)
	{
		// Only an active object is taken, and First throws if none of that name is active.
		Engine.AllGameObjects.First(go => go.name == name && go.activeInHierarchy).SendMessage("OnClick");
		Engine.Run(seconds);
	}
}
