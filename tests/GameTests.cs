/*
 * The tests drive the scene from Game.Build only through Game.Run commands and direct field
 * access, then check objects found by name, universo's statics and the text the game printed. The
 * constructor resets all shared state before each test: it captures the console, deletes the saved
 * prefs file and allows sign-in again. Every game object lives in one static scene list, and
 * universo keeps its state in statics, so the assembly attribute turns off parallel runs.
 * Otherwise two tests would build and play the same scene at once.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that the start builds, through the start's own commands.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Each Console.WriteLine lands here, including the ad, sound and leaderboard lines from the
	/// stubs and the screen that every Run prints. The asserts search this text.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	universo game;

	/// <summary>
	/// xUnit builds a new instance for each test. The prefs file must be deleted before Build, so
	/// no highscore carries over between tests. The refuseSignIn flag is static and would otherwise
	/// stay set after the leaderboard test.
	/// </summary>
	public GameTests()
	{
		Console.SetOut(output);
		File.Delete("PlayerPrefs.txt");
		PlayGamesPlatform.refuseSignIn = false;
		game = Game.Build();
	}

	/// <summary>
	/// This throws if a name matches no object, or if the object has no renderer or sprite. That
	/// makes a misspelled name fail loudly.
	/// </summary>
	static string Sprites(string names) => string.Join(" ", names.Split(' ').Select(n => Game.Find(n).GetComponent<SpriteRenderer>().sprite.name));
	static bool Shown(string names) => names.Split(' ').All(n => Game.Find(n).activeSelf);
	static bool Hidden(string names) => names.Split(' ').All(n => !Game.Find(n).activeSelf);
	/// <summary>
	/// Build tags each prefab "Clone" but takes it out of the scene, so only clones made by
	/// Instantiate, which copies the tag, are counted here.
	/// </summary>
	static GameObject[] Clones() => GameObject.FindGameObjectsWithTag("Clone");

	/// <summary>
	/// The one-second wait matches Main, because the home menu takes no taps until it has slid in.
	/// The tap turns the button's world position into screen pixels.
	/// </summary>
	static void Play(string button = "boton_play")
	{
		Game.Run("wait 1");
		Game.Run("tap " + button);
	}

	/// <summary>
	/// Run's "set" command converts the text to the field's type, so "true" becomes a bool. "wait
	/// 0.02" rounds 0.02 × 60 = 1.2 down to a single frame.
	/// </summary>
	static void GameOver(int puntaje)
	{
		Game.Run("set puntaje " + puntaje);
		Game.Run("set gameOver true");
		Game.Run("wait 0.02");
	}

	[Fact]
	public void StartShowsTheSavedHighScoreOnHome()
	{
		PlayerPrefs.SetInt("highscore", 274);
		// A single frame lets Start read the saved score.
		Game.Run("wait 0.02");
		Assert.Equal("dosA sieteA cuatroA", Sprites("centenaHome decenaHome unidadHome"));
		Assert.True(Shown("home centenaHome boton_play") && Hidden("eddie"));
		Assert.Contains("interstitial cached", output.ToString());

		File.Delete("PlayerPrefs.txt");
		Game.Build();
		Game.Run("wait 0.02");
		Assert.Equal("ceroA ceroA", Sprites("decenaHome unidadHome"));
		Assert.True(Hidden("centenaHome"));
	}

	[Fact]
	public void HomeSlidesIn()
	{
		Game.Run("wait 0.4");
		// 0.4 s is 24 frames, so the menu should be partway in.
		Assert.InRange(game.home.localPosition.y, 0.1f, 9.9f);
		Assert.InRange(game.unidadHome.transform.localPosition.y, -9.9f, -4f);
		Game.Run("wait 0.5");
		Assert.Equal(0f, game.home.localPosition.y);
		// The last argument compares to four decimal places.
		Assert.Equal(-3.91f, game.decenaHome.transform.localPosition.y, 4);
	}

	[Fact]
	public void DodgePromptFadesOutAfterPlay()
	{
		Play();
		Assert.True(Shown("dodge"));
		// 1.1 s is 66 frames and the prompt still shows. One frame more and it must be gone.
		Game.Run("wait 1.1");
		Assert.True(Shown("dodge"));
		Game.Run("wait 0.02");
		Assert.True(Hidden("dodge"));
	}

	[Fact]
	public void PlayAfterGameOverStartsANewRun()
	{
		Vector2 floor = game.piso1.position, background = game.bck1.position;
		Play();
		Game.Run("wait 3.1");
		// A moment of dying leaves the player dead. The test then moves eddie to the top lane and
		// turns off his collider, so the replay tap has to restore every one of these.
		Game.Run("set dying true");
		Game.Run("wait 0.1");
		Game.Run("set dying false");
		game.eddie.position = new Vector2(-5, 4.36f);
		game.eddie.GetComponent<CircleCollider2D>().enabled = false;
		GameOver(7);
		// Clearing the output makes the "sound played" check apply only to the replay tap.
		output.GetStringBuilder().Clear();

		Game.Run("tap boton_play_gameover");
		Assert.Equal(0, universo.puntaje);
		Assert.Empty(Clones());
		Assert.Equal(floor.x, game.piso1.GetComponent<MovingParallax>().position.x);
		Assert.Equal(background.x, game.bck1.position.x);
		PlayerController2 player = game.eddie.GetComponent<PlayerController2>();
		Assert.Equal(PlayerState.BOTTOM, player.state);
		Assert.Equal(1.66f, game.eddie.position.y);
		Assert.False(game.eddie.GetComponent<Animator>().GetBool("dead"));
		Assert.True(game.eddie.GetComponent<CircleCollider2D>().enabled);
		Assert.True(Hidden("home gameover boton_play boton_play_gameover boton_home boton_leaderboard boton_leaderboard_gameover"));
		Assert.True(Shown("decena unidad"));
		Assert.Equal(2.4f * universo.conversor, universo.speed);
		Assert.Contains("sound played", output.ToString());
	}

	[Fact]
	public void ScoreShowsInTheDigits()
	{
		Play();
		Game.Run("set puntaje 42");
		Game.Run("wait 0.02");
		Assert.Equal("cuatro dos", Sprites("decena unidad"));
		Assert.True(Hidden("centena"));
		Game.Run("set puntaje 274");
		Game.Run("wait 0.02");
		Assert.Equal("dos siete cuatro", Sprites("centena decena unidad"));
		Assert.True(Shown("centena"));
		GameOver(274);
		Assert.True(Hidden("centena"));
	}

	[Fact]
	public void BoarsSpawnThreeSecondsAfterPlayUpToTwo()
	{
		Play();
		Game.Run("wait 2.9");
		Assert.Empty(Clones());
		Game.Run("wait 0.2");
		Vector3 boar = Assert.Single(Clones()).transform.position;
		// 3.1 s after Play gives one boar at the spawn x, in either the bottom lane or the top
		// lane.
		Assert.Equal(12.35f, boar.x);
		Assert.Contains(boar.y, new[] { 1.66f, 4.36f });
		Assert.Equal(1, universo.numEnemigosPantalla);

		GameOver(0);
		// With two enemies counted on screen, no boar appears even though spawnCall is set. Once
		// the count falls to 0, one appears on the next frame.
		Game.Run("set numEnemigosPantalla 2");
		Play("boton_play_gameover");
		Game.Run("wait 3.1");
		Assert.Empty(Clones());
		Assert.True(universo.spawnCall);
		Game.Run("set numEnemigosPantalla 0");
		Game.Run("wait 0.02");
		Assert.Single(Clones());
	}

	[Fact]
	public void DyingHoldsThePlayerDead()
	{
		Play();
		Game.Run("set dying true");
		game.eddie.GetComponent<PlayerController2>().state = PlayerState.TOP;
		Game.Run("wait 0.05");
		Assert.Equal(PlayerState.DEAD, game.eddie.GetComponent<PlayerController2>().state);
		Assert.True(game.eddie.GetComponent<Animator>().GetBool("dead"));
	}

	[Fact]
	public void GameOverShowsScoresAndSavesOnlyABeatenHighScore()
	{
		Play();
		GameOver(12);
		Assert.False(universo.jugando || universo.gameOver);
		Assert.True(Shown("gameover boton_play_gameover boton_home boton_leaderboard_gameover"));
		Assert.Equal("unoA dosA unoA dosA", Sprites("decenaA unidadA decenaH unidadH"));
		Assert.Equal(12, PlayerPrefs.GetInt("highscore"));
		Assert.Equal(0f, universo.speed);
		float floor = game.piso1.position.x;
		// 0.5 s is 30 frames at speed 0, so the floor must not move.
		Game.Run("wait 0.5");
		Assert.Equal(floor, game.piso1.position.x);

		Play("boton_play_gameover");
		GameOver(5);
		Assert.Equal("ceroA cincoA unoA dosA", Sprites("decenaA unidadA decenaH unidadH"));
		Assert.Equal(12, PlayerPrefs.GetInt("highscore"));
		Game.Run("tap boton_leaderboard_gameover");
		// The stub board prints each id with its best score, so the earlier 12 is listed, not 5.
		Assert.Contains("LEADERBOARD_ID 12", output.ToString());

		int ads = 0;
		// Across 30 game overs, the test expects some interstitials but not one on every round.
		for (int i = 0; i < 30; i++) {
			output.GetStringBuilder().Clear();
			Game.Run("tap boton_play_gameover");
			GameOver(1);
			ads += output.ToString().Contains("interstitial shown") ? 1 : 0;
		}
		Assert.InRange(ads, 1, 29);
	}

	[Fact]
	public void HomeBringsBackTheMenuWithTheSavedHighScore()
	{
		Play();
		GameOver(274);
		Game.Run("tap boton_home");
		Assert.True(Hidden("gameover boton_home boton_play_gameover centenaA decenaA unidadA centenaH decenaH unidadH"));
		Assert.True(Shown("home boton_play boton_leaderboard centenaHome decenaHome unidadHome"));
		Assert.Equal("dosA sieteA cuatroA", Sprites("centenaHome decenaHome unidadHome"));
		Assert.Equal(10f, game.home.localPosition.y);
		Assert.Equal(2.4f * universo.conversor, universo.speed);
		Game.Run("wait 1");
		Assert.Equal(0f, game.home.localPosition.y);
	}

	[Fact]
	public void TutorialPagesThroughAndBack()
	{
		Game.Run("wait 1");
		Game.Run("tap boton_tutorial");
		Assert.True(Shown("tut1") && Hidden("tut2 boton_play boton_tutorial decenaHome unidadHome"));
		// Screen pixel (0, 0) maps to world (-640 × 10/720, -360 × 10/720) ≈ (-8.89, -5). That
		// point hits no button, so it counts as a tap on the page.
		Game.Run("tap 0 0");
		Assert.True(Shown("tut2") && Hidden("tut1"));
		Game.Run("tap 0 0");
		Assert.True(Hidden("tut1 tut2") && Shown("boton_play boton_tutorial boton_leaderboard decenaHome unidadHome"));
	}

	[Fact]
	public void LeaderboardShowsWhenSignedInElseSignsInAgain()
	{
		PlayGamesPlatform.refuseSignIn = true;
		Play();
		GameOver(7);
		Game.Run("tap boton_leaderboard_gameover");
		Assert.DoesNotContain("leaderboard:", output.ToString());

		PlayGamesPlatform.refuseSignIn = false;
		Game.Run("tap boton_leaderboard_gameover");
		Game.Run("tap boton_leaderboard_gameover");
		Assert.Contains("leaderboard:", output.ToString());
		Assert.DoesNotContain("LEADERBOARD_ID", output.ToString());
	}

	[Fact]
	public void TapOnEmptySpacePlaysTheSoundOnly()
	{
		Game.Run("wait 1.2");
		// The names of the active objects are taken before the empty tap, so the tap must change
		// none of them.
		string before = string.Join(" ", GameObject.scene.Where(g => g.activeSelf).Select(g => g.name));
		Game.Run("tap 0 0");
		Assert.Equal(before, string.Join(" ", GameObject.scene.Where(g => g.activeSelf).Select(g => g.name)));
		Assert.Contains("sound played", output.ToString());
	}

	[Fact]
	public void EndGameQuits()
	{
		// Run returns false once the quit command has set Application.hasQuit.
		Assert.False(Game.Run("quit"));
		Assert.True(Application.hasQuit);
	}
}
