using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one line of text at a time in a UI Text and blanks it DISPLAY_TIME seconds after the last
/// SetText.
/// </summary>
public class Dialog : MonoBehaviour {
    Queue<string> dialog = new Queue<string>();
    public float DISPLAY_TIME = 3f;
    float remainingTime = 0f;
    Text guitext;

    public void AddDialog(string[] text) {
        for (int i = 0; i < text.Length; i++) {
            dialog.Enqueue(text[i]);
        }
    }

    void Start() {
        guitext = GetComponent<Text>();
        guitext.text = string.Empty;
    }

    // Update is called once per frame
    void Update() {
        remainingTime -= Time.deltaTime;
        // Pinned at zero so the countdown never goes negative; the next queued line, if any, is
        // shown, else the text stays blank.
        if (remainingTime <= 0) {
            remainingTime = 0f;
            guitext.text = string.Empty;
            if (dialog.Count > 0) {
                SetText(dialog.Dequeue());
            }
        }
    }

    /// <summary>
    /// A new line replaces the current one and restarts the full DISPLAY_TIME.
    /// </summary>
    public void SetText(string text) {
        guitext.text = text;
        remainingTime = DISPLAY_TIME;
    }
}
