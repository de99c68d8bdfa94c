// The host's part: builds one small level in code, as a scene would hold it, and plays it with
// scripted input through the engine stand-in.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program {
    static T Add<T>(GameObject obj, Action<T> setup = null) where T : Component {
        T c = obj.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    static GameObject Body(string name, Vector3 position, float radius, bool trigger = false) {
        var obj = new GameObject(name);
        obj.transform.position = position;
        Add<SphereCollider>(obj, c => { c.radius = radius; c.isTrigger = trigger; });
        return obj;
    }

    static GameObject Hud(string name) {
        var obj = new GameObject(name);
        Add<RectTransform>(obj, r => r.sizeDelta = new Vector2(200f, 20f));
        return obj;
    }

    static void BuildLevel() {
        // CameraFollow moves the rig onto the player; the camera looks down from its child.
        var rig = new GameObject("Camera Rig");
        Add<CameraFollow>(rig);
        var cam = new GameObject("Main Camera");
        cam.transform.SetParent(rig.transform);
        cam.transform.localPosition = new Vector3(0f, 12f, -7f);
        cam.transform.localRotation = Quaternion.Euler(60f, 0f, 0f);
        Add<Camera>(cam);
        Add<ScreenShake>(cam, s => { s.ShakeTime = 0.3f; s.ShakeIntensity = 2f; });

        GameObject bullet = Engine.Prefab("Bullet");
        Add<SphereCollider>(bullet, c => c.radius = 0.25f);
        Add<Rigidbody>(bullet);
        Add<Damage>(bullet, d => d.Faction = Health.Faction.Player);
        var gun = ScriptableObject.CreateInstance<Weapon>();
        gun.ProjectilePrefab = bullet;
        gun.ShootRate = 4f;
        gun.ShootSpeed = 15f;
        gun.FireKey = "mouse 0";

        GameObject player = Body("Player", Vector3.zero, 0.5f);
        Add<Character>(player, c => { c.Weapons.Add(gun); c.StunTime = 0.2f; });
        Add<Health>(player, h => { h.MaxHealth = 10; h.FactionType = Health.Faction.Player; h.InvulnerableTime = 0.5f; });
        Add<Player>(player, p => { p.WalkSpeed = 5f; p.DashSpeed = 12f; p.DashTime = 0.2f; p.DashCooldown = 1f; });
        Add<PlayerAnimation>(player, a => a.animator = Add<Animator>(player));

        Hud("Health Bar Background");
        Add<HealthBar>(Hud("Health Bar"));
        Add<Text>(Hud("HP"), t => t.text = "HP");
        Add<MoneyLabel>(Add<Text>(Hud("Money Label")).gameObject);
        GameObject button = Engine.Prefab("Weapon Button");
        Add<Image>(button);
        var label = new GameObject("Key");
        label.transform.SetParent(button.transform);
        Add<Text>(label);
        GameObject fade = Hud("Reload");
        fade.transform.SetParent(button.transform);
        Add<Image>(fade);
        Add<WeaponBar>(Hud("Weapon Bar"), w => w.WeaponButtonPrefab = button);
        Add<FadeSwitch>(Add<Image>(Hud("Fade")).gameObject, f => f.FadeTime = 1f);

        GameObject coin = Engine.Prefab("Coin");
        Add<SphereCollider>(coin, c => { c.radius = 0.5f; c.isTrigger = true; });
        Add<CoinPickup>(coin, c => c.PickupEffect = Engine.Prefab("Sparkle"));
        GameObject enemy = Body("Enemy", new Vector3(8f, 0f, 0f), 0.5f);
        Add<Health>(enemy, h => { h.MaxHealth = 3; h.FactionType = Health.Faction.Enemy; h.InvulnerableTime = 0.1f; });
        Add<MoveEnemy>(enemy, e => { e.Speed = 2f; e.MoneyPrefab = coin; });

        Add<EndScreen>(Body("Exit", new Vector3(0f, 0f, 12f), 1f, true));
    }

    static void Main() {
        Engine.Scenes["Level"] = BuildLevel;
        Engine.Scenes["EndScene"] = () => { };
        Engine.Load("Level");
        Input.mousePosition = new Vector3(400f, 300f, 0f);
        Player player = Object.FindObjectOfType<Player>();
        Health health = player.GetComponent<Health>();
        string last = null;

        for (int frame = 1; SceneManager.GetActiveScene().name != "EndScene" && frame < 3000; frame++) {
            Enemy enemy = Object.FindObjectOfType<Enemy>();
            CoinPickup coin = Object.FindObjectOfType<CoinPickup>();
            Input.Held.Clear();
            if (enemy != null) {
                // Aim at the enemy and fire.
                Input.mousePosition = Camera.main.WorldToScreenPoint(enemy.transform.position);
                Input.Held.Add("mouse 0");
            }
            Vector3 goal = enemy != null ? player.transform.position : coin != null ? coin.transform.position : new Vector3(0f, 0f, 12f);
            Vector3 way = (goal - player.transform.position).normalized;
            Input.Axes["Horizontal"] = way.x;
            Input.Axes["Vertical"] = way.z;
            Engine.Step();

            // One line each game second, and one whenever HP, money, enemies or the scene change.
            string state = player ? $"hp={health.HealthPoints} money={player.Money}" : "player gone";
            state += $" enemies={Object.FindObjectsOfType<Enemy>().Length} scene={SceneManager.GetActiveScene().name}";
            if (frame % 50 == 0 || state != last) {
                Console.WriteLine($"t={Time.time:F2}s player={(player ? player.transform.position.ToString() : "-")} {state}");
            }
            last = state;
        }
    }
}
