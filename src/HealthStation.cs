/*
 * Sells healing while the player stands in its trigger and can afford Cost. A progress bar fills
 * over CompletionTime. Each time it completes, one health point is bought, and this repeats until
 * health is full.
 */
using UnityEngine;

public class HealthStation : MonoBehaviour {
    public float CompletionTime;
    public int Cost;

    public GameObject CompletionBar;
    public GameObject BackgroundBar;
    public GameObject HealEffect;

    Player currentPlayer;
    float timer;

    Vector3 barScale;

    void Start() {
        barScale = CompletionBar.transform.localScale;

        // Turns both bars to line up with the camera's right axis.
        CompletionBar.transform.right = Camera.main.transform.right;
        BackgroundBar.transform.right = Camera.main.transform.right;
    }

    void Update() {
        // Being unable to afford Cost hides the bars and resets progress, the same as leaving.
        bool active = currentPlayer != null && currentPlayer.Money >= Cost;

        CompletionBar.SetActive(active);
        BackgroundBar.SetActive(active);

        if (active) {
            Health health = currentPlayer.GetComponent<Health>();
            // At full health, progress pauses instead of charging.
            if (health.HealthPoints != health.MaxHealth) {
                timer += Time.deltaTime;
                setBarWidth(timer / CompletionTime);

                if (timer > CompletionTime) {
                    // The overshoot is kept, so with CompletionTime 1, a 1.02 s total carries 0.02
                    // s into the next point.
                    timer -= CompletionTime;
                    currentPlayer.Money -= Cost;
                    health.Heal(1);

                    Instantiate(HealEffect, currentPlayer.transform.position, HealEffect.transform.rotation);
                }
            }
        } else {
            timer = 0;
            setBarWidth(0f);
        }
    }

    void setBarWidth(float a) {
        Vector3 scale = new Vector3(barScale.x * a, barScale.y, barScale.z);
        CompletionBar.transform.localScale = scale;
    }

    /// <summary>
    /// Only the most recent player to enter is tracked; leaving clears it.
    /// </summary>
    void OnTriggerEnter(Collider c) {
        Player p = c.GetComponent<Player>();
        if (p != null) {
            currentPlayer = p;
        }
    }
    
    void OnTriggerExit(Collider c) {
        if (c.GetComponent<Player>() != null) {
            currentPlayer = null;
        }
    }
}
