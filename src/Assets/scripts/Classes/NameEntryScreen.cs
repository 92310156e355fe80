using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Screen for entering the player's name.
/// </summary>
public class NameEntryScreen : ScreenBase
{
	/// <summary>
	/// Reference to the player name entry as a UiLabel.
	/// </summary>
	[SerializeField]
	private UILabel _playerNameLabel;

	/// <summary>
	/// Reference to the keyboard root object.
	/// </summary>
	[SerializeField]
	private GameObject _keyboardRoot;

	/// <summary>
	/// Reference to the virtual keyboard key prefab.
	/// </summary>
	[SerializeField]
	private GameObject _virtualKeyboardKeyPrefab;

	/// <summary>
	/// A 10x3 array we use to map between the spatial grid of this keyboard's UI layout and in-game target selection.
	/// </summary>
	private GameObject[,] _keys = new GameObject[10, 3];

	/// <summary>
	/// Unity Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		int column = 0;
		int row = 0;
		
		for (int i = 65; i <= 90; i++)
		{
			string character = string.Format("{0}", (char)i);
			AddKey(character, column, row, (GameObject go) =>
				{
					AddText(character);
				});

			column++;

			if (column == 10)
			{
				column = 0;
				row++;
			}
		}

		AddKey(".", column, row, (GameObject go) =>
			{
				AddText (".");
			});

		column++;

		AddKey("SPACE", column, row, (GameObject go) =>
			{
				AddText (" ");
			});
		
		column++;

		AddKey("DEL", column, row, (GameObject go) =>
			{
				if (_playerNameLabel.text.Length > 0)
				{
					_playerNameLabel.text = _playerNameLabel.text.Substring(0, _playerNameLabel.text.Length - 1);
				}
			});

		column++;

		AddKey("END", column, row, (GameObject go) =>
			{
				string name = _playerNameLabel.text.TrimEnd(' ');
				if (name.Length > 0)
				{
					SimpleLeaderboardEntry entry = new SimpleLeaderboardEntry();
					entry.Score = GameControl.Score().CurrentScore();
					entry.Name = name;
					MonoSingleton<AppConfig>.Instance.Leaderboard.AddEntry(entry).ContinueWith((Task t) =>
					{
						// After we add the entry, update the leaderboard from serverside again so the names are verified online in the global leaderboard.
						UnityMainThreadRunner.Run(MonoSingleton<AppConfig>.Instance.Leaderboard.UpdateLeaderboard);
					});
				}

				MonoSingleton<UIController>.Instance.GetScreen<TitleScreen>().CanPlayTitleAudio = true;
				MonoSingleton<UIController>.Instance.ClearScreenStack(); 
				MonoSingleton<UIController>.Instance.GoToScreen<TitleScreen>(null); 
			});

		_keys[0, 0].GetComponent<UIKeyNavigation>().startsSelected = true;

		// iterate over 'em and contextualize them in space
		for (int x = 0; x < _keys.GetLength(0); x++) // the length for an array represents the size in each dimension of the array - this a 2D array which is what they call a matrix - so its rows and columns, we're mapping left/right/up/down on the UiKeyNavigation script on top of these.
		{
			for (int y = 0; y < _keys.GetLength(1); y++)
			{
				// Get our navigation component
				UIKeyNavigation nav = _keys[x, y].GetComponent<UIKeyNavigation>();

				// Based on where we are in the array, pull from it's shifted 1 left or 1 right
				nav.onLeft = (x == 0) ? _keys[_keys.GetLength(0) - 1, y] : _keys[x - 1, y];
				nav.onRight = (x == _keys.GetLength(0) - 1) ? _keys[0, y] : _keys[x + 1, y];

				// Same here for Up and Down
				nav.onUp = (y == 0) ? _keys[x, _keys.GetLength(1) - 1] : _keys[x, y - 1];
				nav.onDown = (y == _keys.GetLength(1) - 1) ? _keys[x, 0] : _keys[x, y + 1];
			}
		}
	}

	/// <summary>
	/// Adds a keyboard key with given settings, used above.
	/// </summary>
	private void AddKey(string text, int widthIndex, int heightIndex, UIEventListener.VoidDelegate callback)
	{
		GameObject key = LbUtil.AddChild(_keyboardRoot, _virtualKeyboardKeyPrefab);
		key.name = text;
		key.transform.FindChild("Label").GetComponent<UILabel>().text = text;
		key.transform.localPosition = new Vector3((widthIndex - 4) * 75, heightIndex * -75);

		_keys[widthIndex, heightIndex] = key;

		UIEventListener.Get(key).onClick += callback;
	}

	/// <summary>
	/// Enter this screen.
	/// </summary>
	/// <param name="context">The decoposable context parameter - see the ScreenContext class.</param>
	public override void EnterScreen(ScreenContext context)
	{
		base.EnterScreen(context);
		_playerNameLabel.text = string.Empty;
	}

	/// <summary>
	/// Safe add to the player's name (clip at twelve).
	/// </summary>
	/// <param name="text">Text to add.</param>
	private void AddText(string text)
	{
		if (_playerNameLabel.text.Length < 12)
		{ 
			_playerNameLabel.text += text;
		}
		
		_playerNameLabel.text = _playerNameLabel.text.Truncate(12);
	}
}
