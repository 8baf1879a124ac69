using UnityEngine;

/// <summary>
/// The trigger area over a manhole cover (the objects in NewPlayer.platforms). auxPlayerIsOn is
/// true while the player is inside it; playerIsOn once the player stands on the cover, which sets
/// the platform moving.
/// </summary>
public class PlatformTrigger : MonoBehaviour {

	public GameObject platform;
	public bool auxPlayerIsOn = false;
	public bool playerIsOn = false;
	[HideInInspector]
	public NewPlayer player;

	void Start () {
		if (platform != null && platform.GetComponent<Platform> () != null) {
			platform.GetComponent<Platform> ().trigger = this;
		}
	}

	void Update () {
		if (player == null) {
			return;
		}
		// A dead player is off the cover; the respawn puts the cover back down.
		if (player.dead) {
			auxPlayerIsOn = false;
			playerIsOn = false;
			return;
		}
		// Every type but the vertical one (which NewPlayer starts at the wall) moves while the
		// player stands on the cover in this area, and sinks back once the player is off it.
		if (platform == null || platform.GetComponent<Platform> ().type == 1) {
			return;
		}
		if (auxPlayerIsOn && player.onPlatform) {
			if (!playerIsOn) {
				playerIsOn = true;
				StartMoving ();
			}
		} else {
			playerIsOn = false;
		}
	}

	public void StartMoving () {
		if (platform == null) {
			return;
		}
		Platform p = platform.GetComponent<Platform> ();
		p.trigger = this;
		p.StartMoving ();
	}

	void OnTriggerEnter2D (Collider2D other) {
		NewPlayer p = getPlayer (other);
		if (p != null) {
			player = p;
			auxPlayerIsOn = true;
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (getPlayer (other) != null) {
			auxPlayerIsOn = false;
			playerIsOn = false;
		}
	}

	// Only the local player counts in a match.
	NewPlayer getPlayer (Collider2D other) {
		if (other.gameObject.tag != "Player") {
			return null;
		}
		NetworkNewPlayer net = other.gameObject.GetComponent<NetworkNewPlayer> ();
		if (net != null && !net.isLocalPlayer) {
			return null;
		}
		return other.gameObject.GetComponent<NewPlayer> ();
	}
}
