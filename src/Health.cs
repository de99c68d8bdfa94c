/*
 * Tracks hit points for any object. Hit filters by faction and applies damage. After each applied
 * hit it starts a blinking invulnerability window and notifies every IDamageListener on the
 * object. At zero it destroys the object with an optional death effect. Falling below y = -20
 * counts as a fatal hit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Health : MonoBehaviour {
    public int MaxHealth;
    public Faction FactionType;
    public float InvulnerableTime;
    public bool ShakeCamera;
    public GameObject DeathEffect;
    public GameObject DamageEffect;

    int healthPoints;
    float invulnerableTimer;
    SkinnedMeshRenderer[] meshes;

    void Start() {
        healthPoints = MaxHealth;
        meshes = GetComponentsInChildren<SkinnedMeshRenderer>();
    }
    
    void Update() {
        invulnerableTimer -= Time.deltaTime;
        foreach (var mesh in meshes) {
            // Blinks in 0.125 s halves while the timer runs. Once it is negative, C# % gives a
            // negative remainder, which is below 0.125, so the meshes stay visible.
            mesh.enabled = ((invulnerableTimer % 0.25f) < 0.125f);
        }

        // A 1000 damage hit is a kill for any MaxHealth up to 1000.
        if (transform.position.y < -20f) {
            Hit(1000, Faction.Any);
        }
    }

    /** Apply damage to this Health if it doesn't match the owner's faction.
     * Returns whether the hit was applied.
     */
    public bool Hit(int amount, Faction f) {
        // Faction.Any hits everyone; otherwise the hit lands only on a different faction.
        if (f != FactionType || f == Faction.Any) {
            if (invulnerableTimer < 0) {
                healthPoints -= amount;
                healthPoints = Mathf.Clamp(healthPoints, 0, MaxHealth);

                // Further hits are rejected until this runs out.
                invulnerableTimer = InvulnerableTime;

                // Invoke the OnDamage event
                ExecuteEvents.Execute<IDamageListener>(gameObject, null,
                    (x, y) => x.OnDamage());

                if (healthPoints <= 0) {
                    Destroy(gameObject);

                    if (DeathEffect != null) {
                        Instantiate(DeathEffect, transform.position, DeathEffect.transform.rotation);
                    }
                } else {
                    if (DamageEffect != null) {
                        Instantiate(DamageEffect, transform.position, DamageEffect.transform.rotation);
                    }
                }

                if (ShakeCamera) {
                    FindObjectOfType<ScreenShake>().Shake();
                }

                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// Clamped like damage, so healing never exceeds MaxHealth.
    /// </summary>
    public void Heal(int amount) {
        healthPoints += amount;
        healthPoints = Mathf.Clamp(healthPoints, 0, MaxHealth);
    }

    public int HealthPoints {
        get {
            return healthPoints;
        }
    }

    public enum Faction {
        Player,
        Enemy,
        Any
    }
}
