/*
 * Registers a build method for each scene name with SceneManager, and holds the pieces those
 * methods share. Common gives every scene its event system, storage, canvas and camera. MakeField
 * builds the play field with its walls and Grid2D. The prefab builders make towers, projectiles,
 * creeps, health bars and effects, which LevelScene and the prototype combine. Each level's
 * controller type is found by name when Register runs.
 */
using System;
using Grid;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What each scene holds, registered by name: the main menu, the tutorial, the twenty levels and
/// the prototype. The game field is the same everywhere: 20 x 12 cells of one unit around the
/// origin, the spawn on the left, the finish on the right and two walls between them.
/// </summary>
public static class Scenes
{
    public const string PrototypeSceneName = "prototype";
    /// <summary>
    /// The selector mask 1 &lt;&lt; 8 is 256.
    /// </summary>
    public const int TowerLayer = 8;
    /// <summary>
    /// Layer 2 is Unity's built-in Ignore Raycast layer; the prototype puts its tower bases there
    /// instead of on TowerLayer.
    /// </summary>
    const int IgnoreRaycastLayer = 2;

    public static void Register()
    {
        SceneManager.Register(Constants.MainMenuSceneName, MainMenuScene.Make);
        SceneManager.Register(Constants.TutorialSceneName, () => LevelScene.Make(typeof(TutorialLevelGameController)));
        for (int level = 1; level <= Constants.SceneNames.Length; level++)
        {
            // The name must match a type with no namespace in BaseGameController's assembly; level
            // 7 gives "Level07GameController".
            Type controller = typeof(BaseGameController).Assembly.GetType("Level" + level.ToString("00") + "GameController");
            // controller is declared inside the loop body, so each registered lambda keeps its own
            // type.
            SceneManager.Register(Constants.SceneNames[level - 1], () => LevelScene.Make(controller));
        }
        SceneManager.Register(PrototypeSceneName, MakePrototype);
    }

