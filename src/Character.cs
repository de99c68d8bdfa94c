/*
 * Moves a Rigidbody body and fires weapons for both the player and enemies. SetVelocity is ignored
 * while the stun timer is non-negative. OnDamage and Stun set that timer. Shoot records each
 * weapon's last fire time, and GetReadyness reads those times back for display. Step and shot
 * sounds go through PlayClip on an optional AudioSource.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Character : MonoBehaviour, IDamageListener {
    
    public List<Weapon> Weapons = new List<Weapon>();
    public bool FaceMoveDirection = true;
    public float StunTime;

    public AudioClip ShootClip;
    public AudioClip StepClip;

    Rigidbody rb;
    Collider c;
    /// <summary>
    /// Counts down every frame; movement is accepted only once it is below zero.
    /// </summary>
    float stunTimer;
    Dictionary<Weapon, float> lastFiredDict = new Dictionary<Weapon, float>();
    AudioSource audioSource;
    float lastStepTime = 0;

    void Start() {
        rb = GetComponent<Rigidbody>();
        c = GetComponent<Collider>();
        audioSource = GetComponent<AudioSource>();
    }

    void Update() {
        stunTimer -= Time.deltaTime;

        // Plays a footstep at most every half second while moving faster than one unit per second.
        if (rb.velocity.magnitude > 1f && (Time.time - lastStepTime) > 0.5f) {
            lastStepTime = Time.time;
            PlayClip(StepClip, 0.4f, 0.5f);
        }
    }

    /// <summary>
    /// Maps the 2D input's y onto world z, giving horizontal movement.
    /// </summary>
    public void SetVelocity(Vector2 vel) {
        if (stunTimer < 0) {
            SetVelocity(new Vector3(vel.x, 0f, vel.y));
        }
    }

    public void SetVelocity(Vector3 vel) {
        if (stunTimer < 0) {
            // Keeps the body's current vertical velocity, so gravity and knock-up impulses are not
            // overwritten.
            rb.velocity = new Vector3(vel.x, rb.velocity.y, vel.z);

            if (FaceMoveDirection) {
                vel.y = 0f;
                vel.Normalize();

                // A zero vector stays zero after Normalize, so a standing character keeps its
                // facing.
                if (vel.magnitude > 0.1f) {
                    transform.forward = vel;
                }
            }
        }
    }

    public bool Shoot(Vector3 point, Weapon weapon) {
        // Negative infinity lets a weapon's first shot fire immediately.
        if (!lastFiredDict.ContainsKey(weapon)) lastFiredDict[weapon] = float.NegativeInfinity;
        // The cooldown is 1/ShootRate seconds; ShootRate 2 allows one shot every 0.5 s.
        if (lastFiredDict[weapon] < Time.time - 1f / weapon.ShootRate) {
            lastFiredDict[weapon] = Time.time;

            for (int i = 0; i < weapon.NumProjectiles; i++) {
                Vector3 direction = point - transform.position;
                direction.y = 0;
                direction.Normalize();

                Vector3 velocity = direction * weapon.ShootSpeed;

                float angle;
                if (weapon.NumProjectiles == 1) {
                    angle = 0;
                } else {
                    // Projectiles are spread evenly from -SpreadRange to +SpreadRange degrees.
                    // With 3 projectiles and SpreadRange 15, the angles are -15, 0 and 15.
                    angle = ((float)i / (weapon.NumProjectiles - 1) * 2f - 1f) * weapon.SpreadRange;
                }

                // Spawned one unit toward the target, and the shooter's own collider is ignored so
                // the bullet does not hit it.
                GameObject bullet = Instantiate(weapon.ProjectilePrefab, transform.position + direction, Quaternion.identity);
                bullet.GetComponent<Rigidbody>().velocity = Quaternion.Euler(0f, angle, 0f) * velocity;
                Physics.IgnoreCollision(c, bullet.GetComponent<Collider>());
                // Lifetime is travel time over Range; Range 20 at ShootSpeed 10 gives 2 s.
                Destroy(bullet, weapon.Range / weapon.ShootSpeed);
            }

            PlayClip(ShootClip, 0.05f);

            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// 0 right after firing, rising linearly to 1 when the cooldown ends; a never-fired weapon
    /// reports 1.
    /// </summary>
    public float GetReadyness(Weapon w) {
        if (lastFiredDict.ContainsKey(w)) {
            float reloadTime = 1f / w.ShootRate;
            float diff = Time.time - lastFiredDict[w];
            return Mathf.Clamp(diff / reloadTime, 0f, 1f);
        } else {
            return 1f;
        }
    }

    /// <summary>
    /// Invoked through IDamageListener whenever Health applies a hit to this object.
    /// </summary>
    public void OnDamage() {
        stunTimer = StunTime;
    }

    public void Stun(float time) {
        stunTimer = time;
    }

    public void PlayClip(AudioClip clip, float pitchRange = 0f, float volume = 1f) {
        if (audioSource != null && clip != null) {
            audioSource.clip = clip;
            audioSource.pitch = 1f + Random.Range(-pitchRange, pitchRange);
            audioSource.volume = volume;
            audioSource.Play();
        }
    }
}
