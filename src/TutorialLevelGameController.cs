/*
 * Runs the tutorial level. Its constructor gives the base controller a fixed ten-wave plan, and
 * ProcessToNextStep moves through StepPanels one at a time. After the last panel, a first-time
 * finish hides it, shows FirstTimeFinalPanel and saves currency and power-up rewards to the stored
 * player data. A repeat finish loads the main menu instead.
 */
using Parse;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialLevelGameController : BaseGameController
{
	public GameObject[] StepPanels;
	public GameObject FirstTimeFinalPanel;
	/// <summary>
	/// Index into StepPanels of the panel now shown. It starts at 0, and ProcessToNextStep never
	/// activates panel 0 itself.
	/// </summary>
	private int currentStep;

	// Use this for initialization
	TutorialLevelGameController()
	{
		SpawnPlan plan = new SpawnPlan ();
		// The first wave has difficulty 20 and the other nine have difficulty 1.
		plan.Waves.Add (new CreepWave (20,
			new CreepWaveSetting (1, 0, 0),
			new CreepWaveSetting (0, 0, 0),
			new CreepWaveSetting (0, 0, 0),
			new CreepWaveSetting (0, 0, 0)));
		plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (1, 0, 1),
			new CreepWaveSetting (1, 1, 0),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
 		plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		 plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		 plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		 plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));
		plan.Waves.Add (new CreepWave (1,
			new CreepWaveSetting (2, 0, 1),
			new CreepWaveSetting (3, 1, 0.5f),
			new CreepWaveSetting (1, 1, 0), 
			new CreepWaveSetting (1, 1, 0)));

		this.LevelSpawnPlan = plan;

		// Always equal to the plan's size.
		WaveTotalCount = plan.Waves.Count;
	}

	/// <summary>
	/// Empty override: the tutorial adds nothing to the base controller's start-up.
	/// </summary>
	protected override void StartExtension()
	{
	}

	public void ProcessToNextStep()
	{
		// Advances while a later panel exists. Example: with 4 panels and currentStep 2, it hides
		// panel 2, pre-increments to 3 and shows panel 3. The next call then takes the completion
		// branch.
		if (currentStep < this.StepPanels.Length - 1) {
			var currentPanel = StepPanels [this.currentStep];
			currentPanel.SetActive (false);
			var nextPanel = StepPanels [++this.currentStep];
			nextPanel.SetActive (true);
		} else {
			//Handle the tutorial completion for the first time
			PlayerData data = StorageController.LoadPlayerData(null);
			// Rewards are given only while TutorialCompleted is false, and the flag is saved
			// together with them, so any later finish goes to the main menu.
			if (!data.TutorialCompleted)
			{
				Debug.Log("Tutorial completed for first time, providing rewards");
				var currentPanel = StepPanels[this.currentStep];
				currentPanel.SetActive(false);
				
				// The first-time branch loads no scene, so the player stays on the final panel.
				FirstTimeFinalPanel.SetActive(true);
				
				data.TutorialCompleted = true;
				data.OGCBalance += 1000;
				
				// Each of the six power-up counts below receives this same bonus of 5.
				int powerBonus = 5;
				
				data.FreezePowerUpsCount += powerBonus;
				data.FrenzyPowerUpsCount += powerBonus;
				data.BombPowerUpsCount += powerBonus;
				data.SpawnWavePowerUpsCount += powerBonus;
				data.SpawnTwoWavesPowerUpsCount += powerBonus;
				data.SpawnThreeWavesPowerUpsCount += powerBonus;

				StorageController.Save(data, false, true);
			}
			else
			{
				//Tutorial already completed
				Debug.Log("There are no more steps to show in tutorial, exiting to main menu");
				// The load is asynchronous, and this method returns without waiting for it.
				SceneManager.LoadSceneAsync(Constants.MainMenuSceneName);
			}
		}
	}
}
