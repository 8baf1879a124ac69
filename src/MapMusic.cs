/*
 * Sets up background music on start, using 0.03 volume when music is on and 0 when it is off.
 */
using UnityEngine;

public class MapMusic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		bool isMusicOn = PlayerPrefs.GetInt ("musicOff", 0) == 0;

		// With exactly one Music-tagged object, that object's volume is set and this source plays.
		// Otherwise this object is destroyed and the volume is applied to the existing map and
		// cover music.
		if (GameObject.FindGameObjectsWithTag ("Music").Length == 1) {
			if (isMusicOn) {
				GameObject.FindGameObjectsWithTag("Music") [0].GetComponent<AudioSource> ().volume = 0.03f;
			} else {
				GameObject.FindGameObjectsWithTag("Music") [0].GetComponent<AudioSource> ().volume = 0f;
			}
			gameObject.GetComponent<AudioSource> ().Play ();
		} else {
			GameObject mapMusic = GameObject.Find ("MapBackgroundMusic");
			if (mapMusic != null) {
				if (isMusicOn) {
					mapMusic.GetComponent<AudioSource> ().volume = 0.03f;
				} else {
					mapMusic.GetComponent<AudioSource> ().volume = 0f;
				}
			}
			Destroy (gameObject);
			GameObject coverMusic = GameObject.Find ("CoverBackgroundMusic");
			if (coverMusic != null) {
				if (isMusicOn) {
					coverMusic.GetComponent<AudioSource> ().volume = 0.03f;
				} else {
					coverMusic.GetComponent<AudioSource> ().volume = 0f;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