    /// <summary>What every scene has: event system, Parse, storage, camera and canvas.</summary>
    public static Camera Common(GameObject playField, out CanvasScaler canvas)
    {
        Build.Object("EventSystem").Add<EventSystem>();
        Build.Object("ParseInit").Add<ParseInit>();
        Build.Object("StorageController").Add<StorageController>();
        CanvasScaler scaler = Build.Object("Canvas").Add<CanvasScaler>();
        canvas = scaler;
        GameObject cameraObject = Build.Object("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.Add<Animator>();
        cameraObject.Add<CommonCameraController>(c =>
        {
            c.GlobalAudioMixer = new AudioMixer();
            c.GameInterface = scaler;
            c.PlayFieldReference = playField;
            // Scrolling and zooming are on only when a play field is given; the main menu passes
            // null.
            c.IsScrollable = c.IsZoomable = playField != null;
            c.Speed = 1;
            c.BoundaryX = 6;
            c.BoundaryY = 4;
        });
        // The Camera is added last and returned, and the canvas goes out through the out
        // parameter.
        return cameraObject.Add<Camera>(c => c.orthographicSize = 7.8f);
    }

    public class Field
    {
        public GameObject GameField, SpawnPoint, FinishPoint;
    }

    public static Field MakeField()
    {
        // A field 20 wide around the origin spans x from -10 to 10, so spawn and finish at -9.5
        // and 9.5 sit in the centres of the two outermost columns.
        var field = new Field
        {
            GameField = Build.Object("GameField"),
            SpawnPoint = Build.Object("SpawnPoint", null, -9.5f, 0),
            FinishPoint = Build.Object("FinishPoint", null, 9.5f, 0),
        };
        field.GameField.Box(20, 12);
        field.SpawnPoint.Box(0.9f, 1.9f);
        field.SpawnPoint.Add<AudioSource>();
        // Only the finish is a trigger; the spawn box is solid.
        field.FinishPoint.Box(0.9f, 1.9f, true);
        field.FinishPoint.Add<AudioSource>();
        // Wall1 at y 2 and 7.9 tall covers y -1.95 to 5.95, and Wall2 covers -5.95 to 1.95, so a
        // path from left to right passes under Wall1 and over Wall2.
        foreach (var (name, x, y) in new[] { ("Wall1", -3.5f, 2f), ("Wall2", 3.5f, -2f) })
        {
            GameObject wall = Build.Object(name, null, x, y);
            wall.tag = "Wall";
            wall.Box(0.9f, 7.9f);
            wall.Sprite();
        }
        // Grid2D repeats the 20 x 12 of the field box, so a change to the field's size must be
        // made in both places.
        field.GameField.Add<Grid2D>(g =>
        {
            g.width = 20;
            g.height = 12;
            g.targetCollider = field.FinishPoint.GetComponent<BoxCollider2D>();
            g.spawnCollider = field.SpawnPoint.GetComponent<BoxCollider2D>();
        });
        return field;
    }

    #region prefabs

    /// <summary>
    /// A tower: the range trigger on the root, tagged Tower; its base, tagged TowerBase, on the
    /// tower layer the selector looks at; turret, level sign and upgrade sign.
    /// </summary>
    public static GameObject Tower<T>(string name, int price, float range, GameObject projectile, int baseLayer = TowerLayer) where T : TowerController
    {
        GameObject tower = Build.Prefab(name);
        tower.tag = "Tower";
        // The range is a trigger circle on the root, with the radius equal to FireRange.
        tower.Circle(range, true);
        tower.Add<AudioSource>();
        GameObject towerBase = Build.Object("Base", tower.transform);
        towerBase.tag = "TowerBase";
        // By default the base goes on TowerLayer, which the level's selector mask picks.
        towerBase.layer = baseLayer;
        // The base box is just under 2 units square.
        towerBase.Box(1.9f, 1.9f);
        towerBase.Sprite();
        GameObject turret = Build.Object("Turret", tower.transform);
        turret.Sprite();
        turret.Add<Animator>();
        GameObject sign = Build.Object("LevelSign", tower.transform);
        sign.Sprite();
        GameObject upgradeSign = Build.Object("UpgradeSign", tower.transform);
        upgradeSign.Sprite();
        tower.Add<T>(t =>
        {
            t.ProjectileReference = projectile;
            t.TurretReference = turret;
            t.BaseReference = towerBase.Add<Animator>().gameObject;
            t.LevelSignPlaceHolderReference = sign;
            t.UpgradeSignAnimator = upgradeSign.Add<Animator>();
            t.TowerLevel2Sign = Build.Blank();
            t.TowerLevel3Sign = Build.Blank();
            t.TowerLevel4Sign = Build.Blank();
            t.FireRateAddition = 1;
            t.FireRange = range;
            t.Price = price;
            // This is integer math: 50 gives 40 and 25, and 55 gives 44 and 27, since the division
            // truncates.
            t.UpgradePrice = price * 4 / 5;
            t.SellPrice = price / 2;
        });
        tower.Add<LineRenderer>();
        return tower;
    }

    public static GameObject Projectile(string name, GameObject explosion = null)
    {
        GameObject projectile = Build.Prefab(name);
        projectile.Add<Rigidbody2D>();
        projectile.Circle(0.15f, true);
        projectile.Add<TrailRenderer>();
        // Without an explosion the projectile gets the plain controller; with one it gets the
        // missile controller, which is given the explosion and a destroy time of 0.5.
        if (explosion == null)
        {
            projectile.Add<ProjectileController>();
        }
        else
        {
            projectile.Add<MissileProjectileController>(m => { m.ExplosionReference = explosion; m.ExplosionDestroyTime = 0.5f; });
        }
        return projectile;
    }

    public static GameObject Creep(string name, float speed, float hp, int money, int score, GameObject healthBar)
    {
        GameObject creep = Build.Prefab(name);
        creep.tag = "Creep";
        creep.Add<Rigidbody2D>();
        // The creep's body is a solid circle of radius 0.3, not a trigger.
        creep.Circle(0.3f);
        creep.Sprite();
        creep.Add<CreepController>(c =>
        {
            c.SpeedBase = speed;
            c.SpeedAddition = 1;
            c.HP = hp;
            // A level's SetWave sets the pool again, scaled by the wave.
            c.HealthPool = c.OriginalHealthPool = hp;
            c.HealthBarReference = healthBar;
            c.MoneyAward = money;
            c.SPAward = score;
            // The loot chance is 0.05, and 0.1 in heroic mode.
            c.LootChance = 0.05f;
            c.HeroicLootChance = 0.1f;
            c.HitStopEnabled = true;
            c.HitStopDelay = 0.1f;
            c.HitStopStrenght = 0.5f;
        });
        return creep;
    }

    public static GameObject HealthBar()
    {
        GameObject bar = Build.Prefab("HealthBar");
        bar.Add<HealthBarController>(h =>
        {
            h.YOffset = 0.5f;
            // Both bars are child objects with blank sprites, placed 0.5 above the creep by
            // YOffset.
            h.PositiveHealthBar = Build.Object("Positive", bar.transform);
            h.NegativeHealthBar = Build.Object("Negative", bar.transform);
            h.PositiveHealthBar.Sprite();
            h.NegativeHealthBar.Sprite();
        });
        return bar;
    }

    public static GameObject Effect(string name)
    {
        GameObject effect = Build.Prefab(name);
        effect.Add<ParticleSystem>();
        effect.Add<ParticleSystemRenderer>();
        return effect;
    }

    #endregion

    /// <summary>The prototype: a spawner with its kill counter, a ghost tower that places towers, click to upgrade.</summary>
    static void MakePrototype()
    {
        // The prototype uses the same field and camera as a level, a plain GameController spawning
        // 10 creeps one second apart, and a ghost tower that places copies of the tower prefab.
        Field field = MakeField();
        Common(field.GameField, out CanvasScaler canvas);
        // The prototype tower goes on layer 2 instead of TowerLayer.
        GameObject tower = Tower<BasicTowerController>("PrototypeTower", 50, 3, Projectile("BasicProjectile"), IgnoreRaycastLayer);
        tower.Add<ColliderRenderer>();
        // The prototype's spawner sets no wave, so its creeps keep the prefab's health pool.
        GameObject creep = Creep("Creep", 1.5f, 3, 1, 10, HealthBar());
        var game = Build.Object("GameController").Add<GameController>(g =>
        {
            g.SpawnPoint = field.SpawnPoint;
            g.FinishPoint = field.FinishPoint;
            g.CreepReference = creep;
            g.GameField = field.GameField;
            g.GUIReference = canvas.gameObject;
            g.KilledCreepsCountText = Build.Text("KilledCreepsCountText", canvas.transform, "0");
            g.CreepsCount = 10;
            g.SpawnPeriod = 1;
            g.StartWait = 1;
        });
        // The spawn button is wired after the controller exists, because it needs
        // SpawnAnotherWave.
        Build.Button("SpawnButton", canvas.transform, game.SpawnAnotherWave);

        Build.Object("Selector").Add<SelectortController>();
        GameObject ghost = Build.Object("GhostTower");
        // The ghost copies a tower's base: the same tag, layer 2 and a 1.9 box.
        GameObject ghostBase = Build.Object("Base", ghost.transform);
        ghostBase.tag = "TowerBase";
        ghostBase.layer = IgnoreRaycastLayer;
        ghostBase.Box(1.9f, 1.9f);
        ghostBase.Sprite();
        Build.Object("Turret", ghost.transform).Sprite();
        ghost.Add<GhostTowerController>(g =>
        {
            g.towerPrefab = tower.GetComponent<TowerController>();
            // The boundaries of 10 and 6 are half of the field's 20 x 12.
            g.BoundaryX = 10;
            g.BoundaryY = 6;
        });
    }
}
