using UnityEngine;

/// <summary>
/// A manhole cover (tagged Floor) that lifts the player. At rest it sits at minYPosition; once its
/// PlatformTrigger starts it, it rises by height while the player stays on, waits at the top, and
/// sinks back to minYPosition when the player has left (or died). It carries a standing player
/// with it.
/// </summary>
public class Platform : MonoBehaviour {

	// 1 is the vertical lift: NewPlayer starts it when the player, in the trigger, reaches the
	// wall. Any other type starts when the player lands on the cover. Types 1 and -1 also make the
	// player's jump off the cover a running jump.
	public int type = 0;
	public float minYPosition;
	public float height = 2.0f;
	public float speed = 1.5f;
	// Set by UIPopups while the pause menu (or the shop) is open.
	public bool pause = false;
	[HideInInspector]
	public PlatformTrigger trigger;

	// 0 at rest, 1 rising, 2 at the top, 3 sinking.
	private int state = 0;

	void Start () {
	}

	public void StartMoving () {
		if (state == 0 || state == 3) {
			state = 1;
		}
	}

	void Update () {
		if (pause || state == 0) {
			return;
		}

		bool playerIsOn = trigger != null && trigger.playerIsOn;
		float y = transform.position.y;
		float newY = y;
		if (state == 1) {
			if (!playerIsOn) {
				state = 3;
			} else {
				newY = Mathf.Min (y + speed * Time.deltaTime, minYPosition + height);
				if (newY >= minYPosition + height) {
					state = 2;
				}
			}
		} else if (state == 2) {
			if (!playerIsOn) {
				state = 3;
			}
		}
		if (state == 3) {
			newY = Mathf.Max (y - speed * Time.deltaTime, minYPosition);
			if (newY <= minYPosition) {
				state = 0;
			}
		}
		if (newY == y) {
			return;
		}

		transform.position = new Vector3 (transform.position.x, newY, transform.position.z);

		// The cover carries the player standing on it and pins it down with the platform gravity.
		NewPlayer player = trigger != null ? trigger.player : null;
		if (playerIsOn && player != null && !player.dead && player.jumping == 0) {
			Vector3 p = player.transform.position;
			player.transform.position = new Vector3 (p.x, p.y + newY - y, p.z);
			player.setPlatformGravity ();
		}
	}
}
