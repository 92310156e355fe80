/*
 * Drives the title screen and its sub-screens with Click and Press, checking
 * UIController.Instance.CurrentScreen and the files in the test's data folder mData. Press holds a
 * key for exactly one Engine.Step, then lets a simulated second pass so the screen change settles.
 * Calling Boot again within a test restarts the game on the same data folder, which is how saved
 * player data is checked to be read back.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The front end as a player meets it: started from "Boot" as the host does, each test with its own data folder.
public class FrontEndTests : GameSession
{
	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step();
		Input.SetKey(key, false);
		Engine.Run(1f);
	}

	static ScreenBase Screen()
	{
		return UIController.Instance.CurrentScreen;
	}

	[Fact]
	public void BootLeadsToTheTitleScreen()
	{
		Boot();

		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.IsType<TitleScreen>(Screen());
		Assert.False(UIController.Instance.LoadScreenVisible);
		Assert.Equal("GameControlStateFrontEnd", GameControl.Instance.CurrentStateName());
	}

	[Fact]
	public void PlayOpensTheAvatarChoice()
	{
		Boot();
		Click("Play");

		Assert.IsType<ChooseAvatarScreen>(Screen());
	}

	[Fact]
	public void ChosenAvatarIsSavedAndLevelOneStartsLoading()
	{
		Boot();
		Click("Play");
		Click("Female");
		Engine.Run(1f);

		// p.dat is the player save; the avatar is stored by name and is read back by the second
		// Boot below.
		Assert.Contains("\"Avatar\":\"Female\"", File.ReadAllText(Path.Combine(mData, "p.dat")));
		Assert.Equal("DemoLevel", Application.loadedLevelName);

		Boot();
		Assert.Equal(LansaLix.FileSystem.PlayerData.AvatarType.Female, AppConfig.Instance.DataManager.LocalPlayerData.Avatar);
	}

	[Fact]
	public void TheSavedLivesAreReadBackAndALostLevelCostsOne()
	{
		// A hand-written save with 3 lives; LoseLevel(1) then takes one, leaving 2.
		File.WriteAllText(Path.Combine(mData, "p.dat"), "{\"Lives\":3,\"Avatar\":\"Male\",\"MuteSfx\":false,\"MuteMusic\":false}");
		Boot();
		LansaLix.FileSystem.PlayerData player = AppConfig.Instance.DataManager.LocalPlayerData;
		Assert.Equal(3, player.Lives);

		player.LoseLevel(1);
		Assert.Equal(2, player.Lives);
	}

	[Fact]
	public async Task LeaderboardShowsTheStoredScoresAndDoneGoesBack()
	{
		Boot();
		Click("Leaderboard");
		Assert.IsType<HighScoreScreen>(Screen());
		// With no stored scores, the table has no first entry row.
		Assert.Null(GameObject.Find("Entry_1"));
		Click("Done");
		Assert.IsType<TitleScreen>(Screen());

		SimpleLeaderboard leaderboard = AppConfig.Instance.Leaderboard;
		await leaderboard.AddEntry(new SimpleLeaderboardEntry { Name = "ANNA", Score = 1200 });
		await leaderboard.AddEntry(new SimpleLeaderboardEntry { Name = "BOB", Score = 3400 });
		// The wait for IsReady lets the next visit show both entries, highest score first and with
		// a thousands separator.
		leaderboard.UpdateLeaderboard();
		SpinWait.SpinUntil(() => leaderboard.IsReady, 5000);
		Click("Leaderboard");

		Assert.Equal("BOB", GameObject.Find("Entry_1/Name").GetComponent<UILabel>().text);
		Assert.Equal("3,400", GameObject.Find("Entry_1/Score").GetComponent<UILabel>().text);
		Assert.Equal("ANNA", GameObject.Find("Entry_2/Name").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("Entry_3"));
	}

	[Fact]
	public void IdleTitleRunsTheAttractLoopAndAKeyReturns()
	{
		Boot();
		// Left idle, the title gives way to the high scores, shown without a Done button, then to
		// the character intro, and then back to the title. Each Run length carries past the next
		// switch. On the second visit to the high scores, a key press returns to the title.
		Engine.Run(7f);
		Assert.IsType<HighScoreScreen>(Screen());
		Assert.Null(GameObject.Find("Done"));
		Engine.Run(5f);
		Assert.IsType<CharacterIntroScreen>(Screen());
		Engine.Run(14f);
		Assert.IsType<TitleScreen>(Screen());

		Engine.Run(9f);
		Assert.IsType<HighScoreScreen>(Screen());
		Press(KeyCode.Space);
		Assert.IsType<TitleScreen>(Screen());
	}

	[Fact]
	public void EscapeOnASubScreenGoesBack()
	{
		Boot();
		Click("Leaderboard");
		Press(KeyCode.Escape);
		Assert.IsType<TitleScreen>(Screen());

		Click("Play");
		Press(KeyCode.Escape);
		Assert.IsType<TitleScreen>(Screen());
	}

	[Fact]
	public void MusicPlaysUnlessTheSaveMutesIt()
	{
		Boot();
		// After a normal boot the MatchQuestMenu source is playing; once the save sets MuteMusic
		// to true, a second Boot leaves the music component not playing.
		Assert.True(Engine.AllGameObjects.First(go => go.name == "MatchQuestMenu").GetComponent<AudioSource>().isPlaying);

		File.WriteAllText(Path.Combine(mData, "p.dat"), "{\"Lives\":5,\"Avatar\":\"Male\",\"MuteSfx\":false,\"MuteMusic\":true}");
		Boot();
		Assert.False(AudioMusicComponent.Instance.Playing);
	}
}
