/*
 * Holds one player's saved state. Lives and Avatar live in a private key-value dictionary and
 * reach the JSON save through their public properties. The Parse user and the front-end flag are
 * kept out of the JSON with JsonIgnore. Reading a missing key stores its default, and setting
 * Lives clamps the value and broadcasts any change.
 */
using System;
using System.Collections.Generic;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Parse;
using UnityEngine;

namespace LansaLix.FileSystem
{
	public class PlayerData
	{
		public static readonly TimeSpan INVITE_NAG_TIME = TimeSpan.FromHours(24);
		public const ActorAbilityType GLOBAL_TOOL = ActorAbilityType.GateKey;
		public const int GATE_TICKET_UNLOCK_COUNT = 3;
		public const int MAX_LIVES = 5;
		public const int STARTING_CURRENCY = 0;

		public enum AvatarType
		{
			Unspecified = 0,

			Male = 1,
			Female = 2
		}

		public PlayerData()
		{
			// The flag is not saved, so each instance starts with it true.
			HasBeenToFrontEndOrInterstitial = true;
		}

		public PlayerData(ParseUser user)
		{
			_parseUser = user;
			HasBeenToFrontEndOrInterstitial = true;
		}

		[JsonIgnore]
		public ParseUser ParseUser
		{
			get { return _parseUser; }
			set { _parseUser = value; }
		}

		[JsonIgnore]
		public bool HasBeenToFrontEndOrInterstitial { get; set; }

		public int Lives
		{
			get
			{
				return GetValue("Lives", MAX_LIVES);
			}

			set
			{
				int priorLives = Lives;
				// Clamped to 0..MaxLives: with 5 lives, setting 7 stores 5 and sends no event,
				// while setting 4 stores 4 and broadcasts 4.
				SetValue("Lives", Mathf.Clamp(value, 0, MaxLives));
				if (priorLives != Lives && MonoSingleton<LbEventSys>.Instance != null)
				{
					MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.PlayerLivesChanged, Lives, 0);
				}

			}
		}

		[JsonIgnore]
		public int MaxLives
		{
			get { return PlayerData.MAX_LIVES; }
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public AvatarType Avatar
		{
			// Stored as an int under "AvatarType", while StringEnumConverter writes the name, such
			// as Female, to JSON.
			get { return (AvatarType)GetValue("AvatarType", (int)AvatarType.Unspecified); }
			set { SetValue("AvatarType", (int)value); }
		}

		public bool MuteSfx
		{
			get;
			set;
		}

		public bool MuteMusic
		{
			get;
			set;
		}
		// Parse user object that can be nullptr if we're running in offline mode.
		private ParseUser _parseUser;

		// dictionary mapping string keys to values stored in generic objects.
		private readonly Dictionary<string, object> _dataDictionary = new Dictionary<string, object>();

		public void Update()
		{
		}

		public bool CompletedLevel(int levelIndex, int score)
		{
			return false;
		}

		public void LoseLevel(int levelIndex)
		{
			// Decrementing through the setter applies the clamp and the event, so at 0 lives the
			// count stays 0.
			--Lives;
		}

		/// <summary>
		/// A missing key gets the default written into the dictionary, so the first read also
		/// records it; the cast expects the stored object to be exactly T.
		/// </summary>
		private T GetValue<T>(string key, T defaultValue)
		{
			if (_dataDictionary.ContainsKey(key))
			{
				return (T)_dataDictionary[key];
			}
			else
			{
				_dataDictionary[key] = defaultValue;
				return defaultValue;
			}
		}

		private void SetValue(string key, object value)
		{
			_dataDictionary[key] = value;
		}
	}
}
