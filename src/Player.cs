/*
 * Reads player input each frame. It moves relative to the camera, with a timed dash and cooldown.
 * It turns to face the mouse's point on the horizontal plane at the player's height. Each weapon
 * whose FireKey is held fires through Character. Money is kept in a static field between scene
 * loads.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Character))]
public class Player : MonoBehaviour {
    public float WalkSpeed;
    public float DashSpeed;
    public float DashTime;
    public float DashCooldown;
    public int Money;
    
    Character character;
    float dashTimer;
    /// <summary>
    /// OnDisable stores Money and Awake restores it, so a reloaded or next scene keeps the total.
    /// </summary>
    static int savedMoney;

    void Awake() {
        Money = savedMoney;
    }

    void Start() {
        character = GetComponent<Character>();
    }

    void Update() {
        dashTimer -= Time.deltaTime;

        if (Input.GetButton("Dash") && dashTimer < 0) {
            // Dashing lasts while the timer exceeds DashCooldown. With DashTime 0.2 and
            // DashCooldown 1, the dash lasts 0.2 s and the next can start 1.2 s after pressing.
            dashTimer = DashTime + DashCooldown;
        }

        Vector2 axisInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        Vector3 camRight = Camera.main.transform.right;
        Vector3 camForward = Camera.main.transform.forward;
        // Flattened so looking down with a tilted camera still moves the player horizontally.
        camForward.y = 0;
        camForward.Normalize();
        Vector3 vel = axisInput.x * camRight + axisInput.y * camForward;
        bool dashing = dashTimer > DashCooldown;
        float speed = dashing ? DashSpeed : WalkSpeed;
        character.SetVelocity(vel.normalized * speed);

        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        // If the mouse ray misses this plane, neither aiming nor shooting happens that frame.
        Plane p = new Plane(Vector3.up, Vector3.up * transform.position.y);

        float dist;
        if (p.Raycast(r, out dist)) {
            Vector3 point = r.GetPoint(dist);

            Vector3 dir = point - transform.position;
            dir.y = 0;
            dir.Normalize();
            transform.forward = dir;

            foreach (var weapon in character.Weapons) {
                if (Input.GetKey(weapon.FireKey)) {
                    character.Shoot(point, weapon);
                }
            }
        }
    }

    void OnDisable() {
        savedMoney = Money;
    }
}
