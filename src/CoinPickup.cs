/*
 * Gives the player Amount money on touching this trigger, then removes the coin and spawns the
 * pickup effect.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour {

    public GameObject PickupEffect;
    public int Amount;

    void OnTriggerEnter(Collider c) {
        Player p = c.GetComponent<Player>();
        if (p != null) {
            p.Money += Amount;
            Destroy(gameObject);
            Instantiate(PickupEffect, transform.position, PickupEffect.transform.rotation);
        }
    }
}
