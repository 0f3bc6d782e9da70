/*
 * Gives the player a timed pause during the tutorial. On start it can spawn a wave, then waits
 * Duration seconds, reveals ObjectsToShow and advances the tutorial controller by one step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFreeTimeController : MonoBehaviour {

	public float Duration;
	public TutorialLevelGameController GameController;
	public bool SpawnWaveAtStart;

	public GameObject[] ObjectsToShow;

	// Use this for initialization
	void Start () {
		StartCoroutine (GiveFreeTime ());
	}

	void ShowObjects()
	{
		foreach (var obj in ObjectsToShow)
		{
			obj.SetActive (true);
		}
	}

	IEnumerator GiveFreeTime()
	{
		if (SpawnWaveAtStart) {
			GameController.SpawnAnotherWave (false);
		}
			
		// WaitForSeconds counts scaled game time, so a time scale of 0 holds the step here
		// indefinitely.
		yield return new WaitForSeconds (Duration);

		ShowObjects ();
		GameController.ProcessToNextStep ();
	}
}
