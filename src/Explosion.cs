/*
 * On creation, spawns a visual effect and shakes the camera. Every body inside its trigger is
 * pushed away horizontally and upward, damaged regardless of faction and stunned for half a
 * second.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

    public int Damage;
    public float HorizontalForce;
    public float VerticalForce;

    public GameObject Effect;

    // Use this for initialization
    void Start () {
        Instantiate(Effect, transform.position, Quaternion.identity);

        FindObjectOfType<ScreenShake>().Shake();
	}
    
    void OnTriggerEnter(Collider c) {
        var rb = c.GetComponent<Rigidbody>();
        if (rb != null) {
            Vector3 dir = c.transform.position - transform.position;
            // Flattened so only HorizontalForce acts sideways and VerticalForce alone sets the
            // lift.
            dir.y = 0;
            dir.Normalize();

            rb.AddForce(dir * HorizontalForce + Vector3.up * VerticalForce, ForceMode.Impulse);

            Health health = c.GetComponent<Health>();
            if (health != null) {
                // Faction.Any makes Health apply the hit whatever its owner's faction.
                health.Hit(Damage, Health.Faction.Any);
            }

            Character character = c.GetComponent<Character>();
            if (character != null) {
                character.Stun(0.5f);
            }
        }
    }
}
