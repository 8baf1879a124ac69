using UnityEngine;

/// <summary>
/// Holds the animator off for a random 0 to 5 seconds so copies of the same animation do not play
/// in step.
/// </summary>
public class RandomAnimator : MonoBehaviour {

	private Animator animator;

	// Use this for initialization
	void Start () {
		Randomize ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void Randomize () {
		animator = GetComponent<Animator> ();
		animator.enabled = false;
		float delay = Random.Range (0f, 500f) / 100.0f;
		Invoke("ResetAnimator", delay);
	}

	void ResetAnimator() {
		animator.enabled = true;
	}
}
