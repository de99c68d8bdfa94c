/*
 * Editor-created asset holding a weapon's projectile prefab, firing parameters, and the key label
 * and visibility used by WeaponBar.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon", menuName = "IAGJ/Weapon")]
public class Weapon : ScriptableObject {

    public GameObject ProjectilePrefab;

    public float ShootRate;

    public float ShootSpeed;

    public float SpreadRange;

    public int NumProjectiles = 1;

    public float Range = 20.0f;

    public bool ShowButton = true;

    public string FireKey;
}
