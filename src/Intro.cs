/*
 * Hides this object when the Submit button is pressed.
 */
using UnityEngine;

public class Intro : MonoBehaviour {
    void Start() {
        
    }

    void Update() {
        if (gameObject.activeSelf && Input.GetButtonDown("Submit")) {
            gameObject.SetActive(false);
        }
    }
}
