/*
 * An enemy that walks straight toward the player at Speed.
 */
using UnityEngine;

public class MoveEnemy : Enemy {
    public float Speed = 4f;

    protected override void ActiveUpdate() {
        Vector3 diff = p.transform.position - transform.position;
        character.SetVelocity(new Vector2(diff.x, diff.z).normalized * Speed);
    }
}
