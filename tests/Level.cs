/*
 * Base fixture for every test class. Its constructor resets Input's static keys, axes and mouse
 * position, loads a fresh "Test" scene and makes the camera. Its static helpers build bodies,
 * targets, the player, enemies, coins, guns and labels with fixed numbers that the tests compute
 * against. Because Input and Engine keep static state, parallel test runs are turned off for the
 * assembly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty scene with a main camera and builds what it needs the way a level
/// would hold it; the engine stand-in then runs the frames.
/// </summary>
public abstract class Level {
    /// <summary>
    /// The camera sits at (0, 12, −7) pitched 60° down. Tests use it to map mouse positions and to
    /// read shake.
    /// </summary>
    protected Camera cam;

    protected Level() {
        Input.Held.Clear();
        Input.Axes.Clear();
        // A fixed mouse point makes aiming start the same way in every test.
        Input.mousePosition = new Vector3(400f, 300f, 0f);
        Engine.Load("Test");
        cam = MakeCamera();
    }

    protected static Camera MakeCamera() {
        Camera camera = Add<Camera>(new GameObject("Main Camera"));
        camera.transform.position = new Vector3(0f, 12f, -7f);
        camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
        return camera;
    }

    /// <summary>
    /// Adds the component and runs the optional setup on it before returning it, so tests can set
    /// fields inline.
    /// </summary>
    protected static T Add<T>(GameObject obj, Action<T> setup = null) where T : Component {
        T c = obj.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Rounds to whole frames, so waits are exact only to half a frame. That is why many waits sit
    /// a little past a boundary, such as 0.12 s after a 0.1 s window.
    /// </summary>
    protected static void Seconds(float seconds) => Engine.Step((int)MathF.Round(seconds / Time.deltaTime));

    protected static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    /// <summary>
    /// Vectors within 0.05 of each other count as equal, and a failure message shows both.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"expected {expected}, was {actual}");

    /// <summary>
    /// Every body sits at height 0, so all of them share one plane.
    /// </summary>
    protected static GameObject Body(string name, float x, float z, float radius = 0.5f, bool trigger = false) {
        var obj = new GameObject(name);
        obj.transform.position = new Vector3(x, 0f, z);
        Add<SphereCollider>(obj, c => { c.radius = radius; c.isTrigger = trigger; });
        return obj;
    }

    /// <summary>
    /// The 0.1 s invulnerability means hits must be spaced apart for each one to count.
    /// </summary>
    protected static Health Target(string name, Health.Faction faction, float x, float z, int maxHealth = 10) {
        GameObject obj = Body(name, x, z);
        Add<Rigidbody>(obj);
        return Add<Health>(obj, h => { h.FactionType = faction; h.MaxHealth = maxHealth; h.InvulnerableTime = 0.1f; });
    }

    protected static Player MakePlayer(float x = 0f, float z = 0f) {
        GameObject obj = Target("Player", Health.Faction.Player, x, z).gameObject;
        Add<AudioSource>(obj);
        // Walk speed 5 and dash speed 15, with a 0.2 s dash and a 1 s cooldown. The player tests
        // derive their expected velocities from these values.
        return Add<Player>(obj, p => { p.WalkSpeed = 5f; p.DashSpeed = 15f; p.DashTime = 0.2f; p.DashCooldown = 1f; });
    }

    protected static GameObject Coin() {
        GameObject coin = Engine.Prefab("Coin");
        Add<SphereCollider>(coin, c => c.isTrigger = true);
        Add<CoinPickup>(coin, c => c.PickupEffect = Engine.Prefab("Sparkle"));
        return coin;
    }

    /// <summary>
    /// Enemies have 3 health and drop a coin built by Coin().
    /// </summary>
    protected static T MakeEnemy<T>(float x, float z) where T : Enemy =>
        Add<T>(Target("Enemy", Health.Faction.Enemy, x, z, 3).gameObject, e => e.MoneyPrefab = Coin());

    /// <summary>
    /// A shot every 0.2 s at 10 units/s for 0.4 s; its bullet is large enough to touch the shooter.
    /// </summary>
    protected static Weapon Gun(string key = "Fire1", Health.Faction faction = Health.Faction.Player) {
        GameObject bullet = Engine.Prefab("Bullet");
        Add<SphereCollider>(bullet, c => c.radius = 0.75f);
        Add<Rigidbody>(bullet);
        Add<Damage>(bullet, d => { d.Faction = faction; d.DestroyEffect = Engine.Prefab("Spark"); });
        var gun = ScriptableObject.CreateInstance<Weapon>();
        gun.ProjectilePrefab = bullet;
        gun.ShootRate = 5f;
        gun.ShootSpeed = 10f;
        gun.Range = 4f;
        gun.FireKey = key;
        return gun;
    }

    protected static Text Label(string name) {
        var obj = new GameObject(name);
        Add<RectTransform>(obj);
        return Add<Text>(obj);
    }
}
