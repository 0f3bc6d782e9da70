/*
 * Groups one wave's four per-type spawn settings under its wave number. Creep types without a
 * setting get a zero-count one, so spawning code and IsSpawned can read all four without null
 * checks.
 */
using UnityEngine;

public class CreepWave
{

    public CreepWaveSetting BasicCreeps;
    public CreepWaveSetting LightCreeps;
    public CreepWaveSetting HeavyCreeps;
    public CreepWaveSetting BossCreeps;
    /// <summary>
    /// Set by SpawnWave when the wave starts, and cleared when IsSpawned is read and finds every
    /// type done.
    /// </summary>
    public bool IsSpawning;
    public int WaveNumber;

    public CreepWave(int waveNumber, CreepWaveSetting basicCreeps, CreepWaveSetting lightCreeps, CreepWaveSetting heavyCreeps, CreepWaveSetting bossCreeps)
    {
        this.WaveNumber = waveNumber;
        // if null, build dummy objects
        if (basicCreeps != null)
        {
            BasicCreeps = basicCreeps;
        }
        else
        {
            BasicCreeps = new CreepWaveSetting(0, 0, 0);
        }
        if (lightCreeps != null)
        {
            LightCreeps = lightCreeps;
        }
        else
        {
            LightCreeps = new CreepWaveSetting(0, 0, 0);
        }
        if (heavyCreeps != null)
        {
            HeavyCreeps = heavyCreeps;
        }
        else
        {
            HeavyCreeps = new CreepWaveSetting(0, 0, 0);
        }
        if (bossCreeps != null)
        {
            BossCreeps = bossCreeps;
        }
        else
        {
            BossCreeps = new CreepWaveSetting(0, 0, 0);
        }
    }

    /// <summary>
    /// True only when all four types have spawned their full count. Reading it is also what clears
    /// IsSpawning.
    /// </summary>
    public bool IsSpawned
    {
        get
        {
            if (BasicCreeps.IsSpawned
            && LightCreeps.IsSpawned
            && HeavyCreeps.IsSpawned
            && BossCreeps.IsSpawned)
            {
                IsSpawning = false;
                return true;
            }
            return false;
        }
    }

}
