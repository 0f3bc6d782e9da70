/*
 * Exercises the game's core rules through its real classes, using helpers from GameTest:
 * StartLevel1 and StartDevice load a scene, Play drives the UI by scripted commands, and Change
 * edits the stored player data that Save reads back. Each test arranges state, acts and asserts in
 * a fixed order, and several reuse one object across steps (a grid, a controller, a leaderboard
 * cache), so later asserts depend on earlier calls. The rules covered are pathfinding, tower
 * placement and range, wave scoring, power-ups, loot, merging and syncing saves, level unlocks and
 * leaderboard positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Grid;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, through the game's own classes.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void TheFlowFieldLeadsThroughTheGapAndACutOffCellHasNoPath()
    {
        // A 5 by 3 grid, so node indices run from 0 to 4 across and 0 to 2 down.
        var grid = new NodeGrid(5, 3, false, new Bounds(Vector3.zero, new Vector3(5, 3, 0)));
        grid.init();
        // Blocking rows 1 and 2 of column 2 leaves (2, 0) as the only open cell in that column.
        grid.nodes[2, 1].isObstacle = grid.nodes[2, 2].isObstacle = true;
        grid.findPaths(new[] { grid.nodes[4, 1] });
        var path = new List<GridVector>();
        // Follows the flow field from the far corner, one node per step, until navigateFrom
        // returns null at the end of the path.
        for (Node node = grid.nodes[0, 2]; node != null; node = grid.navigateFrom(node.position))
        {
            path.Add(node.position);
        }
        // Any route from the left half must go through the gap at (2, 0).
        Assert.Contains(new GridVector(2, 0), path);
        Assert.Equal(new GridVector(4, 1), path.Last());
        // Pairs each node with the next one and checks that no step enters column 2 anywhere but
        // the gap.
        Assert.DoesNotContain(path.Zip(path.Skip(1)), step => step.First.x == 1 && step.Second.x == 2 && step.Second.y != 0);

        grid.init();
        // With all of column 2 blocked, the left half is cut off from the target.
        grid.nodes[2, 0].isObstacle = grid.nodes[2, 1].isObstacle = grid.nodes[2, 2].isObstacle = true;
        grid.findPaths(new[] { grid.nodes[4, 1] });
        // A node the search never reaches keeps -1 as its distance to the target.
        Assert.Equal(-1, grid.nodes[0, 2].nodesToTarget);
        Assert.Null(grid.navigateFrom(new GridVector(0, 2)));
    }

    [Fact]
    public void APlacementIsOffTheGridOnTheTargetOrFree()
    {
        StartLevel1();
        TowerService towers = UnityEngine.Object.FindObjectOfType<Grid2D>().GetTowerService();
        GameObject tower = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<GUIController>().BasicTowerPrefab);
        // Moves the one tower instance to each test point and asks the service for its status
        // there.
        TowerPositionStatus At(float x, float y)
        {
            tower.transform.position = new Vector3(x, y, 0);
            return towers.GetTowerPositionStatus(tower);
        }
        Assert.Equal(TowerPositionStatus.OffGrid, At(-10, 0));
        Assert.Equal(TowerPositionStatus.Collision, At(9, 0));
        Assert.Equal(TowerPositionStatus.OK, At(0, 0));
        // 1.7 becomes 1 and 2.2 becomes 2, so snapping drops the fraction rather than rounding.
        Assert.Equal(new Vector2(1, 2), towers.SnapToGrid(new Vector2(1.7f, 2.2f)));
    }

    [Fact]
    public void TheSaveKeepsAnOldStyleHashAndIsResetWithoutOne()
    {
        Change(data => data.OGCBalance = 500);
        string json = File.ReadAllText(StorageController.PlayerDataPathJson);
        // Hashes the raw JSON text with SHA-256, then writes it as the hash file, and the load
        // must still accept it.
        byte[] oldStyle = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(json));
        File.WriteAllText(StorageController.PlayerDataHashPathJson, Newtonsoft.Json.JsonConvert.SerializeObject(new PlayerDataHash { hash = oldStyle }));
        Assert.Equal(500, Save.OGCBalance);

        // With no hash file the balance reads back as 0, meaning the data is reset.
        File.Delete(StorageController.PlayerDataHashPathJson);
        Assert.Equal(0, Save.OGCBalance);
    }

    [Fact]
    public void AnEarlyWaveCallAndTheLivesLostScaleTheScoreAndTheRewardDoubles()
    {
        StartLevel1();
        var game = UnityEngine.Object.FindObjectOfType<BaseGameController>();
        // The first wave call scores nothing; only the second, early call adds 1050 points and
        // brings the money to 220.
        game.SpawnAnotherWave(false);
        Assert.Equal(0, game.ScorePoints);
        game.SpawnAnotherWave(false);
        Assert.Equal(1050, game.ScorePoints);
        Assert.Equal(220, game.IGC);

        // Loses a life before points are awarded, so the OGC of 11 reflects the lives lost as well
        // as the 1150 points.
        game.FinishReached();
        game.AwardSP(100);
        Assert.Equal(1050 + 100, game.ScorePoints);
        Assert.Equal(11, game.CalculateOGC());
        Change(data => data.ConversionRatioProductOwned = true);
        // Owning the conversion-ratio product doubles the same result from 11 to 22.
        Assert.Equal(22, game.CalculateOGC());

        // A call past the last wave pays nothing.
        for (int wave = 3; wave <= 15; wave++)
        {
            game.SpawnAnotherWave(false);
        }
        int money = game.IGC, score = game.ScorePoints;
        game.SpawnAnotherWave(false);
        Assert.Equal(money, game.IGC);
        Assert.Equal(score, game.ScorePoints);
    }

    [Fact]
    public void ATowersTriggerFollowsItsRangeAfterBoughtAndInLevelUpgrades()
    {
        // The upgrade levels are written before the level starts, so the towers pick them up when
        // they are built.
        Change(data =>
        {
            data.TowerUpgrades.BasicTower.FireRangeUpgradeLevel = 2;
            data.TowerUpgrades.SlowTower.SlowRangeUpgradeLevel = 2;
            data.TowerUpgrades.MissileTower.FireRangeUpgradeLevel = 2;
        });
        StartLevel1();
        // Extra money so that all three towers can be bought.
        UnityEngine.Object.FindObjectOfType<BaseGameController>().AwardIGC(100);
        Play("drag BuildBasicTowerButton -5 -4", "drag BuildSlowTowerButton -2 -4", "drag BuildMissileTowerButton 2 4", "wait 0.1");
        var towers = UnityEngine.Object.FindObjectsOfType<TowerController>();
        Assert.Equal(3, towers.Length);
        // Each tower's trigger collider radius must match its FireRange.
        Assert.All(towers, t => Assert.Equal(t.FireRange, t.GetComponent<CircleCollider2D>().radius));
        // The slow tower's FireRange stays at the base slow range even with its slow-range upgrade
        // at level 2.
        Assert.Equal(GameUpgradesManager.GetSlowTowerSlowRange().BaseValue, UnityEngine.Object.FindObjectOfType<SlowTowerController>().FireRange);

        var missile = UnityEngine.Object.FindObjectOfType<MissileTowerController>();
        float range = missile.FireRange;
        // An in-level upgrade adds exactly 1 to the range, and the collider has to follow it.
        missile.UpgradeTower();
        Assert.Equal(range + 1, missile.FireRange);
        Assert.Equal(missile.FireRange, missile.GetComponent<CircleCollider2D>().radius);
    }

    [Fact]
    public void ABombRightAfterTheCreepsAppearIsCounted()
    {
        Change(data =>
        {
            data.PowerUpsConfiguration.SlotOne = Constants.PowerUpType.bomb;
            data.BombPowerUpsCount = 1;
        });
        StartLevel1();
        Play("click SpawnButton");
        // Waits in steps of 0.016 seconds, at most 1000 of them, until the first creep exists, so
        // the bomb lands just after creeps appear.
        for (int frame = 0; frame < 1000 && UnityEngine.Object.FindObjectOfType<CreepController>() == null; frame++)
        {
            Play("wait 0.016");
        }
        Play("click BombButton");
        // The button turns off and the single bomb is taken from the save, showing the use was
        // counted.
        Assert.True(Off(Screen(), "BombButton"));
        Assert.Equal(0, Save.BombPowerUpsCount);
    }

    [Fact]
    public void TheSaveIsNeverReadBetweenTheWritesOfItsTwoFiles()
    {
        Change(data => data.OGCBalance = 500);
        // A background task loads and saves 200 times while this thread keeps loading; every read
        // must still see 500, never a half-written pair of data and hash files.
        var writer = System.Threading.Tasks.Task.Run(() =>
        {
            for (int i = 0; i < 200; i++)
            {
                StorageController.Save(StorageController.LoadPlayerData());
            }
        });
        while (!writer.IsCompleted)
        {
            Assert.Equal(500, StorageController.LoadPlayerData().OGCBalance);
        }
        // Wait rethrows any exception raised inside the writer task.
        writer.Wait();
    }

    [Fact]
    public void LevelsUnlockOnlyWhenWonAndHeroicNeedsTheThresholdWithNoLifeLost()
    {
        SpawnPlan plan = SpawnPlan.Default15WavePlan(1, false);
        // The cast truncates, so threshold is the lowest whole score that still meets the
        // fraction.
        int threshold = (int)(plan.TheoreticalMaxScore * SpawnPlan.HeroicLevelThreshold);
        Assert.True(plan.IsHeroicLevelUnlocked(threshold));
        Assert.False(plan.IsHeroicLevelUnlocked(threshold - 1));
        // In a heroic run the same score no longer unlocks heroic; the flag is cleared again so
        // the later runs are not affected.
        SceneParameters.IsHeroic = true;
        Assert.False(plan.IsHeroicLevelUnlocked(threshold));
        SceneParameters.IsHeroic = false;

        // Starts a fresh level, optionally marks every creep of every wave as spawned, removes
        // lives, sets the score and ends the game.
        GameOverResult Finish(bool allSpawned, int livesLost, int score)
        {
            StartDevice("device1", Constants.Level01SceneName);
            Play("wait 0.1");
            var game = UnityEngine.Object.FindObjectOfType<BaseGameController>();
            if (allSpawned)
            {
                foreach (CreepWave wave in game.LevelSpawnPlan.Waves)
                {
                    foreach (CreepWaveSetting setting in new[] { wave.BasicCreeps, wave.LightCreeps, wave.HeavyCreeps, wave.BossCreeps })
                    {
                        setting.CreepsSpawnedCount = setting.GetCount();
                    }
                }
            }
            game.CurrentHealth -= livesLost;
            game.ScorePoints = score;
            return game.OnGameOver();
        }
        // A run in which not every creep has spawned unlocks nothing, even at the threshold score.
        Assert.False(Finish(false, 0, threshold).NextLevelUnlocked);
        GameOverResult lostALife = Finish(true, 1, threshold);
        Assert.True(lostALife.NextLevelUnlocked);
        Assert.False(lostALife.HeroicUnlocked);
        // Relocks level 2 so that the flawless run begins with the next level locked.
        Change(data => data.LevelProgress.Level02Available = false);
        GameOverResult flawless = Finish(true, 0, threshold);
        Assert.True(flawless.NextLevelUnlocked && flawless.HeroicUnlocked);
        Assert.True(Save.LevelProgress.Level01HeroicAvailable);
        // A second game-over call on the same controller returns null.
        Assert.Null(UnityEngine.Object.FindObjectOfType<BaseGameController>().OnGameOver());
    }

    [Fact]
    public void TheLootRollChecksItsChanceAndItems()
    {
        var none = new List<Constants.PowerUpType>();
        // A chance of 0 returns none even with no items to choose from.
        Assert.Equal(Constants.PowerUpType.none, LootController.RollForLoot(0, none));
        Assert.Throws<ArgumentException>(() => LootController.RollForLoot(1.5f, none));
        Assert.Throws<ArgumentException>(() => LootController.RollForLoot(-0.1f));
        // A nonzero chance with an empty item list is rejected.
        Assert.Throws<ArgumentException>(() => LootController.RollForLoot(0.5f, none));
        Assert.Equal(Constants.PowerUpType.bomb, LootController.RollForLoot(1, new List<Constants.PowerUpType> { Constants.PowerUpType.bomb }));
    }

    [Fact]
    public void LootFillsTheFirstFreeSlotOnce()
    {
        var slots = new PowerUpsConfiguration { SlotOne = Constants.PowerUpType.bomb, SlotThree = Constants.PowerUpType.freeze };
        // A type already in a slot is not added again.
        Assert.False(slots.PopulateFreeSlots(Constants.PowerUpType.bomb));
        // SlotOne and SlotThree are taken, so frenzy goes to SlotTwo.
        Assert.True(slots.PopulateFreeSlots(Constants.PowerUpType.frenzy));
        Assert.Equal(Constants.PowerUpType.frenzy, slots.SlotTwo);
        // With all three slots full, a new type cannot be placed.
        Assert.False(slots.PopulateFreeSlots(Constants.PowerUpType.spawnWave));
        Assert.False(slots.Contains(Constants.PowerUpType.spawnWave));
    }

    [Fact]
    public void MergingUpgradesKeepsTheHigherLevelsAndRefundsTheLowerOnes()
    {
        var mine = new TowerUpgrades();
        var cloud = new TowerUpgrades();
        mine.BasicTower.ProjectileDamageUpgradeLevel = 3;
        cloud.BasicTower.ProjectileDamageUpgradeLevel = 5;
        cloud.SniperTower.MinFireRangeUpgradeLevel = 2;
        mine.SniperTower.MinFireRangeUpgradeLevel = 2;
        // The credit refunds the lower side's levels: levels 1 to 3 of basic damage, and levels 1
        // to 2 of sniper minimum range, where both sides are equal.
        TowerUpgrades merged = TowerUpgrades.Merge(mine, cloud, out int credit);
        Assert.Equal(5, merged.BasicTower.ProjectileDamageUpgradeLevel);
        Assert.Equal(2, merged.SniperTower.MinFireRangeUpgradeLevel);
        var definitions = GameUpgradesManager.TowerUpgradesDefinitions;
        int refund = Enumerable.Range(1, 3).Sum(i => definitions.BasicTower.ProjectileDamage.GetLevel(i).Price)
            + Enumerable.Range(1, 2).Sum(i => definitions.SniperTower.MinFireRange.GetLevel(i).Price);
        Assert.Equal(refund, credit);

        // Level flags are combined so that a level open on either side is open in the result.
        LevelProgress progress = LevelProgress.Merge(new LevelProgress { Level03Available = true }, new LevelProgress { Level07HeroicAvailable = true });
        Assert.True(progress.Level03Available && progress.Level07HeroicAvailable && !progress.Level04Available);
    }

    [Fact]
    public void LeaderboardPositionsCountTheBetterPlayersAndPastTenThePlayerIsLast()
    {
        for (int player = 1; player <= 11; player++)
        {
            new ParseUser { Username = "player" + player, Password = "secret" }.SignUpAsync().Wait();
            // Each player saves two scores, player times 100 and player times 10; only players 1
            // and 2 get Facebook ids.
            Leaderboards.SaveGameResult(Constants.Level03SceneName, player * 100, "Player " + player, player <= 2 ? "fb" + player : null).Wait();
            Leaderboards.SaveGameResult(Constants.Level03SceneName, player * 10, "Player " + player, null).Wait();
        }
        var friends = new List<StorageController.FacebookFriend> { new StorageController.FacebookFriend { id = "fb1" } };
        var results = ParseLevelLeaderboardQueryResult.Convert(Leaderboards.GetLevelLeaderboards(Constants.Level03SceneName, friends, "fb2", 150).Result);
        // Ten players score 200 to 1100, above 150, so the caller's global position is 11, and the
        // list holds only the top ten.
        Assert.Equal(11, results[0].Position);
        Assert.Equal(new[] { 1100, 1000 }, results[0].Leaderboard.Take(2).Select(g => g.score));
        Assert.Equal(10, results[0].Leaderboard.Count);
        // The friends list is fb1 plus the caller's fb2: Player 2 has 200 and Player 1 has 100, so
        // 150 places second.
        Assert.Equal(2, results[1].Position);
        Assert.Equal(new[] { "Player 2", "Player 1" }, results[1].Leaderboard.Select(g => g.DisplayPlayerName));

        Change(data =>
        {
            // The level 3 best is 50; the 500 on level 1 must not count for level 3.
            data.AddGameScore(Constants.Level03SceneName, new GameScore { level = Constants.Level03SceneName, Score = 50 });
            data.AddGameScore(Constants.Level01SceneName, new GameScore { level = Constants.Level01SceneName, Score = 500 });
        });
        results = ParseLevelLeaderboardQueryResult.Convert(Leaderboards.GetLevelLeaderboards(Constants.Level03SceneName, friends, null, 50).Result);
        Leaderboards.SaveLevelLeaderboard(results[0], Constants.Level03SceneName);
        List<LeaderboardEntry> cached = Leaderboards.LoadLevelLeaderboard(Constants.Level03SceneName, false);
        Assert.Equal(10, cached.Count);
        // All 11 players beat 50, giving position 12; the cached top ten end with the player's own
        // entry, holding the score 50.
        Assert.Equal(12, cached.Last().Position);
        Assert.True(cached.Last().Self());
        Assert.Equal(50, cached.Last().Score);
    }

    [Fact]
    public void SyncTakesTheHigherVersionSide()
    {
        Change(data => data.FrenzyPowerUpsCount = 3);
        StorageController.SaveOnline(Save);
        Play("wait 0.1");
        var online = new ParseQuery<MyParse.PlayerData>().WhereEqualTo("user", ParseUser.CurrentUser).FirstOrDefaultAsync().Result;
        // Raises the online version to 100 with a different frenzy count, so the online side
        // should win the next sync.
        online.PlayerDataVersion = 100;
        online.FrenzyPowerUpsCount = 9;
        online.SaveAsync().Wait();

        string name = Save.DisplayPlayerName;
        StorageController.SyncPlayerData(name, "100");
        Play("wait 0.1");
        // The sync pulled the online count and version into the local save.
        Assert.Equal(9, Save.FrenzyPowerUpsCount);
        Assert.Equal(100UL, Save.PlayerDataVersion);

        // After this local edit the sync goes the other way and writes the local count of 2,
        // together with the Facebook id passed in, to the online record.
        Change(data => data.FrenzyPowerUpsCount = 2);
        StorageController.SyncPlayerData(name, "100");
        Play("wait 0.1");
        online = new ParseQuery<MyParse.PlayerData>().WhereEqualTo("user", ParseUser.CurrentUser).FirstOrDefaultAsync().Result;
        Assert.Equal(2, online.FrenzyPowerUpsCount);
        Assert.Equal("100", online.FacebookId);
    }
}
