/*
 * Shows the player's money as a counter that scrolls toward the real value and grows while far
 * from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyLabel : MonoBehaviour {

    Text text;
    Player player;

    float scrollAmount;
    float targetAmount;

    Vector3 scale;

    void Start() {
        text = GetComponent<Text>();
        scale = text.transform.localScale;
        player = FindObjectOfType<Player>();

        scrollAmount = player.Money;
        targetAmount = player.Money;
    }

    void Update() {
        if (player != null) {
            targetAmount = player.Money;
        }
        

        float diff = targetAmount - scrollAmount;
        float change = Time.deltaTime * 30f;
        // Scrolls at most 30 per second; a gain of 15 takes half a second to show fully.
        scrollAmount += Mathf.Clamp(diff, -change, change);

        // The label grows with the remaining gap, so 40 coins still to count doubles its size; a
        // negative gap shrinks it.
        text.transform.localScale = scale * (1 + diff / 40f);

        text.text = Mathf.RoundToInt(scrollAmount).ToString();
    }
}
