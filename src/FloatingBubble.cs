/*
 * Runs a map bubble that bobs endlessly and opens a level. Start begins a ping-pong tween with a
 * random delay of up to 1 s and keeps its id, so cancelAnimation and resetAnimation can stop or
 * restart it. A click plays the canvas sound, then either shows loading and loads the scene named
 * by level after 0.5 s, or opens the no-lives popup.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FloatingBubble : MonoBehaviour {

	private int lean;
	public float posY = 600;
	public string level = string.Empty;
	private GameObject floatingBubbleText;

	// Use this for initialization
	void Start () {
		lean = LeanTween.moveLocalY (gameObject, posY, 1.5f).setDelay (Random.Range (0f, 1f)).setLoopPingPong ().setEaseInOutSine ().id;
		Translation.Translator trans = TranslationEngine.Instance.Trans;
		if (floatingBubbleText != null) {
			floatingBubbleText.GetComponent<Text> ().text = trans["checkpoint-save"];
		} else {
			print ("ERROR");
		}
	}

	// Update is called once per frame
	void Update () {

	}

	public void cancelAnimation () {
		LeanTween.cancel (lean);
	}

	public void resetAnimation () {
		LeanTween.cancel (lean);
		lean = LeanTween.moveLocalY (gameObject, posY, 1.5f).setLoopPingPong ().setEaseInOutSine ().id;
	}

	public void clickBubble () {
		if (GameObject.Find ("Canvas").GetComponent<AudioSource> () != null) {
			if (PlayerPrefs.GetInt ("soundOff", 0) == 0) {
				GameObject.Find ("Canvas").GetComponent<AudioSource> ().Play ();
			}
		}
		// Lives are only checked here; nothing in this class deducts one.
		if (PlayerPrefs.GetInt ("lifes") > 0) {
			GameObject.Find ("Canvas").GetComponent<Map> ().loadingPanel.SetActive (true);
			GameObject.Find ("Canvas").GetComponent<Map> ().loadingIdle.transform.position = new Vector3(0f, 0.7f, -1f);
			Invoke ("loadLevel", 0.5f);
		} else {
			GameObject.Find ("Canvas").GetComponent<UIPopups> ().animateNoLifesPopup ();
		}
	}

	/// <summary>
	/// Any cover or map music objects are destroyed before the scene switch.
	/// </summary>
	private void loadLevel () {
		GameObject coverMusic = GameObject.Find("CoverBackgroundMusic");
		if (coverMusic != null) {
			Destroy (coverMusic);
		}
		GameObject mapMusic = GameObject.Find("MapBackgroundMusic");
		if (mapMusic != null) {
			Destroy (mapMusic);
		}
		SceneManager.LoadScene (level);
	}
}
