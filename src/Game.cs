using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Turn controller for two players. Each player owns an array of pieces; the lives counter indexes
/// the piece currently in play, so it rises by one per death and reaching the array length means
/// that player has lost.
/// </summary>
public class Game : MonoBehaviour 
{
	/// <summary>
	/// Only ROLLDICE is handled in Update; every other state simply blocks input until a coroutine
	/// calls NextTurn or sets WONGAME.
	/// </summary>
	public enum GAMESTATES { ROLLDICE, WAITDICE, MOVE, WAITCHANCE, WAITDEAD, WONGAME };
	public GAMESTATES currentState;
	public Transform[] diceSides;
	public TextMesh information;
	public TextMesh information2;
	public MeshRenderer backgroundMesh;
	public Color[] randomColours;
	public ScreenShake screenShake;
	public ParticleSystem winParticle;
	public AudioSource diceThrow;
	public AudioSource playerOneWins;
	public AudioSource playerTwoWins;
	public AudioSource eatSound;
	public MeshRenderer chanceCardFront;
	public Texture2D[] chanceCards;
	public Animation chanceAnimator;
	public Player[] playerOne;
	public Player[] playerTwo;
	int playerOneLives;
	int playerTwoLives;
	int activePlayer;
	int moveTimes;
	int forwardSteps;
	int backwardSteps;

	/// <summary>
	/// Rolls the dice.
	/// </summary>
	/// <returns>The dice.</returns>
	/// <param name="hit">Hit.</param>
	IEnumerator RollDice (Transform hit) 
	{
		// remove text for information
		information.text = string.Empty;
		information2.text = string.Empty;

		// play sound
		diceThrow.Play();

		// get dice rigidbody
		Rigidbody diceRB = hit.GetComponent<Rigidbody>();
		// add random direction
		diceRB.AddForce(
			new Vector3(
				Random.Range(-0.5f,0.5f),  // x-ax
				Random.Range(0.9f,1f), // y-ax
				Random.Range(-0.5f,0.5f)		// z-ax
			)*6f,ForceMode.Impulse);
		// add random rotation
		diceRB.AddTorque(
			new Vector3(
				Random.Range(0.5f,1f), 
				Random.Range(0.5f,1f), 
				Random.Range(0.5f,1f)
			)*10f,ForceMode.Impulse);

		// screen shake
		screenShake.forceAmount = 1.2f;
		screenShake.ShakeScreen();

		// wait for dice to stop
		yield return new WaitForSeconds(2.0f);

		// dice variables
		float closestDice = 0f;
		// Start above any possible dot product (range -1 to 1) so the first side always replaces
		// it.
		float closestDiceAmount = 10000000f;

		// find dice closest to the sky
		for(int x = 0; x < diceSides.Length; x++)
		{
			// dot product our best friend
			float diceSide = Vector3.Dot(diceSides[x].forward,new Vector3(0f,1f,0f));
			// Picks the side whose forward axis points most downward (smallest dot with up), so
			// each side transform must face away from the face it reports. With "<=", ties go to
			// the later index.
			if(diceSide <= closestDiceAmount)
			{
				// Side index 0 to Length-1 becomes a roll of 1 to Length, e.g. index 3 gives 4
				// moves.
				closestDice = x;
				closestDiceAmount = diceSide;
			}
		}

		// set how many time to move
		moveTimes = Mathf.FloorToInt(closestDice+1);

		// show information
		information.text = "MOVING "+moveTimes;
		information2.text = string.Empty;
		// Brief pause so the roll result is readable before the piece starts hopping.
		yield return new WaitForSeconds(0.5f);

		// start moving the player
		StartCoroutine(MovePlayer());
	}

	/// <summary>
	/// Moves the player forward.
	/// </summary>
	/// <returns>The player forward.</returns>
	IEnumerator MovePlayerForward()
	{
		// our player to move variable
		Player currentPlayer = null;
		// if player one 
		if(activePlayer == 0)
		{
			// set player as player one with the right lives
			currentPlayer = playerOne[playerOneLives];
		}
		else
		{
			// set player as player two with the right lives
			currentPlayer = playerTwo[playerTwoLives];
		}

		// switch our screenShake to small
		screenShake.forceAmount = 0.2f;
		// Each recursive call handles one tile and starts the next while forwardSteps stays above
		// zero. A caller that sets forwardSteps to zero or less still gets one step. There is no
		// null check on nextTile here, unlike MovePlayer.
		screenShake.ShakeScreen();

		// move player forward
		currentPlayer.Move(currentPlayer.currentTile.nextTile);

		// wait for the player to reach new tile
		while(!currentPlayer.IsFinishedMove())
		{
			yield return new WaitForEndOfFrame();
		}

		// remove a forward steps
		forwardSteps--;
		// if more forward steps do another one
		if(forwardSteps > 0)
			StartCoroutine(MovePlayerForward());
	}

