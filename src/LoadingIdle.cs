using UnityEngine;

public class LoadingIdle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Awake is also called again from Start, so the idle animation is played twice during
		// startup.
		Awake ();
	}

	// Update is called once per frame
	void Update () {

	}

	public void Awake () {
		gameObject.GetComponent<Animator> ().Play ("loading_idle");
	}
}
