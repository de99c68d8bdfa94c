/*
 * Runs a boss that, once active, stands still facing the player and fires a randomly chosen weapon
 * on a timer. Each time its health drops past the next of NumBarriers evenly spaced fractions, it
 * places a temporary barrier and spawns a wave of minions. The Enemy base calls ActiveUpdate and
 * supplies p, character and health.
 */
using UnityEngine;

public class BossEnemy : Enemy {
    public int NumBarriers;
    public GameObject Barrier;
    public GameObject[] SpawnEnemies;
    public int WaveSize;
    public float SpawnRange;
    public float ShootInterval;

    GameObject currentBarrier;

    int barrierIndex = 0;
    int weaponIndex = 0;

    float shootTimer = 1f;

    protected override void ActiveUpdate() {

        // Shoot a weapon
        shootTimer -= Time.deltaTime;
        // If Shoot refuses because the weapon is cooling down, the timer stays negative and the
        // shot is retried every frame. A new weapon and interval are picked only after a shot
        // fires.
        if (shootTimer < 0f &&
            character.Shoot(p.transform.position, character.Weapons[weaponIndex])) {
            weaponIndex = Random.Range(0, character.Weapons.Count);
            shootTimer = ShootInterval;
        }

        // Face the player
        character.SetVelocity(Vector3.zero);
        Vector3 diff = p.transform.position - this.transform.position;
        diff.y = 0;
        diff.Normalize();
        this.transform.forward = diff;

        // Check for barrier deployment
        float nextThresh = 1f - ((float)(barrierIndex + 1) / (NumBarriers + 1));
        if ((float)health.HealthPoints / health.MaxHealth < nextThresh) {
            barrierIndex++;
            if (currentBarrier != null) {
                Destroy(currentBarrier);
            }
            // Four units toward the player, lasting ten seconds; a barrier still standing is
            // replaced.
            currentBarrier = Instantiate(Barrier, transform.position + diff * 4f, Quaternion.identity);
            currentBarrier.transform.forward = diff;
            Destroy(currentBarrier, 10f);

            SpawnWave();
        }
    }

    void SpawnWave() {
        for (int i = 0; i < WaveSize; i++) {
            GameObject prefab = SpawnEnemies[Random.Range(0, SpawnEnemies.Length)];
            Vector3 offset = new Vector3(Random.Range(-SpawnRange, SpawnRange), 0, Random.Range(-SpawnRange, SpawnRange));
            Instantiate(prefab, transform.position + offset, Quaternion.identity);
        }
    }
}
