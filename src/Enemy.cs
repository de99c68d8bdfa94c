/*
 * Base class for enemies. Each one stays idle until the player comes within TriggerRange or the
 * enemy takes damage. After that, the subclass's ActiveUpdate runs every frame. On a fatal hit it
 * drops money.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Character))]
public abstract class Enemy : MonoBehaviour, IDamageListener {

    public float TriggerRange = 20f;
    public GameObject MoneyPrefab;

    protected Player p;
    protected Character character;
    private bool active;
    protected Health health;

    protected virtual void Start() {
        p = FindObjectOfType<Player>();
        character = GetComponent<Character>();
        health = GetComponent<Health>();
    }

    void Update() {
        if (p != null) {
			// Activation is one-way; distance is no longer checked afterwards.
			if (!active) {
                float dist = Vector3.Distance(transform.position, p.transform.position);
                if (dist < TriggerRange) {
                    active = true;
                }
            } else {
                ActiveUpdate();
            }
        }
    }

    protected abstract void ActiveUpdate();

    /// <summary>
    /// Called by Health after each applied hit, which also activates an enemy hit from outside its
    /// range.
    /// </summary>
    public void OnDamage() {
        active = true;

        // If we died, drop money
        if (health.HealthPoints == 0) {
            Quaternion rot = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
            var obj = Instantiate(MoneyPrefab, transform.position, rot);

            var pickup = obj.GetComponent<CoinPickup>();
            if (pickup != null) {
                // The integer Random.Range excludes its upper bound, giving 10 to 15 coins.
                pickup.Amount = Random.Range(10, 16);
            }
        }
    }
}
