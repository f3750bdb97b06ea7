using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's own scene "Game" through the engine stand-in. A test fixes a roll
/// by repeating one dice side (ties go to the later side, so n copies read n) and a card by
/// leaving one card.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test collects only its own output here.
	/// </summary>
	StringWriter screen = new StringWriter();

	/// <summary>
	/// diceSides is replaced after Host.Start has built the scene and run to the first wait, so
	/// every throw reads from the copies: Start(3) leaves three copies of Side1.
	/// </summary>
	Game Start(int roll = 0)
	{
		Console.SetOut(screen);
		Host.Start();
		if(roll > 0)
			Host.game.diceSides = Enumerable.Repeat(Host.game.diceSides[0], roll).ToArray();
		return Host.game;
	}

	string Seen()
	{
		string seen = screen.ToString();
		screen.GetStringBuilder().Clear();
		return seen;
	}

	/// <summary>
	/// Lines are split on '\n' only, so with a "\r\n" newline each line keeps a trailing '\r'.
	/// StartsWith is unaffected by it, and LastText trims it before whole lines are compared.
	/// </summary>
	static int Count(string seen, string start) => seen.Split('\n').Count(line => line.StartsWith(start));

	static string LastText(string seen) => seen.Split('\n').Last(line => line.StartsWith("text Information: ")).Trim();

	/// <summary>
	/// Gives -1 for a tile that is not in the board array.
	/// </summary>
	static int TileOf(Player piece) => Array.IndexOf(Host.tiles, piece.currentTile);

	/// <summary>
	/// Runs an exact number of frames without Run's stopping rules, so a test can look at a roll
	/// while it is still in flight.
	/// </summary>
	static void Frames(int count)
	{
		for(int i = 0; i < count; i++)
			Engine.Frame(1f / 60f);
	}

	[Fact]
	public void StartShowsPlayerOnesTurnARandomColourAndBluePiecesForPlayerTwo()
	{
		Game game = Start();
		string seen = Seen();
		Assert.Contains("text Information: PLAYER 1 ROLL DICE", seen);
		Assert.Contains("text Information2: PRESS SPACE OR CLICK DICE", seen);
		Assert.Contains(game.randomColours, colour => seen.Contains($"colour Background: {colour}"));
		Assert.All(game.playerTwo, piece => Assert.Contains($"colour {piece.name}: {Color.blue}", seen));
		Assert.DoesNotContain("colour Player1", seen);
	}

	[Fact]
	public void SpaceThrowsTheDiceThenMovesByTheSideThatReadsAndIgnoresKeysUntilTheTurnEnds()
	{
		Game game = Start();
		Input.Press(KeyCode.Space);
		Frames(30);
		Assert.Equal(Game.GAMESTATES.WAITDICE, game.currentState);
		// Half a second after the throw the dice is still well above its resting height of 1. The
		// second Space comes while the game waits for the dice and must not throw again, which the
		// single DiceThrow line checks.
		Assert.True(Host.dice.transform.position.y > 1.5f);
		Input.Press(KeyCode.Space);
		Frames(100);
		Assert.Equal(1f, Host.dice.transform.position.y);
		// The side that reads is the one whose forward points most downward.
		int roll = Enumerable.Range(0, 6).OrderBy(n => game.diceSides[n].forward.y).First() + 1;
		Host.Run();
		string seen = Seen();
		Assert.Equal(1, Count(seen, "sound DiceThrow"));
		Assert.Equal(1, Count(seen, "text Information: MOVING " + roll));
		Assert.Contains("text Information: PLAYER 2 ROLL DICE", seen);
		Assert.NotEqual(0, TileOf(game.playerOne[0]));
	}

	[Fact]
	public void AClickOnTheDiceRollsItAndAClickThatMissesDoesNothing()
	{
		Game game = Start();
		// At 640 by 480 pixels and orthographic size 8, a pixel is 16/480 units. So x 300 lies 20
		// pixels, about 0.67 units, left of the camera's centre at x 4, and the ray comes down at
		// x 3.33, missing the dice at x 12.
		Host.Type("click 300 240");
		Assert.Equal(Game.GAMESTATES.ROLLDICE, game.currentState);
		Assert.DoesNotContain("DiceThrow", Seen());
		// x 560 is 240 pixels, or 8 units, right of centre, so the ray comes down at x 12, z 3,
		// onto the dice's sphere.
		Input.Click(560f, 240f);
		Frames(1);
		Assert.Equal(Game.GAMESTATES.WAITDICE, game.currentState);
		Assert.Contains("sound DiceThrow", Seen());
	}

	[Fact]
	public void APieceHopsTileByTileAndTheTurnsAlternate()
	{
		Game game = Start(3);
		Host.Type("space");
		string seen = Seen();
		Assert.Equal(3, TileOf(game.playerOne[0]));
		Assert.Equal(3, Count(seen, "sound Player1Piece1"));
		Assert.True(seen.IndexOf("MOVING 3") < seen.IndexOf("MOVING 2") && seen.IndexOf("MOVING 1") < seen.IndexOf("MOVING 0"));
		Assert.Equal("text Information: PLAYER 2 ROLL DICE", LastText(seen));
		Host.Type("space");
		Assert.Equal(3, TileOf(game.playerTwo[0]));
		Assert.Contains("text Information: PLAYER 1 ROLL DICE", Seen());
	}

	[Fact]
	public void AChanceCardShowsAtHalfSpeedAndCardZeroMovesThePieceBackTwo()
	{
		// A roll of 5 lands on chance tile 5, and the only card left sends the piece back to tile
		// 3.
		Game game = Start(5);
		game.chanceCards = new[] { game.chanceCards[0] };
		Host.Type("space");
		Assert.Equal(0.5f, game.chanceAnimator["ChanceCard"].speed);
		Assert.Equal(3, TileOf(game.playerOne[0]));
		string seen = Seen();
		Assert.Contains("texture ChanceCard _MainTex: Card0", seen);
		Assert.Contains("text Information: PLAYER 2 ROLL DICE", seen);
	}

	[Fact]
	public void ADeadTileExplodesThePieceBringsOnTheNextAndTakingTheLastMakesTheOtherPlayerWin()
	{
		// With every roll fixed at 4 and turns alternating, the third roll takes player one's
		// first piece from tile 4 onto dead tile 8.
		Game game = Start(4);
		for(int roll = 0; roll < 3; roll++)
			Host.Type("space");
		string seen = Seen();
		Assert.Contains("sound Explode8", seen);
		Assert.Contains($"particles Explosion8: {Color.red}", seen);
		Assert.False(game.playerOne[0].gameObject.activeSelf);
		Assert.Contains("text Information: PLAYER 2 ROLL DICE", seen);
		Host.Type("space");
		Assert.Contains($"particles Explosion8: {Color.blue}", Seen());
		for(int roll = 0; roll < 8; roll++)
			Host.Type("space");
		Assert.All(game.playerOne, piece => Assert.False(piece.gameObject.activeSelf));
		Assert.Equal(4, TileOf(game.playerTwo[2]));
		Assert.Equal(Game.GAMESTATES.WONGAME, game.currentState);
		seen = Seen();
		Assert.Contains("sound PlayerTwoWins", seen);
		Assert.Contains("text Information: PLAYER 2 WON!", seen);
	}

	[Fact]
	public void TheWinTileStopsThePieceOnTheLastTileAndEndsTheGame()
	{
		// Player one rolls on turns 1, 3, 5 and 7: first to tile 6, then to chance tile 12 and
		// back two to 10, then to 16, then toward 22, which leaves the piece on the last tile, 19.
		Game game = Start(6);
		game.chanceCards = new[] { game.chanceCards[0] };
		for(int roll = 0; roll < 7; roll++)
			Host.Type("space");
		Assert.Equal(19, TileOf(game.playerOne[0]));
		Assert.False(game.playerOne[0].gameObject.activeSelf);
		Assert.Equal(Game.GAMESTATES.WONGAME, game.currentState);
		string seen = Seen();
		foreach(string line in new[] { "sound PlayerOneWins", "sound Eat", $"particles WinParticles: {Color.red}", "text Information: PLAYER 1 WON!", "text Information2: PRESS ENTER TO START AGAIN" })
			Assert.Contains(line, seen);
		Host.Type("space");
		Host.Type("click 560 240");
		// Once the game is won, neither a key nor a click on the dice shows anything more.
		Assert.Equal("", Seen());
	}

	[Fact]
	public void EnterLoadsTheSceneAnewEvenDuringARoll()
	{
		Game game = Start(2);
		Host.Type("space");
		// Player two's throw is left in flight for ten frames before Enter reloads the scene.
		Input.Press(KeyCode.Space);
		Frames(10);
		Host.Type("enter");
		Assert.NotSame(game, Host.game);
		// Host.Type runs until the rebuilt scene has started and settled, so no behaviour,
		// coroutine or load is left waiting.
		Assert.False(Engine.Busy);
		Assert.Equal(Game.GAMESTATES.ROLLDICE, Host.game.currentState);
		Assert.All(Host.game.playerOne.Concat(Host.game.playerTwo), piece => Assert.Equal(0, TileOf(piece)));
		Assert.Contains("text Information: PLAYER 1 ROLL DICE", Seen());
	}

	[Fact]
	public void EscapeQuits()
	{
		Start();
		bool quit = false;
		Action quitting = () => quit = true;
		Application.quitting += quitting;
		Host.Type("escape");
		Application.quitting -= quitting;
		Assert.True(quit);
	}

	[Fact]
	public void TheScreenShakesOnARollAndEasesBack()
	{
		Start();
		// Camera.main is the first active camera, which here is the one under the rig.
		Transform camera = Camera.main.transform;
		Input.Press(KeyCode.Space);
		Frames(5);
		Assert.True(camera.localPosition.magnitude > 0.01f);
		Frames(100);
		Assert.True(camera.localPosition.magnitude < 0.001f);
	}

	[Fact]
	public void GizmosDrawGreenLinesForwardAndRedLinesBack()
	{
		Start();
		Host.Type("gizmos");
		string seen = Seen();
		// There is one line each way between each pair of neighbouring tiles, so 20 tiles give 19
		// links. Tile 0's forward line runs to tile 1 at x 2, drawn at height 0.2, while the
		// backward lines are drawn at 0.4.
		Assert.Equal(19, Count(seen, $"gizmo {Color.green}:"));
		Assert.Equal(19, Count(seen, $"gizmo {Color.red}:"));
		Assert.Contains($"gizmo {Color.green}: (0.00, 0.20, 0.00) (2.00, 0.20, 0.00)", seen);
		Assert.Contains($"gizmo {Color.red}: (2.00, 0.40, 0.00) (0.00, 0.40, 0.00)", seen);
	}

	[Fact]
	public void SpaceAndAClickInOneFrameGiveOneRoll()
	{
		Game game = Start(1);
		// Space is pressed and the click is added before Host.Type runs its first frame, so both
		// are down in the same frame.
		Input.Press(KeyCode.Space);
		Host.Type("click 560 240");
		string seen = Seen();
		Assert.Equal(1, Count(seen, "sound DiceThrow"));
		Assert.Equal(1, TileOf(game.playerOne[0]));
		Assert.Equal("text Information: PLAYER 2 ROLL DICE", LastText(seen));
	}
}
