/*
 * Combat tests build targets, weapons and enemies with Level's helpers, run frames with
 * Engine.Step or Seconds, and then check velocities, health and object counts. Count<Damage>()
 * counts live projectiles, so a count of zero means every bullet has been removed. Target gives
 * each body 0.1 s of invulnerability, so hits on the same body are spaced by Seconds(0.12f) or
 * more for the next one to land.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests : Level {
    /// <summary>
    /// Spawns a copy of the prefab at the origin and sends it along +x at 10 units/s, so any edits
    /// made to the prefab beforehand carry into the copy.
    /// </summary>
    static void Launch(GameObject bullet) =>
        Object.Instantiate(bullet, Vector3.zero, Quaternion.identity).GetComponent<Rigidbody>().velocity = new Vector3(10f, 0f, 0f);

    [Fact]
    public void ProjectilesHitAndVanishOrPassThroughWhatRefusesThem() {
        Health ally = Target("Ally", Health.Faction.Player, 2f, 0f);
        Health foe = Target("Foe", Health.Faction.Enemy, 4f, 0f);
        // The ally sits at x 2 and the foe at x 4, so this bullet reaches the ally first. It is
        // removed there and leaves a Spark, but the ally shares the bullet's Player faction and
        // its health stays at 10.
        Launch(Gun().ProjectilePrefab);
        Engine.Step(5);
        Assert.Equal(0, Count<Damage>());
        Assert.NotNull(GameObject.Find("Spark"));
        // The Spark is expected to last only a few frames longer than the bullet.
        Engine.Step(3);
        Assert.Null(GameObject.Find("Spark"));

        // Gun() builds a new prefab, so turning this one into a trigger does not change the first
        // bullet.
        GameObject piercing = Gun().ProjectilePrefab;
        // The collider and Damage.UseTrigger are switched together for the bullet to pass through.
        piercing.GetComponent<SphereCollider>().isTrigger = true;
        piercing.GetComponent<Damage>().UseTrigger = true;
        Launch(piercing);
        Seconds(0.5f);
        // The trigger bullet passes the ally without harm and stops at the foe, which drops from
        // 10 to 9.
        Assert.Equal(0, Count<Damage>());
        Assert.Equal(10, ally.HealthPoints);
        Assert.Equal(9, foe.HealthPoints);
    }

    [Fact]
    public void HitsStunShakeBlinkAndAFallKills() {
        // Max health 3 keeps the numbers small. A hit of 2 leaves 1, and Heal(5) is expected to
        // cap health at 3.
        Health health = Target("Knight", Health.Faction.Player, 0f, 0f, 3);
        health.InvulnerableTime = 0.3f;
        health.ShakeCamera = true;
        health.DamageEffect = Engine.Prefab("Blood");
        health.DeathEffect = Engine.Prefab("Bones");
        // With StunTime 1 s the hit stuns the character, so the later SetVelocity call is expected
        // to leave the body at rest.
        Character character = Add<Character>(health.gameObject, c => c.StunTime = 1f);
        SkinnedMeshRenderer mesh = Add<SkinnedMeshRenderer>(health.gameObject);
        Add<ScreenShake>(cam.gameObject, s => { s.ShakeTime = 1f; s.ShakeIntensity = 5f; });
        // One step lets the components start before the camera's resting rotation is captured.
        Engine.Step();
        Quaternion rest = cam.transform.localRotation;
        Assert.True(health.Hit(2, Health.Faction.Enemy));
        Assert.Equal(1, health.HealthPoints);
        Assert.NotNull(GameObject.Find("Blood"));
        character.SetVelocity(new Vector3(3f, 0f, 0f));
        Near(Vector3.zero, health.GetComponent<Rigidbody>().velocity);
        // At 0.12 s into the 0.3 s invulnerability, the mesh is expected to be blinked off and the
        // camera still shaking.
        Seconds(0.12f);
        Assert.False(mesh.enabled);
        Assert.NotEqual(rest, cam.transform.localRotation);
        health.Heal(5);
        Assert.Equal(3, health.HealthPoints);

        // Dropping the knight to y −21 is expected to kill it within 0.3 s. Assert.False on the
        // component relies on Unity treating a destroyed object as false.
        health.transform.position = new Vector3(0f, -21f, 0f);
        Seconds(0.3f);
        Assert.False(health);
        Assert.NotNull(GameObject.Find("Bones"));
    }

    [Fact]
    public void HealthRefusesItsOwnFactionAndHitsWhileInvulnerable() {
        Health health = Target("Knight", Health.Faction.Enemy, 0f, 0f);
        Engine.Step();
        // The Enemy-faction hit on an Enemy is refused. The Player hit lands and starts 0.1 s of
        // invulnerability, so the Any hit right after it is refused as well.
        Assert.False(health.Hit(1, Health.Faction.Enemy));
        Assert.True(health.Hit(1, Health.Faction.Player));
        Assert.False(health.Hit(1, Health.Faction.Any));
        // After 0.12 s the Any hit lands, leaving 10 − 1 − 1 = 8.
        Seconds(0.12f);
        Assert.True(health.Hit(1, Health.Faction.Any));
        Assert.Equal(8, health.HealthPoints);
    }

    [Fact]
    public void EnemyWakesWhenThePlayerComesNearOrItIsHitAndDropsACoin() {
        Player player = MakePlayer();
        // Both enemies start 10 units from the player, outside TriggerRange 5, so neither moves
        // during the first 0.5 s.
        MoveEnemy near = MakeEnemy<MoveEnemy>(10f, 0f), hit = MakeEnemy<MoveEnemy>(-10f, 0f);
        near.TriggerRange = hit.TriggerRange = 5f;
        Seconds(0.5f);
        Near(Vector3.zero, near.GetComponent<Rigidbody>().velocity);
        // At x 6 the player is 4 units from the near enemy, inside its range. The other enemy is
        // 16 units away and wakes only because it is hit.
        player.transform.position = new Vector3(6f, 0f, 0f);
        hit.GetComponent<Health>().Hit(1, Health.Faction.Player);
        Engine.Step(2);
        // Each enemy moves at 4 units/s toward the player, so the two velocities point in opposite
        // directions.
        Near(new Vector3(-4f, 0f, 0f), near.GetComponent<Rigidbody>().velocity);
        Near(new Vector3(4f, 0f, 0f), hit.GetComponent<Rigidbody>().velocity);

        // Waiting past the invulnerability lets the hit of 5 remove the last 2 of its 3 health.
        // The dead enemy is expected to drop a coin worth 10 to 15.
        Seconds(0.2f);
        hit.GetComponent<Health>().Hit(5, Health.Faction.Player);
        Engine.Step();
        Assert.False(hit);
        Assert.InRange(Object.FindObjectOfType<CoinPickup>().Amount, 10, 15);
    }

    [Fact]
    public void ChaserWalksStraightAtThePlayer() {
        MakePlayer();
        MoveEnemy enemy = MakeEnemy<MoveEnemy>(3f, 4f);
        Engine.Step(2);
        // From (3, 0, 4) the unit direction to the origin is (−0.6, 0, −0.8), and the expected
        // velocity is that direction times 4.
        Near(new Vector3(-2.4f, 0f, -3.2f), enemy.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void ChargerWaitsThenDashesToWhereThePlayerWas() {
        Player player = MakePlayer(0f, 5f);
        JumpEnemy enemy = MakeEnemy<JumpEnemy>(0f, 0f);
        enemy.IdleTime = 0.5f;
        enemy.ChargeTime = 0.3f;
        enemy.Speed = 8f;
        Rigidbody body = enemy.GetComponent<Rigidbody>();
        // With IdleTime 0.5 s, the enemy is still waiting at 0.4 s.
        Seconds(0.4f);
        Near(Vector3.zero, body.velocity);
        Seconds(0.2f);
        // The charge starts near 0.5 s and aims at where the player was then. Moving the player at
        // 0.6 s does not turn it, so the velocity stays (0, 0, 8).
        player.transform.position = new Vector3(5f, 0f, 5f);
        Seconds(0.1f);
        Near(new Vector3(0f, 0f, 8f), body.velocity);
        // By 1.5 s the 0.3 s charge and the next 0.5 s idle are over, and the next charge heads
        // toward x 5, which gives a positive x.
        Seconds(0.8f);
        Assert.True(body.velocity.x > 1f);
    }

    [Fact]
    public void ShooterFacesThePlayerAndFiresAfterItsFirstSecond() {
        MakePlayer();
        ShootEnemy enemy = MakeEnemy<ShootEnemy>(6f, 0f);
        enemy.GetComponent<Character>().Weapons.Add(Gun(faction: Health.Faction.Enemy));
        // Nothing is fired in the first 0.9 s, yet the enemy already faces −x toward the player at
        // the origin.
        Seconds(0.9f);
        Assert.Equal(0, Count<Damage>());
        Near(new Vector3(-1f, 0f, 0f), enemy.transform.forward);
        Seconds(0.2f);
        // Shots fly at ShootSpeed 10. With ShootRate 5 a second shot follows 0.2 s later, and each
        // lasts 0.4 s, so two are alive at 1.3 s.
        Near(new Vector3(-10f, 0f, 0f), Object.FindObjectOfType<Damage>().GetComponent<Rigidbody>().velocity);
        Seconds(0.2f);
        Assert.Equal(2, Count<Damage>());
    }

    /// <summary>
    /// Builds a boss whose minions each carry a Light and whose barrier carries a Renderer, so
    /// Count&lt;Light&gt;() counts minions and Count&lt;Renderer&gt;() counts barriers. Its two
    /// enemy guns get Range 40 so that shots toward a player 30 units away stay alive for 4 s at
    /// speed 10.
    /// </summary>
    static BossEnemy MakeBoss() {
        BossEnemy boss = MakeEnemy<BossEnemy>(0f, 0f);
        boss.GetComponent<Health>().MaxHealth = 12;
        boss.TriggerRange = 50f;
        boss.NumBarriers = 3;
        boss.WaveSize = 2;
        boss.SpawnRange = 3f;
        boss.ShootInterval = 0.5f;
        boss.Barrier = Engine.Prefab("Barrier");
        Add<Renderer>(boss.Barrier);
        boss.SpawnEnemies = new[] { Engine.Prefab("Minion") };
        Add<Light>(boss.SpawnEnemies[0]);
        for (int i = 0; i < 2; i++) {
            Weapon gun = Gun(faction: Health.Faction.Enemy);
            gun.Range = 40f;
            boss.GetComponent<Character>().Weapons.Add(gun);
        }
        return boss;
    }

    [Fact]
    public void BossShootsEveryIntervalAndPlacesABarrierWithAWave() {
        MakePlayer(0f, 30f);
        BossEnemy boss = MakeBoss();
        // One projectile is expected after 1.1 s and a second after another 0.5 s interval, even
        // though two weapons are attached.
        Seconds(1.1f);
        Assert.Equal(1, Count<Damage>());
        Near(new Vector3(0f, 0f, 1f), boss.transform.forward);
        Seconds(0.5f);
        Assert.Equal(2, Count<Damage>());
        // A hit of 4 takes health from 12 to 8. That brings one barrier at (0, 0, 4), between the
        // boss and the player, and one wave of two minions.
        boss.GetComponent<Health>().Hit(4, Health.Faction.Player);
        Engine.Step();
        Near(new Vector3(0f, 0f, 4f), GameObject.Find("Barrier").transform.position);
        Assert.Equal(2, Count<Light>());
    }

    [Fact]
    public void BossPlacesOneBarrierPerThresholdAndOnlyOneAtATime() {
        MakePlayer(0f, 30f);
        Health health = MakeBoss().GetComponent<Health>();
        // Total damage of 2, 4, 7, 10 and 11 leaves health at 10, 8, 5, 2 and 1. A wave is
        // expected at 8, 5 and 2, none at 10, and no fourth at 1 because NumBarriers is 3. No more
        // than one barrier is ever present.
        int[] hits = { 2, 2, 3, 3, 1 }, waves = { 0, 1, 2, 3, 3 };
        for (int i = 0; i < hits.Length; i++) {
            // Waiting 0.12 s outlasts the 0.1 s invulnerability, so each hit lands.
            Seconds(0.12f);
            health.Hit(hits[i], Health.Faction.Player);
            Engine.Step();
            Assert.Equal(waves[i] * 2, Count<Light>());
            Assert.Equal(waves[i] > 0 ? 1 : 0, Count<Renderer>());
        }
        // After 10 s the last barrier is expected to be gone.
        Seconds(10f);
        Assert.Equal(0, Count<Renderer>());
    }

    [Fact]
    public void ExplosionPushesHurtsAndStunsBodies() {
        Add<ScreenShake>(cam.gameObject, s => { s.ShakeTime = 1f; s.ShakeIntensity = 5f; });
        Player player = MakePlayer(1f, 0f);
        Rigidbody body = player.GetComponent<Rigidbody>();
        Engine.Step();
        Quaternion rest = cam.transform.localRotation;
        // The blast at the origin has radius 3 and reaches the player at x 1. It is expected to
        // push the player away with HorizontalForce 10, lift it with VerticalForce 4 and take 2
        // health.
        Add<Explosion>(Body("Boom", 0f, 0f, 3f, true), e => {
            e.Damage = 2;
            e.HorizontalForce = 10f;
            e.VerticalForce = 4f;
            e.Effect = Engine.Prefab("Flash");
        });
        Engine.Step();
        Near(new Vector3(10f, 4f, 0f), body.velocity);
        Assert.Equal(8, player.GetComponent<Health>().HealthPoints);
        Assert.NotNull(GameObject.Find("Flash"));
        Assert.NotEqual(rest, cam.transform.localRotation);
        // The push holds through 0.4 s while the player is stunned. By 0.6 s, with no input, the
        // horizontal speed is zeroed but the vertical speed remains.
        Seconds(0.4f);
        Near(new Vector3(10f, 4f, 0f), body.velocity);
        Seconds(0.2f);
        Near(new Vector3(0f, 4f, 0f), body.velocity);
    }
}
