/*
 * Picks random loot. RollForLoot returns none at once for a chance of exactly 0, throws for a
 * chance outside 0–1 or an empty list, and otherwise draws a float and returns a uniformly chosen
 * list entry when the draw is at most the chance. The one-argument overload rolls over AllItems,
 * which holds the six power-ups other than none.
 */
using System.Collections.Generic;
using UnityEngine;
using static Constants;

public static class LootController
{
    public static List<PowerUpType> AllItems;

    static LootController()
    {
        AllItems = new List<PowerUpType>();
        AllItems.Add(PowerUpType.bomb);
        AllItems.Add(PowerUpType.freeze);
        AllItems.Add(PowerUpType.frenzy);
        AllItems.Add(PowerUpType.spawnThreeWaves);
        AllItems.Add(PowerUpType.spawnTwoWaves);
        AllItems.Add(PowerUpType.spawnWave);
    }

    public static PowerUpType RollForLoot(float chanceToLoot, List<PowerUpType> itemsToRoll)
    {
        if(chanceToLoot == 0)
        {
            return PowerUpType.none;
        }

        if (chanceToLoot > 1 || chanceToLoot < 0)
        {
            throw new System.ArgumentException("Chance to loot must be in range 0 - 1");
        }

        if(itemsToRoll.Count < 1)
        {
            throw new System.ArgumentException("No items to roll for were provided");
        }

        // The float range includes both ends, so a chance of 1 always loots, while the int range
        // below excludes its upper bound; for a chance of 0.25, a draw of 0.2 loots.
        float diceRollResult = Random.Range(0f, 1f);
        if (diceRollResult <= chanceToLoot)
        {
            var index = Random.Range(0, itemsToRoll.Count);
            return itemsToRoll[index];
        }
        else
        {
            return PowerUpType.none;
        }
    }

    public static PowerUpType RollForLoot(float chanceToLoot)
    {
        return RollForLoot(chanceToLoot, AllItems);
    }
}
