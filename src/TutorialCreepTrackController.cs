/*
 * Asks the assigned game controller to spawn one wave as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCreepTrackController: MonoBehaviour
{
	public BaseGameController GameController;
	
	void Start ()
	{
		GameController.SpawnAnotherWave(false);
	}

	void Update()
	{
	}
}
