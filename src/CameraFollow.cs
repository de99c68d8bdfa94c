using UnityEngine;

public class CameraFollow : MonoBehaviour {

    GameObject target;

    // Use this for initialization
    void Start() {
        target = FindObjectOfType<Player>().gameObject;
    }
	
    // Update is called once per frame
    void FixedUpdate() {
        if (target != null) {
            Vector3 diff = target.transform.position - transform.position;
            // Closes a fraction of the gap each physics step, for example a fifth with 0.02 s
            // steps, so the camera eases onto the target.
            transform.position += diff * Time.fixedDeltaTime * 10f;
        }
    }
}