	/// <summary>
	/// Moves the player backward.
	/// </summary>
	/// <returns>The player backward.</returns>
	IEnumerator MovePlayerBackward()
	{
		// our player to move variable
		Player currentPlayer = null;
		// if player one 
		if(activePlayer == 0)
		{
			// set player as player one with the right lives
			currentPlayer = playerOne[playerOneLives];
		}
		else
		{
			// set player as player two with the right lives
			currentPlayer = playerTwo[playerTwoLives];
		}

		// switch our screenShake to small
		screenShake.forceAmount = 0.2f;
		// Same one-step-per-call recursion as MovePlayerForward, but following previousTile links.
		screenShake.ShakeScreen();

		// move player backward
		currentPlayer.Move(currentPlayer.currentTile.previousTile);

		// wait for the player to reach new tile
		while(!currentPlayer.IsFinishedMove())
		{
			yield return new WaitForEndOfFrame();
		}

		// remove a backward step
		backwardSteps--;
		// if more backward steps do another one
		if(backwardSteps > 0)
			StartCoroutine(MovePlayerBackward());
	}

	/// <summary>
	/// Moves the player.
	/// </summary>
	/// <returns>The player.</returns>
	IEnumerator MovePlayer()
	{
		// our player to move variable
		Player currentPlayer = null;
		// if player one 
		if(activePlayer == 0)
		{
			// set player as player one with the right lives
			currentPlayer = playerOne[playerOneLives];
		}
		else
		{
			// set player as player two with the right lives
			currentPlayer = playerTwo[playerTwoLives];
		}

		// only move player if possible
		if(currentPlayer.currentTile.nextTile != null)
		{
			// switch our screenShake to small
			screenShake.forceAmount = 0.2f;
			// The nextTile check above lets a piece on the last tile finish its turn without
			// moving. moveTimes is then left unchanged, and the special-tile checks below still
			// run.
			screenShake.ShakeScreen();

			// move player forward
			currentPlayer.Move(currentPlayer.currentTile.nextTile);


			// wait for the player to reach new tile
			while(!currentPlayer.IsFinishedMove())
			{
				yield return new WaitForEndOfFrame();
			}

			// show that we have moved one step
			moveTimes--;
			information.text = "MOVING "+moveTimes.ToString();
			information2.text = string.Empty;
		}

		// check if we should move forward again
		if(moveTimes > 0 && currentPlayer.currentTile.nextTile != null)
			StartCoroutine(MovePlayer());

		// check above current player is on special tiles 
		else
		{
			// if player this time is on chance tile
			if(currentPlayer.currentTile.currentType == Tile.TILETYPE.CHANCE)
			{
				// set animation
				chanceAnimator.Play("ChanceCard");
				// Half speed doubles the card display time. The wait loop below depends on the
				// clip name matching exactly.
				chanceAnimator["ChanceCard"].speed = 0.5f;

				// set front chance card;
				int randChance = Random.Range(0,chanceCards.Length);
				// The card texture index also selects the effect. Indexes 0 to 3 map to back 2,
				// back 4, forward 1 and forward 4; any extra textures show a card with no
				// movement.
				chanceCardFront.material.SetTexture("_MainTex",chanceCards[randChance]);

				// wait for animation to finish
				while(chanceAnimator.IsPlaying("ChanceCard"))
				{
					yield return new WaitForEndOfFrame();
				}

				// remove informatio
				information.text = string.Empty;
				information2.text = string.Empty;

				// 2 backwards
				if(randChance == 0)
				{
					// set backward steps
					backwardSteps = 2;
					// The step coroutine runs on its own. This wait assumes each hop takes
					// jumpMaxTime, so NextTurn is timed to follow the last hop rather than waiting
					// for the steps to finish. A chance move that lands on a dead, chance or win
					// tile does not trigger that tile.
					StartCoroutine(MovePlayerBackward());

					// wait for time needed for animation
					yield return new WaitForSeconds(backwardSteps*currentPlayer.jumpMaxTime);
				}
				// 4 backwards
				else if(randChance == 1)
				{
					// set backward steps
					backwardSteps = 4;
					StartCoroutine(MovePlayerBackward());

					// wait for time needed for animation
					yield return new WaitForSeconds(backwardSteps*currentPlayer.jumpMaxTime);
				}
				// 1 forwards
				else if(randChance == 2)
				{
					// set forward steps
					forwardSteps = 1;
					StartCoroutine(MovePlayerForward());

					// wait for time needed for animation
					yield return new WaitForSeconds(forwardSteps*currentPlayer.jumpMaxTime);
				}
				// 4 forwards
				else if(randChance == 3)
				{
					// set forward steps
					forwardSteps = 4;
					StartCoroutine(MovePlayerForward());

					// wait for time needed for animation
					yield return new WaitForSeconds(forwardSteps*currentPlayer.jumpMaxTime);
				}

				// go to next turn
				NextTurn();
			}
			// if player this time is on dead tile
			else if(currentPlayer.currentTile.currentType == Tile.TILETYPE.DEAD)
			{
				// tell current tile to play its death animation
				currentPlayer.currentTile.StartDeathTile(currentPlayer);

				// wait for tile to finish
				while(!currentPlayer.currentTile.IsComplete())
				{
					// The lives counter must not change until the death animation has finished,
					// because currentPlayer is still read from the tile during the animation.
					yield return new WaitForEndOfFrame();
				}

				// see if it was player one and tick down lives
				if(activePlayer == 0)
				{
					// remove one live
					playerOneLives++;
					// if player one is dead then player two is winner
					if(playerOneLives >= playerOne.Length)
					{
						// two wins play sound and change text
						playerTwoWins.Play();
						information.text = "PLAYER 2 WON!";
						information2.text = "PRESS ENTER TO START AGAIN";
						// set win game state
						currentState = GAMESTATES.WONGAME;
					}
					else
					{
						// go to next turn
						NextTurn();
					}
				}
				else
				{
					// remove one live
					playerTwoLives++;
					// if player two is dead then player one is winner
					if(playerTwoLives >= playerTwo.Length)
					{
						// one wins play sound and change text
						playerOneWins.Play();
						information.text = "PLAYER 1 WON!";
						information2.text = "PRESS ENTER TO START AGAIN";
						// set win game state
						currentState = GAMESTATES.WONGAME;
					}
					else
					{
						// go to next turn
						NextTurn();
					}
				}
			}
			// if player this time is on win tile
			else if(currentPlayer.currentTile.currentType == Tile.TILETYPE.WIN)
			{
				// see active player to figure out who won
				if(activePlayer == 0)
				{
					// hide player
					currentPlayer.gameObject.SetActive(false);

					// play sound
					playerOneWins.Play();
					// set particle
					winParticle.startColor = Color.red;
					// startColor must be set before Play so the burst uses the winner's colour.
					winParticle.Play();
					eatSound.Play();
					// set text
					information.text = "PLAYER 1 WON!";
					information2.text = "PRESS ENTER TO START AGAIN";
					// set win game state
					currentState = GAMESTATES.WONGAME;
				}
				else
				{
					// hide player
					currentPlayer.gameObject.SetActive(false);

					// play sound
					playerTwoWins.Play();
					// set particle
					winParticle.startColor = Color.blue;
					winParticle.Play();
					eatSound.Play();
					// set text
					information.text = "PLAYER 2 WON!";
					information2.text = "PRESS ENTER TO START AGAIN";
					// set win game state
					currentState = GAMESTATES.WONGAME;
				}
			}
			// if no condtion meet go to next turn
			else if(currentPlayer.currentTile.currentType == Tile.TILETYPE.NORMAL)
			{
				// go to next turn
				NextTurn();
			}
		}
	}

