using UnityEngine;

public class PlayerAnimation : MonoBehaviour {
	public Animator animator;
	private Rigidbody body;
	
	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody> ();
		animator.SetBool ("isWalking", false);
	}
	
	// Update is called once per frame
	void Update () {
		// Any nonzero speed counts as walking, including falling or knockback.
		if (body.velocity.magnitude > 0) {
			animator.SetBool ("isWalking", true);
		} else {
			animator.SetBool ("isWalking", false);
		}
	}
}
