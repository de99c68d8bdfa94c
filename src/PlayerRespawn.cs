/*
 * Waits for the player object to be destroyed, then after Delay seconds asks FadeSwitch to reload
 * the active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerRespawn : MonoBehaviour {

    Player player;
    public float Delay = 1f;

	void Start () {
        player = FindObjectOfType<Player>();
	}
	
	void Update () {
        if (player == null) {
            StartCoroutine(resetScene());
            // Stops Update so the reload starts once; the coroutine keeps running.
            enabled = false;
        }
	}

    IEnumerator resetScene() {
        // Gives the death effects time to play before the fade.
        yield return new WaitForSeconds(Delay);

        FindObjectOfType<FadeSwitch>().FadeToScene(SceneManager.GetActiveScene().name, 4f);
    }
}
