// The host's part, which Unity plays in the real game: it builds the scene "Game" in code from the
// game's own components, and plays it from keys typed on standard input, running frames of 1/60 s
// in simulated time until the game waits for a key again.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
	/// <summary>
	/// These are set anew by BuildScene each time the scene loads, so a reference taken before a
	/// reload still points at the old scene's objects.
	/// </summary>
	public static Game game;
	/// <summary>
	/// The array is indexed by step along the board, so Array.IndexOf on it gives a piece's tile
	/// number.
	/// </summary>
	public static Tile[] tiles;
	public static GameObject dice;

	static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
	{
		GameObject made = new GameObject(name);
		// The parent is set while the new object still sits at the origin, and setting a parent
		// keeps the world place. Only after that is localPosition written, so it counts relative
		// to the parent; in the other order the given position would be taken as a world position.
		made.transform.parent = parent;
		made.transform.localPosition = localPosition;
		// Setting the parent rewrote the local rotation to keep the world one, so it is reset here
		// to make the child turn with its parent. The Main Camera thus takes on the rig's 90° turn
		// about x, which carries forward (0, 0, 1) to (0, -1, 0), looking straight down.
		made.transform.localRotation = Quaternion.identity;
		return made;
	}

	/// <summary>
	/// Wraps the clip in a new Animation component on owner under clipName. An event's functionName
	/// is called on the behaviours of that same object, so the Death clip's StartExplosion reaches
	/// the Tile added there.
	/// </summary>
	static Animation Animated(GameObject owner, string clipName, float length, params AnimationEvent[] events)
	{
		AnimationClip clip = new AnimationClip { name = clipName, length = length };
		foreach(AnimationEvent e in events)
			clip.AddEvent(e);
		Animation animation = owner.AddComponent<Animation>();
		animation.AddClip(clip, clipName);
		return animation;
	}

	/// <summary>The scene "Game": a 20-tile board, two players of three pieces, the dice, camera and text.</summary>
	public static void BuildScene()
	{
		Vector3 right = new Vector3(1f, 0f, 0f), up = new Vector3(0f, 1f, 0f);
		// The rig hangs 20 units above (4, 0, 3), the middle of the board, whose tiles span x 0 to
		// 8 and z 0 to 6.
		GameObject rig = Make("CameraRig", new Vector3(4f, 20f, 3f));
		rig.transform.rotation = Quaternion.AngleAxis(90f, right);
		GameObject mainCamera = Make("Main Camera", Vector3.zero, rig.transform);
		mainCamera.AddComponent<Camera>().orthographicSize = 8f;
		ScreenShake screenShake = mainCamera.AddComponent<ScreenShake>();

		tiles = new Tile[20];
		for(int i = 0; i < tiles.Length; i++)
		{
			// Rows of five snake back and forth so that each tile lies next to the one before. For
			// example, tile 7 has row 1 and column 4 - 2 = 2, so it sits at (4, 0, 2), between
			// tile 6 at (6, 0, 2) and tile 8 at (2, 0, 2).
			int row = i / 5, column = row % 2 == 0 ? i % 5 : 4 - i % 5;
			Tile tile = tiles[i] = Make("Tile" + i, new Vector3(column * 2f, 0f, row * 2f)).AddComponent<Tile>();
			// Tiles 5 and 12 are chance tiles, 8 and 15 are dead, and 19 is the win tile; every
			// other tile is normal.
			tile.currentType = i == 5 || i == 12 ? Tile.TILETYPE.CHANCE : i == 8 || i == 15 ? Tile.TILETYPE.DEAD : i == 19 ? Tile.TILETYPE.WIN : Tile.TILETYPE.NORMAL;
			// Links each tile both ways to the one before it, which leaves tile 0 with no previous
			// tile and tile 19 with no next.
			if(i > 0)
			{
				tile.previousTile = tiles[i - 1];
				tiles[i - 1].nextTile = tile;
			}
			if(tile.currentType == Tile.TILETYPE.DEAD)
			{
				tile.animationName = "Death";
				// A one-second clip whose event at 0.5 s calls StartExplosion on the tile.
				tile.animation = Animated(tile.gameObject, "Death", 1f, new AnimationEvent { time = 0.5f, functionName = "StartExplosion" });
				tile.parentObject = Make("DeathHold" + i, Vector3.zero, tile.transform).transform;
				tile.screenShake = screenShake;
				tile.explodeSound = Make("Explode" + i, Vector3.zero).AddComponent<AudioSource>();
				tile.expolosion = Make("Explosion" + i, new Vector3(0f, 1f, 0f)).AddComponent<ParticleSystem>();
			}
		}

		// The curve rises from 0 to 1 at half time and falls back to 0, the shape of one hop.
		AnimationCurve jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		// Makes three pieces per player, all starting on tile 0 and named from a one-based player
		// number. For example, playerID 1 gives Player2Piece1 to Player2Piece3, and their sounds
		// and colours are shown under those names.
		Player[] Pieces(int playerID) => Enumerable.Range(1, 3).Select(n =>
		{
			Player piece = Make($"Player{playerID + 1}Piece{n}", tiles[0].transform.position).AddComponent<Player>();
			piece.playerID = playerID;
			piece.currentTile = tiles[0];
			piece.jumpMaxTime = 0.3f;
			piece.jumpCurve = jumpCurve;
			piece.moveSound = piece.gameObject.AddComponent<AudioSource>();
			piece.bodyMesh = piece.gameObject.AddComponent<MeshRenderer>();
			return piece;
		}).ToArray();

		dice = Make("Dice", new Vector3(12f, 1f, 3f));
		// The layer is found by name, so a ray cast masked to the Dice layer can reach the dice's
		// collider.
		dice.layer = LayerMask.NameToLayer("Dice");
		// The rigidbody lets the dice be thrown, and the sphere collider is what a click's ray
		// cast hits.
		dice.AddComponent<Rigidbody>();
		dice.AddComponent<SphereCollider>();
		// Side n reads n when its face is on top, so its forward faces away from that face.
		(float angle, Vector3 axis)[] sides = { (90f, right), (180f, up), (-90f, up), (90f, up), (0f, up), (-90f, right) };

		game = Make("Game", Vector3.zero).AddComponent<Game>();
		// Each side is a child of the dice, so it turns with the dice. With the dice unturned,
		// Side1's forward is (0, 0, 1) turned 90° about x, which gives (0, -1, 0), the most
		// downward of the six, so side 1 reads.
		game.diceSides = sides.Select((side, n) =>
		{
			Transform sideTransform = Make("Side" + (n + 1), Vector3.zero, dice.transform).transform;
			sideTransform.localRotation = Quaternion.AngleAxis(side.angle, side.axis);
			return sideTransform;
		}).ToArray();
		game.information = Make("Information", new Vector3(4f, 1f, 9f)).AddComponent<TextMesh>();
		game.information2 = Make("Information2", new Vector3(4f, 1f, 8f)).AddComponent<TextMesh>();
		game.backgroundMesh = Make("Background", new Vector3(4f, -1f, 3f)).AddComponent<MeshRenderer>();
		game.randomColours = new[] { new Color(0.9f, 0.6f, 0.2f), new Color(0.3f, 0.7f, 0.4f), new Color(0.5f, 0.4f, 0.8f), new Color(0.8f, 0.8f, 0.7f) };
		game.screenShake = screenShake;
		game.winParticle = Make("WinParticles", new Vector3(4f, 1f, 3f)).AddComponent<ParticleSystem>();
		game.diceThrow = Make("DiceThrow", Vector3.zero).AddComponent<AudioSource>();
		game.playerOneWins = Make("PlayerOneWins", Vector3.zero).AddComponent<AudioSource>();
		game.playerTwoWins = Make("PlayerTwoWins", Vector3.zero).AddComponent<AudioSource>();
		game.eatSound = Make("Eat", Vector3.zero).AddComponent<AudioSource>();
		GameObject chanceCard = Make("ChanceCard", new Vector3(4f, 2f, 3f));
		game.chanceCardFront = chanceCard.AddComponent<MeshRenderer>();
		game.chanceAnimator = Animated(chanceCard, "ChanceCard", 1f);
		// Four blank cards named Card0 to Card3.
		game.chanceCards = Enumerable.Range(0, 4).Select(n => new Texture2D { name = "Card" + n }).ToArray();
		game.playerOne = Pieces(0);
		game.playerTwo = Pieces(1);
	}

	/// <summary>Runs frames until the game waits for a key again.</summary>
	public static void Run()
	{
		// Frame 0 always runs, so a key pressed just before is seen even while the state is
		// already ROLLDICE. After that, frames go on while the engine is busy or the state is
		// neither ROLLDICE nor WONGAME, up to 100000 frames, about 1667 simulated seconds.
		for(int frame = 0; frame < 100000 && (frame == 0 || Engine.Busy
			|| game.currentState != Game.GAMESTATES.ROLLDICE && game.currentState != Game.GAMESTATES.WONGAME); frame++)
			Engine.Frame(1f / 60f);
	}

	public static void Start()
	{
		// LoadScene only marks the scene as pending, and the first frame of Run builds it. A later
		// load, as on Enter, calls the same builder again.
		SceneManager.scenes["Game"] = BuildScene;
		SceneManager.LoadScene("Game");
		Run();
	}

	/// <summary>One typed line: space, click X Y, enter, escape or gizmos.</summary>
	public static void Type(string line)
	{
		// Runs of spaces are dropped, so a blank line gives null and falls through to the help
		// text. A click without two numbers throws instead.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(words.FirstOrDefault())
		{
			case "space": Input.Press(KeyCode.Space); break;
			case "enter": Input.Press(KeyCode.Return); break;
			case "escape": Input.Press(KeyCode.Escape); break;
			case "click": Input.Click(float.Parse(words[1]), float.Parse(words[2])); break;
			// Gizmos are drawn at once and no frame is run, so the game's state does not change.
			case "gizmos": Engine.DrawGizmos(); return;
			default: Console.WriteLine("keys: space, click X Y, enter, escape, gizmos"); return;
		}
		Run();
	}

	/// <summary>Where each piece stands: its tile number, or hidden.</summary>
	public static string Pieces() => string.Join("; ", new[] { game.playerOne, game.playerTwo }.Select((pieces, p) => $"player {p + 1}: "
		+ string.Join(", ", pieces.Select(piece => piece.gameObject.activeSelf ? "tile " + Array.IndexOf(tiles, piece.currentTile) : "hidden"))));

	static void Main()
	{
		bool quit = false;
		// Escape raises Application.quitting, which sets quit and stops the loop before the next
		// line is read.
		Application.quitting += () => quit = true;
		Start();
		Console.WriteLine(Pieces());
		// ReadLine gives null at the end of input, which also ends the loop.
		for(string line; !quit && (line = Console.ReadLine()) != null; )
		{
			Type(line);
			Console.WriteLine(Pieces());
		}
	}
}
