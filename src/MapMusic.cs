using UnityEngine;

public class MapMusic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		bool isMusicOn = PlayerPrefs.GetInt ("musicOff", 0) == 0;

		// Only the first music object survives; a later duplicate destroys itself so tracks do not
		// stack across scene loads.
		if (GameObject.FindGameObjectsWithTag ("Music").Length == 1) {
			if (isMusicOn) {
				GameObject.FindGameObjectsWithTag("Music") [0].GetComponent<AudioSource> ().volume = 0.03f;
			} else {
				GameObject.FindGameObjectsWithTag("Music") [0].GetComponent<AudioSource> ().volume = 0f;
			}
			gameObject.GetComponent<AudioSource> ().Play ();
		} else {
			GameObject audio = GameObject.Find ("MapBackgroundMusic");
			if (audio != null) {
				if (isMusicOn) {
					audio.GetComponent<AudioSource> ().volume = 0.03f;
				} else {
					audio.GetComponent<AudioSource> ().volume = 0f;
				}
			}
			// Volume is still applied to the surviving players so a changed setting takes effect
			// on this scene.
			Destroy (gameObject);
			GameObject audio2 = GameObject.Find ("CoverBackgroundMusic");
			if (audio2 != null) {
				if (isMusicOn) {
					audio2.GetComponent<AudioSource> ().volume = 0.03f;
				} else {
					audio2.GetComponent<AudioSource> ().volume = 0f;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
