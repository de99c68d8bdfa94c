using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {

    public float DestroyTime;

	// Use this for initialization
	void Start () {
        // Removes the object DestroyTime seconds after it starts.
        Destroy(gameObject, DestroyTime);
	}
}
