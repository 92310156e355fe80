using System;
using System.Linq;
using System.Collections.Generic;
using LansaLix;
using UnityEngine;

/// <summary>
/// Simple Widget that just displays Smack Talk
/// </summary>
public class SmackTalkWidget : WidgetBase, ILbEventListener
{
	[SerializeField]
	private UILabel _smackTalkText;

	[SerializeField]
	private UISpriteAnimation _faceSpriteAnimation;

	private readonly List<Pair<int, int>> _smacktalkIndicesUsed = new List<Pair<int, int>>(); // This list keeps track of smacktalk that's used for display on the in-game HUD. it resets itself on a loadlevel command or once all are used
	
	/// <summary>
	/// Face sprite suffixes for each smack talk combination.
	/// </summary>
	private readonly string[,] _smackTalkFaceIndex = 
	{
		{ "A", "E", "E" },
		{ "E", "B", "D" },
		{ "A", "C", "E" },
	};

	/// <summary>
	/// Unity Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Registers for LoadLevel so the used-pair list restarts each level.
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.LoadLevel);
	}

	/// <summary>
	/// Shows the widget to display a random piece of smack talk.
	/// </summary>
	public float ShowAndReturnTime()
	{
		MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Taunt");

		// generate a sentence structure
		Pair<int, int> smackTalk = new Pair<int, int>(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(1, 4));

		// Length counts all nine cells of the 3x3 array, one per pair; clearing once all are used
		// keeps the reroll loop below from spinning forever.
		if (_smacktalkIndicesUsed.Count == _smackTalkFaceIndex.Length)
		{
			_smacktalkIndicesUsed.Clear();
		}

		// Rerolls until the pair is unused; Range(1, 4) on ints yields 1 to 3, so nine pairs
		// exist.
		while(!_smacktalkIndicesUsed.All(t => t.First != smackTalk.First || t.Second != smackTalk.Second))
		{
			smackTalk = new Pair<int, int>(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(1, 4));
		}

		_smacktalkIndicesUsed.Add(smackTalk);

		// Pair values are 1-based, array indices 0-based.
		_faceSpriteAnimation.namePrefix = "SmackTalkHead_" + _smackTalkFaceIndex[smackTalk.First - 1, smackTalk.Second - 1];
		_faceSpriteAnimation.Reset();
		
		_smackTalkText.text = Localization.Get(string.Format("TXTID_SMACK_TALK_{0}_{1}", smackTalk.First, smackTalk.Second));
		float smackTalkLength = MonoSingleton<AppConfig>.Instance.AudioSystem.Play(string.Format("VO_{0}_{1}", smackTalk.First, smackTalk.Second)).clip.length;

		Show();

		// Adds one second of padding after the voice clip ends.
		return smackTalkLength + 1.0f;
	}

	/// <summary>
	/// Responds to system events.
	/// </summary>
	/// <param name="id">the event which has happened.</param>
	/// <param name="data">the object which contains any data about the event.</param>
	/// <returns>Whether or not the event has been successfully handled in this method.</returns>
	public bool NotifyEvent(LbEventID id, LbEventData data)
	{
		if (id == LbEventID.LoadLevel)
		{
			_smacktalkIndicesUsed.Clear();
		}

		return false;
	}
}
