/*
 * Deals Amount damage in Faction's name to any Health it touches, through collisions or, when
 * enabled, triggers.
 */
using UnityEngine;

public class Damage : MonoBehaviour {
    public Health.Faction Faction;
    public GameObject DestroyEffect;
    public bool UseTrigger = false;
	public int Amount = 1;
    public bool DestroyOnContact = true;

    /// <summary>
    /// Collisions destroy the object on contact whether or not the hit was applied.
    /// </summary>
    void OnCollisionEnter(Collision c) {
        var health = c.collider.GetComponent<Health>();
        if (health != null) {
            health.Hit(Amount, Faction);
        }

        if (DestroyOnContact) {
            Destroy(gameObject);

            if (DestroyEffect != null) {
                GameObject obj = Instantiate(DestroyEffect, transform.position, Quaternion.identity);
                Destroy(obj, 0.05f);
            }
        }
    }
    
    /// <summary>
    /// On the trigger path, the object is destroyed only when Hit returns true. It passes through
    /// its own faction and through targets that are still invulnerable.
    /// </summary>
    void OnTriggerEnter(Collider c) {
        if (UseTrigger) {
            var health = c.GetComponent<Health>();
            if (health != null && health.Hit(Amount, Faction)) {
                Destroy(gameObject);

                if (DestroyEffect != null) {
                    GameObject obj = Instantiate(DestroyEffect, transform.position, Quaternion.identity);
                    Destroy(obj, 0.05f);
                }
            }
        }
    }
}
