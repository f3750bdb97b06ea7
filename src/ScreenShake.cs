using UnityEngine;

/// <summary>
/// Shakes by steering local position toward a random offset, then back to zero.
/// </summary>
public class ScreenShake : MonoBehaviour 
{
	Vector3 currentForce;
	float shakeTime;
	public float forceAmount = 2f;
	public float maxCameraPos = 2f;

	/// <summary>
	/// Shakes the screen.
	/// </summary>
	public void ShakeScreen()
	{
		// add the amount of force necessary
		currentForce += new Vector3(Random.Range(-forceAmount,forceAmount),Random.Range(-forceAmount,forceAmount),0f);
	}

	void Update () 
	{
		// lerping of positions
		transform.localPosition = Vector3.Lerp(transform.localPosition,currentForce,shakeTime);

		// if shakeTime is below 0.2 counter up
		if(shakeTime <= 0.2f)
		{
			shakeTime += Time.deltaTime;
		}
		// else countr down
		else 
		{
			shakeTime -= Time.deltaTime;
			currentForce = Vector3.zero;
		}

		// clamp so weirdness goes away
		shakeTime = Mathf.Clamp(shakeTime,0f,1f);
	}
}
