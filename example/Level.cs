/*
 * Assembles a playable level from plain GameObjects: a logic object fed from a config file, a
 * castle, a spawner with an enemy template, a tower, the player's car with a camera anchor and a
 * flamethrower, a following camera and a goal pickup. The constructor clears the shared scene
 * first, then sets each script's fields directly. The helpers Child, Body and Prefab place
 * objects, add tagged sphere colliders and pull templates out of the scene. Nothing runs yet:
 * scripts get Awake as components are added and Start on the first scene step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>The level as its scene would hold it, with blank objects for the art.</summary>
public class Level
{
    /// <summary>
    /// Public handles to the level's scripts, which the runner and the tests use to steer and
    /// inspect the level.
    /// </summary>
    public LevelLogic logic;
    public Car car;
    public CameraLogic cameraLogic;
    public Spawner spawner;
    public Tower tower;
    public Goal goal;

    /// <summary>Builds the level in a cleared scene.</summary>
    public Level()
    {
        // Clearing first removes whatever an earlier level left in the shared scene and resets
        // paused time, so a second Level starts fresh.
        Scene.Clear();
        logic = new GameObject("Level").AddComponent<LevelLogic>();
        // The config file must sit next to the program's binaries.
        logic.config = ReadConfig(Path.Combine(AppContext.BaseDirectory, "LevelConfig.asset"));
        // These texts are bare objects: LevelLogic only toggles their active flag, and the runner
        // reads that flag to spot a win or loss.
        logic.wonText = new GameObject("WonText");
        logic.lostText = new GameObject("LostText");
        logic.towerUpgradedText = new GameObject("TowerUpgradedText");

        // The castle has no script; it is a tagged sphere of radius 3 at the origin that other
        // colliders can touch.
        Body("Castle", "Castle", 3, Vector3.zero);

        spawner = new GameObject("Spawner").AddComponent<Spawner>();
        spawner.transform.position = new Vector3(0, 0, 60);
        GameObject enemyPrefab = Prefab(Body("Enemy", null, 0.5f, Vector3.zero));
        // Awake runs inside AddComponent, so fields set on a script after that call are first
        // visible to its Start, on the first scene step.
        Enemy enemy = enemyPrefab.AddComponent<Enemy>();
        enemy.rigidBody = enemyPrefab.AddComponent<Rigidbody>();
        // Instantiate points a copy's component fields at the copy's own components, so each
        // spawned enemy gets its own rigidBody; explodePrefab is a GameObject, not a component, so
        // every copy shares it.
        enemy.explodePrefab = Prefab(new GameObject("Explosion"));
        spawner.enemyPrefab = enemyPrefab;

        tower = new GameObject("Tower").AddComponent<Tower>();
        tower.transform.position = new Vector3(4, 0, 0);
        // Child positions are local, so the cannon sits 2 above the tower.
        tower.cannon = Child("Cannon", tower.transform, new Vector3(0, 2, 0));
        tower.audioSource = tower.gameObject.AddComponent<AudioSource>();
        tower.spawner = spawner;
        tower.bulletPrefab = Prefab(Body("Bullet", "Bullet", 0.3f, Vector3.zero));
        tower.bulletPrefab.AddComponent<Rigidbody>();

        car = Body("Car", "Player", 1.5f, new Vector3(0, 0, -12)).AddComponent<Car>();
        car.rigidBody = car.gameObject.AddComponent<Rigidbody>();
        // The camera anchor starts 3 up and 6 back from the car.
        car.camPlaceHolder = Child("CamPlaceHolder", car.transform, new Vector3(0, 3, -6));
        // The flame sphere sits 3 ahead of the car and turns with it; while it is inactive, its
        // collider stays out of the scene's touch test.
        car.flamethrower = Body("Flamethrower", "Flame", 2, new Vector3(0, 0, 3), car.transform);
        car.flamethrower.SetActive(false);

        cameraLogic = new GameObject("Camera").AddComponent<CameraLogic>();
        cameraLogic.car = car;
        // Starts exactly on the anchor's world position: car z -12 plus anchor z -6 gives (0, 3,
        // -18).
        cameraLogic.transform.position = new Vector3(0, 3, -18);

        // The goal is an untagged sphere of radius 2 at (-25, 0, -12), 25 units to the side of the
        // car's start.
        goal = Body("Goal", null, 2, new Vector3(-25, 0, -12)).AddComponent<Goal>();
        goal.visual = Child("Visual", goal.transform, Vector3.zero);
        goal.audioSource = goal.gameObject.AddComponent<AudioSource>();
        goal.tower = tower;
    }

    /// <summary>Reads the asset's `field: value` lines into a LevelConfig.</summary>
    private static LevelConfig ReadConfig(string path)
    {
        LevelConfig config = new LevelConfig();
        foreach (string line in File.ReadAllLines(path))
        {
            // Each line needs a colon with a public LevelConfig field name before it; a line
            // without a colon or with an unknown name throws, and text after a second colon is
            // dropped.
            string[] pair = line.Split(':');
            FieldInfo field = typeof(LevelConfig).GetField(pair[0].Trim());
            // Values are converted to the field's own type with the invariant culture, so decimals
            // use a point; for example, "game_time: 90" sets game_time to 90.
            field.SetValue(config, Convert.ChangeType(pair[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
        }
        return config;
    }

    /// <summary>
    /// Makes a child with a sphere collider of the given radius; a null tag leaves the object
    /// untagged.
    /// </summary>
    private static GameObject Body(string name, string tag, float radius, Vector3 position, Transform parent = null)
    {
        GameObject body = Child(name, parent, position);
        body.tag = tag;
        body.AddComponent<Collider>().radius = radius;
        return body;
    }

    private static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // A null parent makes a root object, whose local position is its world position.
        child.transform.parent = parent;
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>A prefab is kept out of the scene, so it doesn't run in the level.</summary>
    private static GameObject Prefab(GameObject gameObject)
    {
        // The scene only steps and collides objects in Scene.objects; Instantiate adds each copy
        // back and leaves the template idle.
        Scene.objects.Remove(gameObject);
        return gameObject;
    }
}
