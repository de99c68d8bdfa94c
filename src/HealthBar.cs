/*
 * Shrinks a UI bar's width to the player's health fraction, using the bar's starting size as full.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
    Health target;
    RectTransform rect;
    Vector2 size;
    int maxHealth;

    void Start() {
        target = FindObjectOfType<Player>().GetComponent<Health>();
        rect = GetComponent<RectTransform>();
        size = rect.sizeDelta;
    }

    void Update() {
        int hp = 0;
        if (target != null) {
            maxHealth = target.MaxHealth;
            hp = target.HealthPoints;
        }

        // Once the player is destroyed, hp stays 0 while maxHealth keeps its last value, so the
        // bar empties.
        float percent = (float)hp / maxHealth;
        rect.sizeDelta = new Vector2(size.x * percent, size.y);
    }
}
