/*
 * Loads tuning data, audio definitions and then the local player save, keeps that save on disk
 * with a backup copy, and attaches a Parse user after login. The constructor starts
 * InitialTuningDataLoad on the given MonoBehaviour. It fetches the tuning bag and then the audio
 * list through the base Get, waiting a frame at a time for each token. It then runs
 * InitializeLocalPlayer, and only after that sets Initialized. Every save goes through
 * WriteSaveToDisk, which writes the main file and then copies it to the backup under a lock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Debug = UnityEngine.Debug;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Parse;
using LansaLix.Audio;

namespace LansaLix.FileSystem
{
	public class GameDataManager : DataManager
	{
		//
		// begin data manager interface
		//

		public event EventHandler CriticalPlayerDataUpdate;

		public GameDataManager(MonoBehaviour coroutineContainer) : base(coroutineContainer)
		{
			LogVerbose("Constructor");
			// The backup p.bak sits beside this file in the same persistent data folder.
			_localPlayerSavePath = Application.persistentDataPath + "/p.dat";

			Initialized = false;
			// Without a container no load is started, so Initialized stays false unless it is set
			// from outside.
			if (coroutineContainer != null)
			{
				coroutineContainer.StartCoroutine(InitialTuningDataLoad());
			}
		}

		public PlayerData LocalPlayerData { get; private set; }
		public TuningBag TuningBag { get; private set; }
		public CurrencyTuningData CurrencyData { get; private set; }
		public LevelDigest LevelDigest { get; private set; }
		public List<AudioGroup> AudioGroupDefinitions { get; private set; }
		public bool Initialized { get; set; }

		public IAsyncToken<List<AudioGroup>> GetAudioDefinitions()
		{
			return Get<List<AudioGroup>>(AudioDefinitionUri);
		}
		public string AudioDefinitionUri
		{
			get
			{
				return "{TuningData}/AudioDef.json";
			}
		}

		public void InitializeLocalPlayer()
		{
			LogVerbose("InitializeLocalPlayer()");

			// Reading tries three sources in turn: the file decoded with Rot47, the same text
			// parsed as plain JSON, and finally the backup copied over the main file and parsed as
			// plain JSON; if that last read throws, fresh data replaces it and the volume step
			// below is skipped.
			if (File.Exists(_localPlayerSavePath))
			{
				LogVerbose("InitializeLocalPlayer(): Reading data from local save file.");
				bool failure = false;
				string fileString = string.Empty;
				try
				{
					using (StreamReader sr = new StreamReader(_localPlayerSavePath))
					{
						fileString = sr.ReadToEnd();
						LocalPlayerData = JsonConvert.DeserializeObject<PlayerData>(SimpleCipher.Rot47(fileString));
					}
				}
				catch (Exception)
				{
					failure = true;
				}

				// Fall back to old method if we just failed to decode with the new one.
				
				if (failure)
				{
					try
					{
						LocalPlayerData = JsonConvert.DeserializeObject<PlayerData>(fileString);
						failure = false;
						LogVerbose("Successfully loaded old format save. It will be converted on next save.");
					}
					catch (Exception)
					{
						failure = true;
					}
				}


				// A file that parses to null, such as the JSON literal null, also counts as a
				// failure.
				if(LocalPlayerData == null)
				{
					failure = true;
				}

				if (failure)
				{
					LogVerbose("InitializeLocalPlayer(): Problem with main save, attempting to restore from back-up save.");
					string backupLocation = Application.persistentDataPath + "/p.bak";
					// With no backup present, the main file is read again unchanged as plain JSON.
					if (File.Exists(backupLocation))
					{
						File.Copy(backupLocation, _localPlayerSavePath, true);
					}

					try
					{
						using (StreamReader sr = new StreamReader(_localPlayerSavePath))
						{
							LocalPlayerData = JsonConvert.DeserializeObject<PlayerData>(sr.ReadToEnd());
						}
					}
					catch (Exception)
					{
						LogVerbose("InitializeLocalPlayer(): Catastrophic game load failure. Creating new save.");
						CreateNewPlayerData();
						return;
					}
				}

				LogVerbose("InitializeLocalPlayer(): Done parsing local save.");

				// Volume comes only from a loaded save: a muted group gets 0 and the other gets 1,
				// while new data created above leaves the volume as it was.
				MonoSingleton<AppConfig>.Instance.AudioSystem.SetVolume(VolumeGroup.SoundEffect, LocalPlayerData.MuteSfx ? 0.0f : 1.0f);
				MonoSingleton<AppConfig>.Instance.AudioSystem.SetVolume(VolumeGroup.Music, LocalPlayerData.MuteMusic ? 0.0f : 1.0f);
			}
			else
			{
				CreateNewPlayerData();
			}
		}

		public void ResetLocalPlayer()
		{
			LogVerbose("ResetLocalPlayer()");
			CreateNewPlayerData();
		}

		/// <summary>
		/// The write is synchronous, so the token has already succeeded when it is returned, and an
		/// exception from the write reaches the caller instead of failing the token.
		/// </summary>
		public IAsyncToken<bool> SaveLocalPlayer(bool onlyLocal = false)
		{
			LogVerbose("SaveLocalPlayer()");
			AsyncToken<bool> token = new AsyncToken<bool>();

			WriteSaveToDisk();
			token.Succeed(true);
			return token;
		}

		public IAsyncToken<PlayerData> ParseLogin(string username, string password)
		{
			LogVerbose("ParseLogin()");

			AsyncToken<PlayerData> token = new AsyncToken<PlayerData>();
			LogVerbose("ParseLogin(): Initiating Parseuser.LogInAsync() with username = " + username);
			// The continuation may run off the Unity main thread; UpdatePlayerDataWithUser pushes
			// its save and event onto the main thread, while the token is completed here directly.
			ParseUser.LogInAsync(username, password).ContinueWith(task =>
			{
				if (task.IsFaulted)
				{
					LogVerbose("ParseLogin(): Error in ParseUser.LogInAsync(): " + task.Exception);
					token.Fail(task.Exception);
				}
				else
				{
					LogVerbose("ParseLogin(): Success in ParseUser.LogInAsync()!");
					UpdatePlayerDataWithUser(task.Result);
					token.Succeed(LocalPlayerData);
				}
			});
			return token;
		}

		private void CreateNewPlayerData()
		{
			LogVerbose("CreateNewPlayerData()");
			// New data starts at MAX_LIVES (5) and is written at once, so a save file exists from
			// the first run.
			LocalPlayerData = new PlayerData();
			LocalPlayerData.Lives = PlayerData.MAX_LIVES;
			WriteSaveToDisk();
		}

		/// <summary>
		/// With no local data, the user gets new data and the critical event fires; otherwise only
		/// the user reference is swapped in, and the local progress is kept.
		/// </summary>
		private void UpdatePlayerDataWithUser(ParseUser newUser)
		{
			bool criticalChange = false;
			if (LocalPlayerData == null)
			{
				LogVerbose("UpdateLocalUser(): No local player data; creating new data.");
				LocalPlayerData = new PlayerData(newUser);
				criticalChange = true;
			}
			else
			{
				LogVerbose("UpdateLocalUser(): Existing local player data; merging.");
				LocalPlayerData.ParseUser = newUser;
			}

			// Both the save and the event are queued on the main thread, the save first.
			UnityMainThreadRunner.Run(() => { SaveLocalPlayer(); });

			if (criticalChange)
			{
				UnityMainThreadRunner.Run(OnCriticalPlayerDataUpdate);
			}
		}

		protected virtual void OnCriticalPlayerDataUpdate()
		{
			LogVerbose("OnCriticalPlayerDataUpdate");
			// Copying the handler to a local means a listener removed between the check and the
			// call cannot cause a null reference.
			var evt = CriticalPlayerDataUpdate;
			if (evt != null)
			{
				evt(this, null);
			}
		}

		private void WriteSaveToDisk()
		{
			// The lock keeps two saves from writing the file or the backup at the same time.
			lock(_threadLockForIO)
			{
				// Opening with append false empties the file before serializing; if serialization
				// throws, the rethrow skips the copy below, so p.bak still holds the last good
				// save.
				using(StreamWriter sw = new StreamWriter(_localPlayerSavePath, false))
				{
					try
					{
						string playerDataSerialized = JsonConvert.SerializeObject(LocalPlayerData);
						LogVerbose("WriteSaveToDisk() - SAVE OUTPUT STRING SERIALIZED - " + playerDataSerialized);
						sw.Write(playerDataSerialized);
					}
					catch (Exception ex)
					{
						LogVerbose("WriteSaveToDisk() - EXCEPTION - " + ex);
						throw;
					}
				}

				// The copy runs after the writer is disposed, so the backup gets the fully flushed
				// text.
				File.Copy(_localPlayerSavePath, Application.persistentDataPath + "/p.bak", true);
			}
		}

		/// <summary>
		/// Calls to this method are compiled away unless LANSALIX_DEVELOPMENT is defined; the
		/// thread ID shows whether a message came from a Parse continuation.
		/// </summary>
		[Conditional("LANSALIX_DEVELOPMENT")]
		private void LogVerbose(string message)
		{
			if (_logVerbose)
			{
				string formattedMessage = "[ " + Thread.CurrentThread.ManagedThreadId + "] GameDataManager: " + (message ?? "(null)");
				Debug.Log(formattedMessage);
			}
		}

		private IEnumerator InitialTuningDataLoad()
		{
			LogVerbose("InitialTuningDataLoad(): Loading tuning bag");
			// The tuning bag arrives as a raw string, and CurrencyData is built from the parsed
			// bag, so both are set together in the Ready callback.
			IAsyncToken<string> tuningBagToken = Get<string>("{TuningData}/TuningBag.json");
			tuningBagToken.Ready((result) =>
			{
				TuningBag = new TuningBag(result.Value);
				CurrencyData = new CurrencyTuningData(TuningBag);
			});
			// Each yield waits one frame; the audio load below starts only once this token is
			// ready.
			while (!tuningBagToken.IsReady)
			{
				yield return false;
			}

			LogVerbose("InitialTuningDataLoad(): Loading audio definitions");
			IAsyncToken<List<AudioGroup>> audioDefToken = GetAudioDefinitions();
			audioDefToken.Ready((result) =>
			{
				AudioGroupDefinitions = result.Value;
			});
			while (!audioDefToken.IsReady)
			{
				yield return false;
			}

			LogVerbose("InitialTuningDataLoad(): InitializeLocalPlayer");
			// The player save is read only after tuning and audio data are in place, and
			// Initialized turns true only after that.
			InitializeLocalPlayer();

			LogVerbose("InitialTuningDataLoad(): Initialization complete");
			Initialized = true;
		}

		//
		// end data manager interface
		//

		private string _localPlayerSavePath;
		private bool _logVerbose = true;
		/// <summary>
		/// Shared lock object for WriteSaveToDisk.
		/// </summary>
		private object _threadLockForIO = new object();
	}
};
