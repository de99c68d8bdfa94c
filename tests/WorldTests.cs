/*
 * World tests cover coin pickup, the paid health station, spawn zones and timed removal. Each
 * builds trigger bodies with Body() and moves the player either by setting its transform or by
 * walking it with Input.Axes. They then check money, health, active flags and object counts after
 * Seconds.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : Level {
    [Fact]
    public void OnlyThePlayerCollectsACoin() {
        Player player = MakePlayer();
        int money = player.Money;
        Target("Rock", Health.Faction.Enemy, 3f, 0f);
        // The coin overlaps an enemy-faction body first and must survive that contact. It vanishes
        // only when the player walks the 3 units to it, at 5 units/s within 0.6 s.
        GameObject coin = Object.Instantiate(Coin(), new Vector3(3f, 0f, 0f), Quaternion.identity);
        coin.GetComponent<CoinPickup>().Amount = 12;
        Engine.Step(2);
        Assert.True(coin);
        Input.Axes["Horizontal"] = 1f;
        Seconds(0.6f);
        Assert.False(coin);
        Assert.Equal(money + 12, player.Money);
        Assert.NotNull(GameObject.Find("Sparkle"));
    }

    /// <summary>
    /// A station with a 0.5 s fill, a cost of 5 per hit point and a completion bar 2 wide, so fill
    /// progress shows as scale x running from 0 to 2.
    /// </summary>
    static HealthStation Station() => Add<HealthStation>(Body("Station", 5f, 0f, 2f, true), s => {
        s.CompletionTime = 0.5f;
        s.Cost = 5;
        s.CompletionBar = new GameObject("Bar");
        s.CompletionBar.transform.localScale = new Vector3(2f, 1f, 1f);
        s.BackgroundBar = new GameObject("Background");
        s.HealEffect = Engine.Prefab("Glow");
    });

    [Fact]
    public void StationHealsOneHitPointPerCostUntilTheMoneyRunsShort() {
        Player player = MakePlayer();
        player.Money = 12;
        Health health = player.GetComponent<Health>();
        HealthStation station = Station();
        Engine.Step();
        health.Hit(3, Health.Faction.Enemy);
        Engine.Step();
        Assert.False(station.CompletionBar.activeSelf);
        // With money 12 and health 7, the bar reads 0.6 of 2, or 1.2, after 0.3 s. One point is
        // then bought (health 8, money 7), then another (health 9, money 2). Money 2 is below the
        // cost, so the bar hides.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Seconds(0.3f);
        Assert.True(station.BackgroundBar.activeSelf);
        Assert.Equal(1.2f, station.CompletionBar.transform.localScale.x, 1);
        Seconds(0.3f);
        Assert.Equal(8, health.HealthPoints);
        Assert.Equal(7, player.Money);
        Assert.NotNull(GameObject.Find("Glow"));
        Seconds(0.5f);
        Assert.Equal(9, health.HealthPoints);
        Assert.Equal(2, player.Money);
        Assert.False(station.CompletionBar.activeSelf);
    }

    [Fact]
    public void StationWaitsForMoneyAndMissingHealthAndResetsWhenLeft() {
        Player player = MakePlayer(5f, 0f);
        // Money 3 is below Cost, so nothing shows. With money 10 but full health, the bar shows
        // empty.
        player.Money = 3;
        HealthStation station = Station();
        Seconds(0.6f);
        Assert.False(station.CompletionBar.activeSelf);
        player.Money = 10;
        Seconds(0.6f);
        Assert.True(station.CompletionBar.activeSelf);
        Assert.Equal(0f, station.CompletionBar.transform.localScale.x);
        player.GetComponent<Health>().Hit(1, Health.Faction.Enemy);
        Seconds(0.3f);
        // Stepping out for one frame resets the 0.3 s of progress. Another 0.3 s is then short of
        // the 0.5 s fill, so no point is bought.
        player.transform.position = new Vector3(20f, 0f, 0f);
        Engine.Step();
        player.transform.position = new Vector3(5f, 0f, 0f);
        Seconds(0.3f);
        Assert.Equal(10, player.Money);
        Assert.Equal(9, player.GetComponent<Health>().HealthPoints);
    }

    /// <summary>
    /// A zone of radius 5 with both enemies inside it at x ±2. The player is placed at the given x,
    /// so 20 starts outside the zone and 0 inside.
    /// </summary>
    static SpawnZone Zone(float playerX, out MoveEnemy a, out MoveEnemy b) {
        SpawnZone zone = Add<SpawnZone>(Body("Zone", 0f, 0f, 5f, true), z => {
            z.SpawnInterval = 0.3f;
            z.SpawnIndicator = Engine.Prefab("Marker");
            z.OnClear = new UnityEvent();
        });
        MakePlayer(playerX, 0f);
        a = MakeEnemy<MoveEnemy>(2f, 0f);
        b = MakeEnemy<MoveEnemy>(-2f, 0f);
        return zone;
    }

    [Fact]
    public void SpawnZoneHidesEnemiesAndReleasesThemAfterThePlayerEnters() {
        Zone(20f, out MoveEnemy a, out MoveEnemy b);
        Seconds(1f);
        // The enemies stay hidden while the player is away. Entering the zone shows a marker
        // first, then releases one enemy at a time near its original spot.
        Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
        Object.FindObjectOfType<Player>().transform.position = new Vector3(0f, 0f, 4f);
        Seconds(0.4f);
        Assert.NotNull(GameObject.Find("Marker"));
        Assert.Equal(0, Count<Enemy>());
        Seconds(0.5f);
        Enemy first = Object.FindObjectOfType<Enemy>();
        Assert.Equal(1, Count<Enemy>());
        Assert.True(Vector3.Distance(first == a ? new Vector3(2f, 0f, 0f) : new Vector3(-2f, 0f, 0f), first.transform.position) < 0.5f);
        Seconds(0.4f);
        Assert.Equal(2, Count<Enemy>());
    }

    [Fact]
    public void SpawnZoneIsClearedOnceWhenItsLastEnemyDies() {
        SpawnZone zone = Zone(0f, out MoveEnemy a, out MoveEnemy b);
        int clears = 0;
        zone.OnClear.AddListener(() => clears++);
        Seconds(0.9f);
        // Killing one enemy leaves OnClear unfired, and killing the last one fires it exactly
        // once.
        Object.FindObjectOfType<Enemy>().GetComponent<Health>().Hit(5, Health.Faction.Player);
        Seconds(0.5f);
        Assert.Equal(0, clears);
        Object.FindObjectOfType<Enemy>().GetComponent<Health>().Hit(5, Health.Faction.Player);
        Seconds(0.5f);
        Assert.False(a || b);
        Assert.Equal(1, clears);
    }

    [Fact]
    public void RemovedAfterItsTime() {
        // The object is alive at 0.2 s and gone by 0.4 s, after its 0.3 s time.
        DestroyAfterTime smoke = Add<DestroyAfterTime>(new GameObject("Smoke"), d => d.DestroyTime = 0.3f);
        Seconds(0.2f);
        Assert.True(smoke);
        Seconds(0.2f);
        Assert.False(smoke);
    }
}
