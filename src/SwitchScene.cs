/*
 * When a Player enters this trigger, asks the scene's FadeSwitch to fade to NextScene.
 */
using UnityEngine;

public class SwitchScene : MonoBehaviour {

    public string NextScene;

	
	
    private void OnTriggerEnter(Collider c) {
        if(c.GetComponent<Player>() != null) {
            FindObjectOfType<FadeSwitch>().FadeToScene(NextScene, 1f);
        }
    }
}
