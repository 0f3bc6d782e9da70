/*
 * Holds five fixed string pools, one for each game-over outcome. Each public getter passes its own
 * pool to Pick, which returns one entry chosen with Unity's random generator, so the caller
 * decides which outcome applies.
 */
using UnityEngine;

/// <summary>
/// Lines for the game-over panel, one kind per outcome, each picked at random.
/// </summary>
public static class Messages
{
    /// <summary>
    /// A pool can hold any number of lines, because Pick reads its length, so adding a line needs
    /// no other change.
    /// </summary>
    private static string[] highestScoreMessages = {
        "NEW HIGH SCORE! THE CREEPS WILL TALK ABOUT THIS ONE",
        "YOUR BEST SCORE YET, COMMANDER!",
        "A NEW RECORD! FRAME IT"
    };

    private static string[] heroicUnlockedMessages = {
        "FLAWLESS! THE HEROIC LEVEL AWAITS",
        "NOT A SINGLE LIFE LOST. HEROIC MODE UNLOCKED!",
        "HEROES ONLY FROM HERE ON"
    };

    private static string[] nextLevelUnlockedMessages = {
        "WELL DEFENDED! THE NEXT LEVEL IS OPEN",
        "ON TO THE NEXT ONE!",
        "THE ROAD AHEAD IS OPEN"
    };

    private static string[] livesLeftMessages = {
        "YOU HELD THE LINE!",
        "SOME GOT THROUGH, BUT THE BASE STANDS",
        "NOT BAD. THE CREEPS ARE RETHINKING THEIR PLANS"
    };

    private static string[] noLivesLeftMessages = {
        "THE CREEPS GOT THROUGH. BUILD MORE TOWERS!",
        "DEFEAT... TRY ANOTHER STRATEGY",
        "THE BASE HAS FALLEN. REBUILD AND TRY AGAIN"
    };

    public static string GetRandomHighestScoreGameOverMessage()
    {
        return Pick(highestScoreMessages);
    }

    public static string GetRandomHeroicUnlockedGameOverMessage()
    {
        return Pick(heroicUnlockedMessages);
    }

    public static string GetRandomNextLevelUnlockedGameOverMessage()
    {
        return Pick(nextLevelUnlockedMessages);
    }

    public static string GetRandomLivesLeftGameOverMessage()
    {
        return Pick(livesLeftMessages);
    }

    public static string GetRandomNoLivesLeftGameOverMessage()
    {
        return Pick(noLivesLeftMessages);
    }

    private static string Pick(string[] messages)
    {
        // With int bounds, UnityEngine.Random.Range excludes the upper bound, so a three-line pool
        // gives index 0, 1 or 2. A pool needs at least one line, since Range(0, 0) returns 0 and
        // indexing an empty array throws.
        return messages[Random.Range(0, messages.Length)];
    }
}
