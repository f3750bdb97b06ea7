using UnityEngine;

/// <summary>
/// A single piece that hops between linked tiles. Game polls IsFinishedMove to sequence hops.
/// </summary>
public class Player : MonoBehaviour 
{
	public AudioSource moveSound;
	public MeshRenderer bodyMesh;
	public int playerID;
	public Tile currentTile;
	Tile nextTile;
	public float jumpMaxTime;
	public AnimationCurve jumpCurve;
	public AnimationCurve rotateCurve;

	float jumpTime;
	bool isMoving;

	void Start()
	{
		// Only ID 1 is recoloured blue; other IDs keep the material's own colour. Tile uses ID 0
		// for red.
		if(playerID == 1)
			bodyMesh.material.color = Color.blue;
	}

	/// <summary>
	/// Determines whether this instance is finished move.
	/// </summary>
	/// <returns><c>true</c> if this instance is finished move; otherwise, <c>false</c>.</returns>
	public bool IsFinishedMove()
	{
		// Also true before the first Move, since both values start equal to the fields' defaults
		// when jumpMaxTime is zero or less.
		return jumpTime >= jumpMaxTime;
	}

	/// <summary>
	/// Move player to specified jump tile.
	/// </summary>
	/// <param name="jumpTile">Jump tile.</param>
	public void Move(Tile jumpTile)
	{
		nextTile = jumpTile;
		jumpTime = 0f;
		isMoving = true;
		moveSound.Play();
	}

	void Update () 
	{
		// if move check if we should move
		if(isMoving)
		{
			// is moving calculate position
			jumpTime += Time.deltaTime;
			// restrict jump time
			jumpTime = Mathf.Clamp(jumpTime,0f,jumpMaxTime+Mathf.Epsilon);

			// check if we have previous tile and next tile for backwards
			if(currentTile != null && nextTile != null)
			{
				// change how how high from jump curve
				Vector3 addMove = new Vector3(0f,jumpCurve.Evaluate(jumpTime/jumpMaxTime)+0.1f,0f);
				// lerp from current tile to next
				transform.position = Vector3.Lerp(currentTile.transform.position,nextTile.transform.position,jumpTime/jumpMaxTime)+addMove;
			}

			// check if is last move
			if(jumpTime >= jumpMaxTime)
			{
				// set current tile to new tile
				currentTile = nextTile;
				nextTile = null;

				// switch off movement
				isMoving = false;
			}
		}
	}
}
