/*
 * Describes one creep type's part of a wave: how many creeps, the delay before the first, the gap
 * between each, and a running count of those spawned.
 */
using UnityEngine;

public class CreepWaveSetting
{

    private int CreepsCount;
    private float CreepsStartWait;
    private float CreepsWait;
    public int CreepsSpawnedCount;

    public CreepWaveSetting(int count, float startWait, float creepWait)
    {
        this.CreepsCount = count;
        this.CreepsStartWait = startWait;
        this.CreepsWait = creepWait;
        this.CreepsSpawnedCount = 0;
    }

    public int GetCount()
    {
        return CreepsCount;
    }

    public float GetStartWait()
    {
        return CreepsStartWait;
    }

    public float GetCreepWait()
    {
        return CreepsWait;
    }

    public bool IsSpawned
    {
        get
        {
            // Exact equality, so a zero-count setting counts as finished from the start;
            // SpawnCreeps raises the counter.
            return CreepsCount == CreepsSpawnedCount ? true : false;
        }
    }
}
