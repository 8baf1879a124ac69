/*
 * Drifts a cloud leftward to x = -200 at a steady speed. Each time it arrives, it respawns at 8000
 * with a new random height.
 */
using UnityEngine;

public class SmallCloud : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float randomX = Random.Range (-200f, 8000f);
		float posY = Random.Range (-700f, -300f);
		// This gives a speed of 82 units per second. For example, starting at 8000 takes 100 s,
		// which matches moveCloud's fixed 100 s.
		float timeToGo = (-200 - randomX) * (-1f / 82.0f);
		gameObject.transform.localPosition = new Vector3(randomX, posY, gameObject.transform.position.z);
		LeanTween.moveLocalX (gameObject, -200, timeToGo).setOnComplete (moveCloud);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void moveCloud () {
		float startX = 8000;
		float posY = Random.Range (-700f, -300f);
		float timeToGo = 100;
		gameObject.transform.localPosition = new Vector3(startX, posY, gameObject.transform.position.z);
		LeanTween.moveLocalX (gameObject, -200, timeToGo).setOnComplete (moveCloud);
	}
}
