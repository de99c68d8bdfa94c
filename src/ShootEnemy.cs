/*
 * An enemy that faces the player and, after its first second active, fires its first weapon.
 */
using UnityEngine;

public class ShootEnemy : Enemy {

    float timer;

    protected override void ActiveUpdate() {
        timer += Time.deltaTime;

        // The timer is never reset, so from then on Shoot is tried every frame and the weapon's
        // cooldown sets the rate.
        if (timer > 1f) {
            character.Shoot(p.transform.position, character.Weapons[0]);
        }

        Vector3 diff = p.transform.position - transform.position;
        diff.y = 0;
        diff.Normalize();

        transform.forward = diff;
    }
}
