/*
 * Shows text on a tablet overlay when the player stands in this trigger and presses Submit, with a
 * hint while they are in range. The first time the tablet closes, by Submit or by walking away, a
 * one-off event may show dialog text, add a weapon to the player's Character and switch on a
 * light. The hint, dialog and player objects are found by name in Start, so they must exist then.
 */
using UnityEngine;
using UnityEngine.UI;

public class WallText : MonoBehaviour {

	[TextAreaAttribute]
	public string text = "Hallo";

	private bool visited = false;

	public GameObject tablet_overlay;

	private GameObject hint_overlay;
	private Dialog dialog_overlay;
	private GameObject player;

	public GameObject event_light;

	public string event_exit = null;

	[TextAreaAttribute]
	public string event_exit_dialog;

	public Weapon event_exit_weapon;


	// Use this for initialization
	void Start () {
		hint_overlay = GameObject.Find ("HintText");
		dialog_overlay = GameObject.Find ("DialogText").GetComponent<Dialog> ();
		player = GameObject.Find ("Player");
	}

	void HandleEvent(string name) {

		if(event_exit_dialog != null ) {
			dialog_overlay.SetText (event_exit_dialog);
		}

		if (player != null && event_exit_weapon != null) {
			// The string form of GetComponent returns a plain Component, so it is cast to
			// Character.
			Character playerC = (Character)player.GetComponent ("Character");
			playerC.Weapons.Add (event_exit_weapon);
		}

		if (event_light != null) {
			event_light.GetComponent<Light> ().enabled = true;
		}
	}

	void ShowInteractionHint() {
		Text hint = hint_overlay.GetComponent<Text>();
		hint.text = "Press <Space> to examine";
	}

	void HideInteractionHint() {
		Text hint = hint_overlay.GetComponent<Text>();
		hint.text = string.Empty;
	}

	void Exit_Tablet () {
		tablet_overlay.SetActive (false);

		// visited is set only after this check, so the event runs on the first close alone.
		if (!visited && event_exit != null) {
			HandleEvent (event_exit);
		}

		visited = true;
	}

	bool playerInside = false;

	// Update is called once per frame
	void Update () {

		if (playerInside && 	 Input.GetButtonDown ("Submit")) {
			// Submit toggles the overlay: the first press opens it and fills its Text, the next
			// press closes it.
			if(!tablet_overlay.activeSelf) {
				tablet_overlay.SetActive (true);
				Text ta = tablet_overlay.GetComponentInChildren<Text> ();
				ta.text = text;
				HideInteractionHint ();
			} else {
				Exit_Tablet ();
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		// The player is matched by object name here, not by a Player component.
		if (other.name == "Player") {
			ShowInteractionHint ();
			playerInside = true;
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.name == "Player") {
			// Closing on exit lets the one-off event still fire when the player walks away without
			// pressing Submit.
			if(tablet_overlay.activeSelf) {
				Exit_Tablet ();
			}
			HideInteractionHint ();
			playerInside = false;
		}
	}
}
