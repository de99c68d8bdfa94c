/*
 * Ends the level the first time the player enters this trigger. It hides the HUD objects found by
 * name and asks FadeSwitch to fade to EndScene.
 */
using UnityEngine;

public class EndScreen : MonoBehaviour {

    /// <summary>
    /// Keeps repeated trigger entries from starting the ending twice.
    /// </summary>
    bool hasEnded;
    
	void Start () {
        hasEnded = false;
	}
	
	void Update () {
		
	}

    void OnTriggerEnter(Collider c) {
        if (!hasEnded && c.GetComponent<Player>()) {
            hasEnded = true;
            GameObject.Find("Health Bar Background").SetActive(false);
            GameObject.Find("Health Bar").SetActive(false);
            GameObject.Find("Weapon Bar").SetActive(false);
            GameObject.Find("Money Label").SetActive(false);
            GameObject.Find("HP").SetActive(false);

            FindObjectOfType<FadeSwitch>().FadeToScene("EndScene", 0.5f);
        }
    }
}
