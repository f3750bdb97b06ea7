using UnityEngine;
using System.Collections;

/// <summary>
/// A board square, doubly linked by nextTile and previousTile. Dead tiles also run an animation
/// that removes a piece.
/// </summary>
public class Tile : MonoBehaviour 
{
	public enum TILETYPE { NORMAL, CHANCE, DEAD, WIN, };
	public TILETYPE currentType;
	public string animationName;
	public Animation animation;
	public Transform parentObject;
	public ScreenShake screenShake;
	public AudioSource explodeSound;
	public ParticleSystem expolosion;
	public Tile nextTile;
	public Tile previousTile;

	bool isComplete;
	Player currentPlayer;

	/// <summary>
	/// Starts the death tile.
	/// </summary>
	public void StartDeathTile(Player player)
	{
		// get player
		currentPlayer = player;
		// set tile
		animation.Play(animationName);
		// Reset before the coroutine starts so Game's IsComplete loop cannot see a true value left
		// over from an earlier death.
		isComplete = false;
		// trigger courtine
		StartCoroutine(StartDeath());
	}

	/// <summary>
	/// Called by an event of the death animation. It reads currentPlayer, so it must run after
	/// StartDeathTile.
	/// </summary>
	public void StartExplosion()
	{
		// play sound
		explodeSound.Play();
		// set position
		expolosion.transform.position = new Vector3(transform.position.x,expolosion.transform.position.y,transform.position.z);
		// set colour
		expolosion.startColor = currentPlayer.playerID == 0 ? Color.red : Color.blue;
		// play particle
		expolosion.Play();
		// shake screen
		screenShake.ShakeScreen();
		// remove player
		currentPlayer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts the death.
	/// </summary>
	/// <returns>The death.</returns>
	IEnumerator StartDeath()
	{
		// set parent
		currentPlayer.transform.parent = parentObject;
		// Reset scale after parenting so the piece is not distorted by the animated parent object.
		currentPlayer.transform.localScale = new Vector3(1f,1f,1f);

		// wait for the animation to complete
		while(animation.IsPlaying(animationName))
		{
			yield return new WaitForEndOfFrame();
		}

		// set parent back to empty
		currentPlayer.transform.parent = null;


		// set to be complete
		isComplete = true;
	}

	/// <summary>
	/// Determines whether this instance is complete.
	/// </summary>
	/// <returns><c>true</c> if this instance is complete; otherwise, <c>false</c>.</returns>
	public bool IsComplete()
	{
		return isComplete;
	}

	void OnDrawGizmos()
	{
		// small offset
		Vector3 offset = new Vector3(0f,0.2f,0f);

		// if we have next tile
		if(nextTile != null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine(transform.position+offset,nextTile.transform.position+offset);
		}
		// if we have previous tile
		if(previousTile != null)
		{

			Gizmos.color = Color.red;
			// The doubled offset keeps the red backward links visible above the green forward ones
			// when both join the same pair of tiles.
			Gizmos.DrawLine(transform.position+(offset*2f),previousTile.transform.position+(offset*2f));
		}
	}
}
