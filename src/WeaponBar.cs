/*
 * Builds one button for each visible weapon of the Player's Character and shrinks each button's
 * fade image every frame to show the reload time left. The whole bar is rebuilt whenever the
 * character's weapon count changes, for example after WallText adds a weapon. weapons and
 * fadeImages stay index-aligned, one entry per button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WeaponBar : MonoBehaviour {

    public GameObject WeaponButtonPrefab;

    private Character c;

    private List<Weapon> weapons = new List<Weapon>();

    /// <summary>
    /// Counts every weapon, hidden ones included, so it can be compared with c.Weapons.Count.
    /// </summary>
    private int numWeapons;

    private List<Image> fadeImages = new List<Image>();

    private Vector2 fadeSize;

	// Use this for initialization
	void Start () {
        UpdateBar();
	}

    // Update is called once per frame
    void Update() {
        for (int i = 0; i < weapons.Count; i++) {

            // If GetReadyness returns 0.25, reloadLeft is 0.75 and the fade image is 75% of its
            // stored height.
            float reloadLeft = 1 - c.GetReadyness(weapons[i]);
            fadeImages[i].rectTransform.sizeDelta = new Vector2(fadeSize.x, fadeSize.y * reloadLeft);

        }

        if (c.Weapons.Count != numWeapons) {
            UpdateBar();
        }
        
    }

    private void UpdateBar() {

        foreach (Transform button in transform) {
            // Destroy is deferred to the end of the frame, so the old buttons remain until then.
            Destroy(button.gameObject);
        }
        weapons.Clear();
        fadeImages.Clear();

        Player player = FindObjectOfType<Player>();
        c = player.GetComponent<Character>();
        numWeapons = c.Weapons.Count;

        for (int i = 0; i < c.Weapons.Count; i++) {
            Weapon w = c.Weapons[i];
            if (w.ShowButton) {
                weapons.Add(w);
                GameObject go = Instantiate(WeaponButtonPrefab);
                go.transform.SetParent(transform, false);

                go.GetComponentInChildren<Text>().text = w.FireKey;
                Image[] images = go.GetComponentsInChildren<Image>();
                // The second Image found in the button prefab is taken as the fade overlay.
                fadeImages.Add(images[1]);
                // Every button comes from the same prefab, so the last stored size serves for all
                // of them.
                fadeSize = images[1].rectTransform.sizeDelta;
                
            }
        }
    }

    
}
