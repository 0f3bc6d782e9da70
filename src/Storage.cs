/*
 * Defines the locally stored player record and its parts: game scores, power-up slot choices and
 * per-level unlock flags. A new PlayerData starts with a random display name, a GUID string as
 * ParsePlayerName, a random password, level one unlocked and empty power-up slots. Scores enter
 * through AddGameScore, which keeps each level's ten best in descending order and then recomputes
 * GlobalScore. Leaderboards reads GetLevelHighScore and GlobalScore for the player's own row.
 * LevelProgress.Merge combines two copies of unlock state without losing any unlock.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Parse;
using Facebook.Unity;
using System.Linq;
using MyParse;

[Serializable]
public class GameScore {
    /// <summary>
    /// Records one finished game: its level key, finish time and score. AddGameScore stores these
    /// in the list for their level.
    /// </summary>
    public String level;
    public DateTime FinishedDateTime;
    public Int32 Score;
}

public class PlayerDataHash {
    public byte[] hash;
}

[Serializable]
public class PlayerData {
    /// <summary>
    /// Caps the stored scores per level; AddGameScore trims each list to this length.
    /// </summary>
    [NonSerialized] const int MAX_HIGH_SCORES_PER_LEVEL = 10;
    public UInt64 PlayerDataVersion;
    public string DisplayPlayerName;
    public Boolean PlayerSetOwnDisplayName;
    /// <summary>
    /// These credentials are created with the record. The server-side PlayerData has no fields for
    /// them, so they exist only locally.
    /// </summary>
    public string ParsePlayerName;
    public string ParsePlayerPassword;
    public string FacebookName;
    public string FacebookId;
    public int FrenzyPowerUpsCount;
    public int BombPowerUpsCount;
    public int FreezePowerUpsCount;
    public int SpawnWavePowerUpsCount;
    public int SpawnTwoWavesPowerUpsCount;
    public int SpawnThreeWavesPowerUpsCount;
    public bool ConversionRatioProductOwned;
    public bool AdsRemoverProductOwned;
    public bool TutorialCompleted;
    /// <summary>
    /// Maps a level key to that level's best scores, highest first. It starts empty, so a new
    /// record has GlobalScore 0.
    /// </summary>
    public Dictionary<string,List<GameScore>> HighScores = new Dictionary<string, List<GameScore>>();
    public int GlobalScore;

    public PowerUpsConfiguration PowerUpsConfiguration;
    public int OGCBalance;
    public LevelProgress LevelProgress;
    public TowerUpgrades TowerUpgrades;

    /// <summary>
    /// Supplies only the display-name digits, and is marked NonSerialized so it is not written with
    /// the record.
    /// </summary>
    [NonSerialized] private System.Random random = new System.Random();

    /// <summary>
    /// Each construction draws a new name, GUID and password, so two fresh records differ.
    /// PlayerDataVersion starts at 1.
    /// </summary>
    public PlayerData() {
        DisplayPlayerName = generateRandomPlayerName(6);
        PlayerSetOwnDisplayName = false;
        ParsePlayerName = System.Guid.NewGuid().ToString();
        ParsePlayerPassword = generateRandomPassword(12);
        PowerUpsConfiguration = new PowerUpsConfiguration();
        LevelProgress = new LevelProgress();
        TowerUpgrades = new TowerUpgrades();
        ConversionRatioProductOwned = false;
        AdsRemoverProductOwned = false;
        TutorialCompleted = false;
        PlayerDataVersion = 1;
    }

#region Random name / password
    /// <summary>
    /// Repeats the digit string once per wanted character and picks one random digit from each
    /// copy. With 6 this gives "Player" plus six digits, such as Player407215.
    /// </summary>
    private string generateRandomPlayerName(int suffixLength) {
        return "Player" + new string(Enumerable.Repeat("0123456789", suffixLength).Select(s => s[random.Next(s.Length)]).ToArray());
    }

    /// <summary>
    /// Draws the password from a cryptographic generator, refilling the four-byte buffer for each
    /// character.
    /// </summary>
    private string generateRandomPassword(int passwordLength) {
        byte[] bytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*()_+[]", passwordLength).Select(s => {
                rng.GetBytes(bytes);
                // A random 32-bit value modulo the alphabet length picks each character; the
                // 76-symbol alphabet does not divide 2^32, so low indices occur very slightly more
                // often.
                return s[(int)(BitConverter.ToUInt32(bytes, 0) % (uint)s.Length)];
            }).ToArray());
        }
    }
#endregion

#region Score Update Functions
    /// <summary>
    /// Example: with ten stored scores whose lowest is 120, a new 90 sorts last and is cut, while a
    /// new 500 enters and pushes out the 120. GlobalScore is recomputed after every add.
    /// </summary>
    public void AddGameScore(String level, GameScore score) {
        if (!HighScores.ContainsKey(level)) {
            HighScores.Add(level, new List<GameScore>());
        }

        List<GameScore> scores = HighScores[level];
        scores.Add(score);
        // Subtracting x from y orders higher scores first.
        scores.Sort((x,y) => y.Score - x.Score);
        if (scores.Count > MAX_HIGH_SCORES_PER_LEVEL) {
            scores.RemoveRange(MAX_HIGH_SCORES_PER_LEVEL, scores.Count - MAX_HIGH_SCORES_PER_LEVEL);
        }

        UpdateGlobalScore();
    }

    /// <summary>
    /// Rebuilds the total from zero as the sum of each level's best score. Example: 500 on one
    /// level and 300 on another give 800. Max throws on an empty list, so every stored list must
    /// hold a score; lists made by AddGameScore always hold at least one.
    /// </summary>
    public void UpdateGlobalScore() {
        GlobalScore = 0;
        foreach(KeyValuePair<string,List<GameScore>> entry in HighScores) {
            List<GameScore> scores = entry.Value;
            GlobalScore += scores.Max(x => x.Score);
        }
    }

    /// <summary>
    /// Returns 0 for a level with no entry. Lists are kept sorted, so Max matches the first item.
    /// </summary>
    public int GetLevelHighScore(string level) {
        if (HighScores.ContainsKey(level)) {
            List<GameScore> scores = HighScores[level];
            return scores.Max(x => x.Score);
        }
        else {
            return 0;
        }
    }
#endregion
}

/// <summary>
/// Holds three equipped power-up slots, each none when empty. A type occupies at most one slot when
/// added through PopulateFreeSlots.
/// </summary>
[Serializable]
public class PowerUpsConfiguration {
    public Constants.PowerUpType SlotOne;
    public Constants.PowerUpType SlotTwo;
    public Constants.PowerUpType SlotThree;

    public PowerUpsConfiguration() {
        SlotOne = Constants.PowerUpType.none;
        SlotTwo = Constants.PowerUpType.none;
        SlotThree = Constants.PowerUpType.none;
    }

    /// <summary>
    /// Returns true if any slot holds the type; for none, that means any slot is empty.
    /// </summary>
    public bool Contains(Constants.PowerUpType type) {
        if (SlotOne == type) {
            return true;
        }
        if (SlotTwo == type) {
            return true;
        }
        if (SlotThree == type) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Puts the type in the first empty slot, left to right, unless it is already equipped.
    /// Example: Bomb, none, none plus Freeze becomes Bomb, Freeze, none and returns true, while
    /// adding Bomb again returns false. It also returns false when all slots are full, and always
    /// for none.
    /// </summary>
    public bool PopulateFreeSlots(Constants.PowerUpType type) {
        if (!Contains(type)) {
            if (SlotOne == Constants.PowerUpType.none) {
                SlotOne = type;
                return true;
            }
            if (SlotTwo == Constants.PowerUpType.none) {
                SlotTwo = type;
                return true;
            }
            if (SlotThree == Constants.PowerUpType.none) {
                SlotThree = type;
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// Holds unlock flags for twenty levels, each with a normal and a heroic variant. A new record has
/// only level 1 normal unlocked.
/// </summary>
[Serializable]
public class LevelProgress {
    public Boolean Level01Available;
    public Boolean Level01HeroicAvailable;
    public Boolean Level02Available;
    public Boolean Level02HeroicAvailable;
    public Boolean Level03Available;
    public Boolean Level03HeroicAvailable;
    public Boolean Level04Available;
    public Boolean Level04HeroicAvailable;
    public Boolean Level05Available;
    public Boolean Level05HeroicAvailable;
    public Boolean Level06Available;
    public Boolean Level06HeroicAvailable;
    public Boolean Level07Available;
    public Boolean Level07HeroicAvailable;
    public Boolean Level08Available;
    public Boolean Level08HeroicAvailable;
    public Boolean Level09Available;
    public Boolean Level09HeroicAvailable;
    public Boolean Level10Available;
    public Boolean Level10HeroicAvailable;
    public Boolean Level11Available;
    public Boolean Level11HeroicAvailable;
    public Boolean Level12Available;
    public Boolean Level12HeroicAvailable;
    public Boolean Level13Available;
    public Boolean Level13HeroicAvailable;
    public Boolean Level14Available;
    public Boolean Level14HeroicAvailable;
    public Boolean Level15Available;
    public Boolean Level15HeroicAvailable;
    public Boolean Level16Available;
    public Boolean Level16HeroicAvailable;
    public Boolean Level17Available;
    public Boolean Level17HeroicAvailable;
    public Boolean Level18Available;
    public Boolean Level18HeroicAvailable;
    public Boolean Level19Available;
    public Boolean Level19HeroicAvailable;
    public Boolean Level20Available;
    public Boolean Level20HeroicAvailable;

    public LevelProgress() {
        Level01Available = true;
        Level01HeroicAvailable = false;
        Level02Available = false;
        Level02HeroicAvailable = false;
        Level03Available = false;
        Level03HeroicAvailable = false;
        Level04Available = false;
        Level04HeroicAvailable = false;
        Level05Available = false;
        Level05HeroicAvailable = false;
        Level06Available = false;
        Level06HeroicAvailable = false;
        Level07Available = false;
        Level07HeroicAvailable = false;
        Level08Available = false;
        Level08HeroicAvailable = false;
        Level09Available = false;
        Level09HeroicAvailable = false;
        Level10Available = false;
        Level10HeroicAvailable = false;
        Level11Available = false;
        Level11HeroicAvailable = false;
        Level12Available = false;
        Level12HeroicAvailable = false;
        Level13Available = false;
        Level13HeroicAvailable = false;
        Level14Available = false;
        Level14HeroicAvailable = false;
        Level15Available = false;
        Level15HeroicAvailable = false;
        Level16Available = false;
        Level16HeroicAvailable = false;
        Level17Available = false;
        Level17HeroicAvailable = false;
        Level18Available = false;
        Level18HeroicAvailable = false;
        Level19Available = false;
        Level19HeroicAvailable = false;
        Level20Available = false;
        Level20HeroicAvailable = false;
    }

    /// <summary>
    /// ORs each pair of flags into a new object, so a level unlocked in either copy stays unlocked;
    /// neither input is changed. A new level needs its field, its constructor default and its line
    /// here, or Merge leaves it at the constructor default.
    /// </summary>
    public static LevelProgress Merge(LevelProgress progress1, LevelProgress progress2) {
        return new LevelProgress {
            Level01Available = progress1.Level01Available || progress2.Level01Available,
            Level01HeroicAvailable = progress1.Level01HeroicAvailable || progress2.Level01HeroicAvailable,
            Level02Available = progress1.Level02Available || progress2.Level02Available,
            Level02HeroicAvailable = progress1.Level02HeroicAvailable || progress2.Level02HeroicAvailable,
            Level03Available = progress1.Level03Available || progress2.Level03Available,
            Level03HeroicAvailable = progress1.Level03HeroicAvailable || progress2.Level03HeroicAvailable,
            Level04Available = progress1.Level04Available || progress2.Level04Available,
            Level04HeroicAvailable = progress1.Level04HeroicAvailable || progress2.Level04HeroicAvailable,
            Level05Available = progress1.Level05Available || progress2.Level05Available,
            Level05HeroicAvailable = progress1.Level05HeroicAvailable || progress2.Level05HeroicAvailable,
            Level06Available = progress1.Level06Available || progress2.Level06Available,
            Level06HeroicAvailable = progress1.Level06HeroicAvailable || progress2.Level06HeroicAvailable,
            Level07Available = progress1.Level07Available || progress2.Level07Available,
            Level07HeroicAvailable = progress1.Level07HeroicAvailable || progress2.Level07HeroicAvailable,
            Level08Available = progress1.Level08Available || progress2.Level08Available,
            Level08HeroicAvailable = progress1.Level08HeroicAvailable || progress2.Level08HeroicAvailable,
            Level09Available = progress1.Level09Available || progress2.Level09Available,
            Level09HeroicAvailable = progress1.Level09HeroicAvailable || progress2.Level09HeroicAvailable,
            Level10Available = progress1.Level10Available || progress2.Level10Available,
            Level10HeroicAvailable = progress1.Level10HeroicAvailable || progress2.Level10HeroicAvailable,
            Level11Available = progress1.Level11Available || progress2.Level11Available,
            Level11HeroicAvailable = progress1.Level11HeroicAvailable || progress2.Level11HeroicAvailable,
            Level12Available = progress1.Level12Available || progress2.Level12Available,
            Level12HeroicAvailable = progress1.Level12HeroicAvailable || progress2.Level12HeroicAvailable,
            Level13Available = progress1.Level13Available || progress2.Level13Available,
            Level13HeroicAvailable = progress1.Level13HeroicAvailable || progress2.Level13HeroicAvailable,
            Level14Available = progress1.Level14Available || progress2.Level14Available,
            Level14HeroicAvailable = progress1.Level14HeroicAvailable || progress2.Level14HeroicAvailable,
            Level15Available = progress1.Level15Available || progress2.Level15Available,
            Level15HeroicAvailable = progress1.Level15HeroicAvailable || progress2.Level15HeroicAvailable,
            Level16Available = progress1.Level16Available || progress2.Level16Available,
            Level16HeroicAvailable = progress1.Level16HeroicAvailable || progress2.Level16HeroicAvailable,
            Level17Available = progress1.Level17Available || progress2.Level17Available,
            Level17HeroicAvailable = progress1.Level17HeroicAvailable || progress2.Level17HeroicAvailable,
            Level18Available = progress1.Level18Available || progress2.Level18Available,
            Level18HeroicAvailable = progress1.Level18HeroicAvailable || progress2.Level18HeroicAvailable,
            Level19Available = progress1.Level19Available || progress2.Level19Available,
            Level19HeroicAvailable = progress1.Level19HeroicAvailable || progress2.Level19HeroicAvailable,
            Level20Available = progress1.Level20Available || progress2.Level20Available,
            Level20HeroicAvailable = progress1.Level20HeroicAvailable || progress2.Level20HeroicAvailable
        };
    }
}