	/// <summary>
	/// Nexts the turn.
	/// </summary>
	void NextTurn()
	{
		// increase player one or two
		activePlayer = (int)Mathf.Repeat(activePlayer+1,2);
		// show information and state
		information.text = "PLAYER "+(activePlayer+1)+" ROLL DICE";
		information2.text = "PRESS SPACE OR CLICK DICE";
		// Setting ROLLDICE last re-enables input only after the turn text has been updated.
		currentState = GAMESTATES.ROLLDICE;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// get random background colour
		backgroundMesh.material.color = randomColours[Random.Range(0,randomColours.Length)];

		// Player one always starts, since activePlayer defaults to 0.
		information.text = "PLAYER 1 ROLL DICE";
		information2.text = "PRESS SPACE OR CLICK DICE";
	}

	void Update()
	{
		// if return key restart the game
		if(Input.GetKeyDown(KeyCode.Return))
		{
			// Reloading the scene by name resets all state, including lives and the active player,
			// and works in any state.
			SceneManager.LoadScene("Game");
		}
		// if escape quit application
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		// state machine for normal game
		switch(currentState)
		{
			// wait for player to roll dice
			case GAMESTATES.ROLLDICE:

				// check if we press space
				if(Input.GetKeyDown(KeyCode.Space))
				{
					// change state
					currentState = GAMESTATES.WAITDICE;

					// find game objecg don dice
					StartCoroutine(RollDice(GameObject.Find("Dice").transform));
				}

				// if we click on the dice
				else if(Input.GetMouseButtonDown(0))
				{
					// shoot mouse position into the world
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;

					// check if we hit dice
					if(Physics.Raycast(ray,out hit, 100f,1 << LayerMask.NameToLayer("Dice")) && hit.transform.name == "Dice")
					{
						// change state
						currentState = GAMESTATES.WAITDICE;

						// trigger dice roll
						StartCoroutine(RollDice(hit.transform));
					}
				}

			break;
		}
	}
}
