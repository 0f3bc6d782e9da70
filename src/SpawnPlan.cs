/*
 * Holds a level's creep waves in spawn order, its starting difficulty and a maximum score scaled
 * by that difficulty. NextWave and AllWavesSpawned walk the list front to back using each wave's
 * spawn flags, so a caller moves through a plan by spawning whatever NextWave returns. The two
 * static factories build fixed 15- and 25-wave plans, giving each wave a difficulty one higher
 * than the previous one. IsHeroicLevelUnlocked compares a score with 75% of the scaled maximum.
 */
using System.Collections.Generic;
using UnityEngine;


public class SpawnPlan
{
	/// <summary>
	/// Neither factory sets this or Wavewait, so both stay 0 unless a caller assigns them.
	/// </summary>
	public float StartWait;
	public float Wavewait;
	/// <summary>
	/// List order is spawn order: NextWave scans from the front and GetLastWave takes the final
	/// element.
	/// </summary>
	public List<CreepWave> Waves;
	/// <summary>
	/// Difficulty of the first wave after any heroic bonus; ComputeDifficultyMultiplier reads it to
	/// scale the maximum score.
	/// </summary>
	public int Startingdifficulty;
	/// <summary>
	/// Only the factories set this, so a plan built directly keeps 0 and any non-negative score
	/// passes IsHeroicLevelUnlocked's threshold.
	/// </summary>
	private int theoreticalMaxScore;

	/// <summary>
	/// Starts with an empty list, so NextWave returns null and AllWavesSpawned returns true until
	/// waves are added.
	/// </summary>
	public SpawnPlan()
	{
		Waves = new List<CreepWave> ();
	}

	public int TheoreticalMaxScore
	{
		get { return this.theoreticalMaxScore; }
	}

	/// <summary>
	/// Fraction of TheoreticalMaxScore a score must reach to unlock heroic mode.
	/// </summary>
	public static float HeroicLevelThreshold
	{
		get{ return 0.75f;}
	}

	/// <summary>
	/// Returns the first wave in list order that is neither spawned nor spawning, or null once none
	/// is left. A wave that is still spawning is skipped, so while wave one is in progress this can
	/// already return wave two.
	/// </summary>
	public CreepWave NextWave()
	{
		foreach (CreepWave wave in this.Waves) {
			if (!wave.IsSpawned && !wave.IsSpawning) {
				return wave;
			}
		}

		return null;
	}

	public CreepWave GetLastWave()
	{
		// An empty list makes the index -1, which throws ArgumentOutOfRangeException.
		return this.Waves [this.Waves.Count - 1];
	}

