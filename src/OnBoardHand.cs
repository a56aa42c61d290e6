/*
 * Moves this object along a two-point or three-point path as a coroutine, easing each leg with
 * SmoothStep and showing the object only after the start delay. Both coroutines share one stop
 * flag: each start sets it true, and KillAnimations clears it so any running loop ends at its next
 * check.
 */
using System.Collections;
using UnityEngine;

public class OnBoardHand : MonoBehaviour {

	bool _keepAnimating;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public IEnumerator MoveBetween2Points (Vector3 from, Vector3 to, 
	                                       float movementSeconds, float pauseSeconds, float startDelay, bool loop)
	{
		float t = 0;
		_keepAnimating = true;

		yield return new WaitForSeconds(startDelay);

		if (_keepAnimating)
		{
			gameObject.SetActive(true);
			while (t <= 1 && _keepAnimating)
			{
				// Each step adds the fraction of a leg covered this frame; with movementSeconds 2
				// and deltaTime 0.02, t grows by 0.01, so one leg takes about 100 steps.
				t += Time.deltaTime/movementSeconds;
				
				if (t >= 1 && loop && _keepAnimating)
				{
					t = 0f;
					yield return new WaitForSeconds(pauseSeconds);
				}
				
				transform.position = Vector3.Lerp(from,to,Mathf.SmoothStep(0f,1,t));
				
				yield return new WaitForFixedUpdate();
			}
		}
	}
	
	public IEnumerator MoveBetween3Points (Vector3 from, Vector3 middle, Vector3 to,
	                                       float movementSeconds, float pauseSeconds, float startDelay, bool loop)
	{
		float t = 0;
		_keepAnimating = true;
		
		yield return new WaitForSeconds(startDelay);
		
		if (_keepAnimating)
		{
			gameObject.SetActive(true);
			// Here t runs from 0 to 2, and t below 1 picks the first leg.
			while (t <= 2 && _keepAnimating)
			{
				t += Time.deltaTime/movementSeconds;
				
				if (t < 1)
				{
					transform.position = Vector3.Lerp(from,middle,Mathf.SmoothStep(0f,1,t));
				}
				else if (t < 2)
				{
					transform.position = Vector3.Lerp(middle,to,Mathf.SmoothStep(0f,1,t-1));
				}
				else if (t >= 2 && loop && _keepAnimating)
				{
					t = 0f;
					yield return new WaitForSeconds(pauseSeconds);
				}
				
				yield return new WaitForFixedUpdate();
			}
		}
	}

	public void KillAnimations()
	{
		_keepAnimating = false;
	}
}
