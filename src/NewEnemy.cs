using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's new-enemy info panel (the object named NewEnemy; the panel is its first child).
/// UIControls shows it once the new-elements panel has closed; it closes from its
/// button (Hide) or by itself when the run starts.
/// </summary>
public class NewEnemy : MonoBehaviour {

	private GameObject panel;

	private bool shown = false;

	void Start () {
		if (transform.childCount > 0) {
			panel = transform.GetChild (0).gameObject;
		}
	}

	void Update () {
		if (!shown) {
			return;
		}
		foreach (GameObject player in GameObject.FindGameObjectsWithTag ("Player")) {
			if (player.GetComponent<NewPlayer> () != null && player.GetComponent<NewPlayer> ().active) {
				Hide ();
				return;
			}
		}
	}

	public void ShowEnemyInfo () {
		if (panel == null) {
			return;
		}
		shown = true;
		LeanTween.cancel (panel);
		panel.SetActive (true);
		Image image = panel.GetComponent<Image> ();
		if (image != null) {
			Color color = image.color;
			color.a = 0f;
			image.color = color;
		}
		LeanTween.alpha (panel.GetComponent<RectTransform> (), 1f, 0.4f).setDelay (0.1f);
	}

	public void Hide () {
		if (!shown || panel == null) {
			return;
		}
		shown = false;
		LeanTween.cancel (panel);
		LeanTween.alpha (panel.GetComponent<RectTransform> (), 0f, 0.3f).setOnComplete (() => {
			panel.SetActive (false);
		});
	}
}