	/// <summary>
	/// True only when every wave has IsSpawned set; a wave still spawning counts as not done. An
	/// empty list gives true.
	/// </summary>
	public bool AllWavesSpawned()
	{
		foreach (CreepWave wave in this.Waves) {
			if (!wave.IsSpawned) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Adds 5% per difficulty point: 0 gives 1.0 and 10 gives 1.5. A negative difficulty gives less
	/// than 1, and -20 gives 0.
	/// </summary>
	public static float ComputeDifficultyMultiplier(SpawnPlan plan)
	{
		var multiplier = 1.0f + plan.Startingdifficulty * 0.05f;
		return multiplier;
	}

	/// <summary>
	/// Example: startingDifficulty 2 with heroic becomes 12, the multiplier is 1.6 and the maximum
	/// becomes (int)(24010 * 1.6) = 38416. The waves then get difficulties 12 through 26.
	/// </summary>
	public static SpawnPlan Default15WavePlan(int startingDifficulty, bool heroic)			
	{
		SpawnPlan spawn = new SpawnPlan ();
		// Base value; the scaling below multiplies this field in place, so it must be set first.
		spawn.theoreticalMaxScore = 24010;

		// The heroic bonus of 10 raises every wave's difficulty by 10 and the score multiplier by
		// 0.5.
		if (heroic) {
			startingDifficulty += 10;
		} 

		// Must be stored before ComputeDifficultyMultiplier runs, because that method reads it
		// from the plan rather than from the parameter.
		spawn.Startingdifficulty = startingDifficulty;
		spawn.theoreticalMaxScore = (int)(spawn.theoreticalMaxScore * ComputeDifficultyMultiplier(spawn));

		// Post-increment: wave one gets startingDifficulty itself, each later wave one more, so
		// wave fifteen gets startingDifficulty + 14.
		CreepWave one = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (15, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave two = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave three = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (15, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave four = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (22, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave five = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (15, 0, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave six = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (30, 0, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave seven = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (60, 0, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave eight = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (22, 0, 2), //normal
			new CreepWaveSetting (22, 5, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave nine = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (22, 0, 2), //normal
			new CreepWaveSetting (22, 5, 0.6f), //fast
			new CreepWaveSetting (7, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave ten = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (22, 0, 1), //normal
			new CreepWaveSetting (22, 5, 0.6f), //fast
			new CreepWaveSetting (15, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave eleven = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.6f), //fast
			new CreepWaveSetting (15, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twelve = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.6f), //fast
			new CreepWaveSetting (0, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave thirteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.6f), //fast
			new CreepWaveSetting (15, 10, 2), //fat
			new CreepWaveSetting (1, 10, 10)); //swift

		CreepWave fourteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (45, 0, 1), //normal
			new CreepWaveSetting (37, 5, 0.6f), //fast
			new CreepWaveSetting (30, 10, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave fifteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (45, 0, 1), //normal
			new CreepWaveSetting (45, 5, 0.6f), //fast
			new CreepWaveSetting (22, 10, 2), //fat
			new CreepWaveSetting (2, 5, 10)); //swift

		// Adding in this order fixes spawn order, since NextWave scans the list from the front.
		spawn.Waves.Add (one);
		spawn.Waves.Add (two);
		spawn.Waves.Add (three);
		spawn.Waves.Add (four);
		spawn.Waves.Add (five);
		spawn.Waves.Add (six);
		spawn.Waves.Add (seven);
		spawn.Waves.Add (eight);
		spawn.Waves.Add (nine);
		spawn.Waves.Add (ten);
		spawn.Waves.Add (eleven);
		spawn.Waves.Add (twelve);
		spawn.Waves.Add (thirteen);
		spawn.Waves.Add (fourteen);
		spawn.Waves.Add (fifteen);

		return spawn;
	}

	/// <summary>
	/// Same pattern as the 15-wave plan with a base maximum of 44790. With difficulty 0 and no
	/// heroic bonus the multiplier is 1.0, the maximum stays 44790 and the waves get difficulties 0
	/// through 24.
	/// </summary>
	public static SpawnPlan Default25WavesPlan(int startingDifficulty, bool heroic)
	{
		SpawnPlan spawn = new SpawnPlan ();
		spawn.theoreticalMaxScore = 44790;

		if (heroic) {
			startingDifficulty += 10;
		} 

		spawn.Startingdifficulty = startingDifficulty;
		spawn.theoreticalMaxScore = (int)(spawn.theoreticalMaxScore * ComputeDifficultyMultiplier(spawn));

		//starting difficulty += every wave

		CreepWave one = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (15, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (0, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave two = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (0, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave three = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (10, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave four = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (45, 0, 0.6f), //fast
			new CreepWaveSetting (0, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave five = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (0, 0, 0.6f), //fast
			new CreepWaveSetting (10, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave six = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (45, 0, 0.6f), //fast
			new CreepWaveSetting (0, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave seven = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 2), //normal
			new CreepWaveSetting (0, 0, 0.6f), //fast
			new CreepWaveSetting (12, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave eight = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (0, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave nine = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (22, 0, 2), //normal
			new CreepWaveSetting (0, 5, 0.6f), //fast
			new CreepWaveSetting (8, 0, 2), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave ten = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (22, 0, 1), //normal
			new CreepWaveSetting (0, 5, 0.5f), //fast
			new CreepWaveSetting (10, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave eleven = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.5f), //fast
			new CreepWaveSetting (15, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twelve = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (60, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.5f), //fast
			new CreepWaveSetting (0, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave thirteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.5f), //fast
			new CreepWaveSetting (15, 0, 1.5f), //fat
			new CreepWaveSetting (0, 10, 10)); //swift

		CreepWave fourteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (45, 0, 1), //normal
			new CreepWaveSetting (37, 5, 0.5f), //fast
			new CreepWaveSetting (15, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave fifteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (45, 0, 1), //normal
			new CreepWaveSetting (45, 5, 0.5f), //fast
			new CreepWaveSetting (22, 0, 1.5f), //fat
			new CreepWaveSetting (1, 10, 10)); //swift

		// The variable names jump from fifteen to seventeen, but no wave is missing: this is the
		// 16th wave and gets startingDifficulty + 15.
		CreepWave seventeen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (10, 0, 1), //normal
			new CreepWaveSetting (45, 0, 0.5f), //fast
			new CreepWaveSetting (8, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave eighteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (10, 0, 1), //normal
			new CreepWaveSetting (30, 0, 0.5f), //fast
			new CreepWaveSetting (12, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave nineteen = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (45, 0, 1), //normal
			new CreepWaveSetting (0, 5, 0.5f), //fast
			new CreepWaveSetting (15, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twenty = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (45, 0, 1), //normal
			new CreepWaveSetting (30, 5, 0.5f), //fast
			new CreepWaveSetting (15, 0, 1.5f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twentyOne = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 0.75f), //normal
			new CreepWaveSetting (0, 5, 0.4f), //fast
			new CreepWaveSetting (10, 0, 1.2f), //fat
			new CreepWaveSetting (2, 15, 10)); //swift

		CreepWave twentyTwo = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (30, 0, 0.75f), //normal
			new CreepWaveSetting (45, 5, 0.4f), //fast
			new CreepWaveSetting (20, 0, 1.2f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twentyThree = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (60, 0, 0.75f), //normal
			new CreepWaveSetting (30, 5, 0.4f), //fast
			new CreepWaveSetting (15, 0, 1.2f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twentyFour = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (50, 0, 0.75f), //normal
			new CreepWaveSetting (30, 5, 0.4f), //fast
			new CreepWaveSetting (22, 0, 1.2f), //fat
			new CreepWaveSetting (0, 10, 10)); //swift

		CreepWave twentyFive = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (60, 0, 0.75f), //normal
			new CreepWaveSetting (40, 5, 0.4f), //fast
			new CreepWaveSetting (22, 0, 1.2f), //fat
			new CreepWaveSetting (0, 15, 10)); //swift

		CreepWave twentySix = new CreepWave (startingDifficulty++,
			new CreepWaveSetting (0, 0, 0.75f), //normal
			new CreepWaveSetting (60, 5, 0.4f), //fast
			new CreepWaveSetting (0, 0, 1.2f), //fat
			new CreepWaveSetting (4, 0, 5)); //swift


		// Twenty-five waves in this order; GetLastWave returns twentySix, which gets
		// startingDifficulty + 24.
		spawn.Waves.Add (one);
		spawn.Waves.Add (two);
		spawn.Waves.Add (three);
		spawn.Waves.Add (four);
		spawn.Waves.Add (five);
		spawn.Waves.Add (six);
		spawn.Waves.Add (seven);
		spawn.Waves.Add (eight);
		spawn.Waves.Add (nine);
		spawn.Waves.Add (ten);
		spawn.Waves.Add (eleven);
		spawn.Waves.Add (twelve);
		spawn.Waves.Add (thirteen);
		spawn.Waves.Add (fourteen);
		spawn.Waves.Add (fifteen);
		spawn.Waves.Add (seventeen);
		spawn.Waves.Add (eighteen);
		spawn.Waves.Add (nineteen);
		spawn.Waves.Add (twenty);
		spawn.Waves.Add (twentyOne);
		spawn.Waves.Add (twentyTwo);
		spawn.Waves.Add (twentyThree);
		spawn.Waves.Add (twentyFour);
		spawn.Waves.Add (twentyFive);
		spawn.Waves.Add (twentySix);

		return spawn;
	}

	/// <summary>
	/// Always false while the current scene is already heroic. Otherwise it compares the score with
	/// 75% of the maximum, rounded down: a maximum of 24010 gives (int)18007.5 = 18007, so 18007
	/// unlocks and 18006 does not.
	/// </summary>
	public bool IsHeroicLevelUnlocked(int score)
	{
		if (!SceneParameters.IsHeroic) {
			if (score >= (int)(this.TheoreticalMaxScore * HeroicLevelThreshold)) {
				return true;
			} else {
				return false;
			}
		}

		return false;
	}
}
