/*
 * Holds back non-player characters that overlap this trigger within half a second of Start, then,
 * once a Player enters, releases them one at a time in random order every SpawnInterval seconds.
 * Each release shows SpawnIndicator for half a second before the character is reactivated. spawns
 * keeps every captured character and removeQueue only those not yet released. When every entry in
 * spawns has been destroyed, OnClear is invoked once.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SpawnZone : MonoBehaviour {

    public float SpawnInterval;

    public GameObject SpawnIndicator;

    public UnityEvent OnClear;

    private float startTime;

    private float spawnTimer;

    private bool spawning;

    private bool triggered;

    private List<GameObject> removeQueue = new List<GameObject>();

    private List<GameObject> spawns = new List<GameObject>();

	// Use this for initialization
	void Start () {
        startTime = Time.time;
        spawnTimer = SpawnInterval;
	}
	
	// Update is called once per frame
	void Update () {

        // Nothing is released until a Player has entered and set spawning.
        if(removeQueue.Count > 0 && spawning) {
            spawnTimer -= Time.deltaTime;

            if (spawnTimer < 0) {
                spawnTimer = SpawnInterval;
                // The integer Random.Range excludes its upper bound, so with 3 queued characters
                // it picks index 0, 1 or 2.
                GameObject spawn = removeQueue[Random.Range(0, removeQueue.Count)];
                StartCoroutine(spawnSequence(spawn));
                // Removing the character from the queue means each one is started exactly once.
                removeQueue.Remove(spawn);
            }
        }

        bool clear = true;
        foreach (GameObject spawn in spawns) {
            // Destroyed Unity objects compare equal to null, so only live characters keep the zone
            // uncleared; an empty list also counts as clear.
            if(spawn != null) {
                clear = false;
                break;
            }
        }

        if(clear && !triggered) {
            triggered = true;
            OnClear.Invoke();
        }

	}

    private void OnTriggerEnter(Collider c) {

        float timeSinceStart = Time.time - startTime;

        if(c.GetComponent<Character>() != null) {
            if(c.GetComponent<Player>() == null) {
                // Only characters touching the zone in its first half second are captured.
                if(timeSinceStart < 0.5f) {
                    c.gameObject.SetActive(false);
                    removeQueue.Add(c.gameObject);
                    spawns.Add(c.gameObject);
                }
            } else {
                spawning = true;
            }
        }
    }

    IEnumerator spawnSequence(GameObject spawn) {
        
        GameObject indicator = Instantiate(SpawnIndicator, spawn.transform.position, Quaternion.identity);

        // The indicator stays up this long before the character reappears at the same position.
        yield return new WaitForSeconds(0.5f);

        Destroy(indicator);
        spawn.SetActive(true);
    }
}
