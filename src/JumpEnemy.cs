/*
 * An enemy that alternates between waiting IdleTime seconds and charging at Speed for ChargeTime
 * seconds.
 */
using UnityEngine;

public class JumpEnemy : Enemy {
    public float Speed = 5f;
    public float IdleTime;
    public float ChargeTime;

    float timer;
    bool charging;
    Vector3 dir;

    protected override void Start() {
        base.Start();
        timer = IdleTime;
    }

    protected override void ActiveUpdate() {
        timer -= Time.deltaTime;

        if (charging) {
            character.SetVelocity(new Vector2(dir.x, dir.z).normalized * Speed);
            if (timer < 0) {
                charging = false;
                timer = IdleTime;
            }
        } else {
            if (timer < 0) {
                // The direction is taken once, at the start of a charge, so the charge runs
                // straight and does not track the player.
                dir = p.transform.position - transform.position;
                charging = true;
                timer = ChargeTime;
            }
        }
    }
}
