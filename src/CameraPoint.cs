using UnityEngine;

/// <summary>
/// Keeps the camera on the player: the CameraPoint (a trigger area the projectiles ignore) follows
/// the player and the main camera follows it. While slow, the level's opening, it pans there
/// slowly; on arrival the opening ends and the start info is shown. With noMovement the camera
/// stays where the scene put it.
/// </summary>
public class CameraPoint : MonoBehaviour {

	public bool slow = false;
	public bool noMovement = false;
	// Share of the remaining distance covered in a second of the slow pan.
	public float slowSpeed = 1.5f;
	// Camera position relative to the player.
	public Vector3 offset;

	private NewPlayer player;
	private bool opening = false;
	private bool started = false;

	void Start () {
	}

	void Update () {
		if (slow && !opening) {
			opening = true;
			if (GameObject.Find ("Canvas") != null && GameObject.Find ("Canvas").GetComponent<UIPopups> () != null) {
				GameObject.Find ("Canvas").GetComponent<UIPopups> ().isMoving = true;
			}
		}
		if (noMovement) {
			if (slow) {
				EndOpening ();
			}
			return;
		}
		if (player == null) {
			player = FindPlayer ();
			if (player == null) {
				return;
			}
		}

		// Once the run is over at the goal, the goal camera tween owns the camera.
		if (player.dead) {
			started = false;
		} else if (player.active) {
			started = true;
		} else if (started) {
			return;
		}

		Transform cam = Camera.main != null ? Camera.main.transform : transform;
		float x = player.transform.position.x + offset.x;
		float y = player.transform.position.y + offset.y;
		if (slow) {
			float k = Mathf.Min (1.0f, slowSpeed * Time.deltaTime);
			float cx = cam.position.x + (x - cam.position.x) * k;
			float cy = cam.position.y + (y - cam.position.y) * k;
			if (Mathf.Abs (x - cx) > 0.02f || Mathf.Abs (y - cy) > 0.02f) {
				x = cx;
				y = cy;
			} else {
				EndOpening ();
			}
		}
		transform.position = new Vector3 (x, y, transform.position.z);
		cam.position = new Vector3 (x, y, cam.position.z);
	}

	// The opening is over: the start info (tap to play) is shown, as NewPlayer does at once when
	// the level resumes from a checkpoint. Tutorials start from their own button.
	void EndOpening () {
		slow = false;
		opening = false;
		GameObject canvas = GameObject.Find ("Canvas");
		if (canvas == null) {
			return;
		}
		if (canvas.GetComponent<UIPopups> () != null) {
			canvas.GetComponent<UIPopups> ().isMoving = false;
		}
		UIControls controls = canvas.GetComponent<UIControls> ();
		if (controls != null && !controls.home && canvas.GetComponent<Tutorial> () == null && (player == null || !player.active)) {
			controls.active = true;
			controls.showInfo ();
		}
	}

	NewPlayer FindPlayer () {
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("Player")) {
			NetworkNewPlayer net = go.GetComponent<NetworkNewPlayer> ();
			if (net != null) {
				if (net.isLocalPlayer) {
					return net;
				}
			} else if (go.GetComponent<NewPlayer> () != null) {
				return go.GetComponent<NewPlayer> ();
			}
		}
		return null;
	}
}
