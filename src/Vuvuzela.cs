using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Vuvuzela pickup. Blowing it (the player enters its trigger) scares away the birds with the
/// same id. Both are stored per scene as taken (1) until a checkpoint keeps them (2) or a restart
/// clears them; in a match, isHost records which side took it (1 host, 0 client), as on Birds.
/// </summary>
public class Vuvuzela : NetworkBehaviour {

	public int id;
	public int isHost = -1;
	private bool taken;

	private float originalYPosition;
	private bool hasOriginalPosition = false;

	void Start () {
		keepOriginalPosition ();
	}

	// Kept on first use too: NewPlayer may reset the pickup before this Start has run.
	void keepOriginalPosition () {
		if (!hasOriginalPosition) {
			hasOriginalPosition = true;
			originalYPosition = transform.position.y;
		}
	}

	void Update () {

	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag != "Player" || taken) {
			return;
		}
		// In a match only the local player's own pickup counts.
		NetworkNewPlayer net = other.gameObject.GetComponent<NetworkNewPlayer> ();
		if (net != null && !net.isLocalPlayer) {
			return;
		}

		PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "vuvuzela_" + id, 1);
		PlayerPrefs.SetInt (SceneManager.GetActiveScene ().name + "birds_" + id, 1);
		SafePlayerPrefs.Save ();

		int owner = -1;
		if (net != null && GameObject.Find ("NetworkManager") != null && GameObject.Find ("NetworkManager").GetComponent<SimpleMatchMaker> () != null) {
			owner = GameObject.Find ("NetworkManager").GetComponent<SimpleMatchMaker> ().isHost ? 1 : 0;
		}
		Cmd_Take (owner);

		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag ("Enemy")) {
			Birds birds = enemy.GetComponent<Birds> ();
			if (birds != null && birds.id == id) {
				if (owner != -1) {
					birds.Cmd_SetOwner (owner);
				}
				birds.Cmd_Hide ();
			}
		}
	}

	[Command]
	public void Cmd_Take (int owner) {
		Rpc_Take (owner);
	}

	[ClientRpc]
	void Rpc_Take (int owner) {
		keepOriginalPosition ();
		taken = true;
		if (owner != -1) {
			isHost = owner;
		}
		GetComponent<Collider2D> ().enabled = false;
		if (GetComponent<AudioSource> () != null && PlayerPrefs.GetInt ("soundOff", 0) == 0) {
			GetComponent<AudioSource> ().Play ();
		}
		iTween.MoveBy (this.gameObject, iTween.Hash ("y", 1f, "time", 1f, "delay", 0f));
		iTween.FadeTo (this.gameObject, iTween.Hash ("alpha", 0f, "time", 1f, "delay", 0.15f));
	}

	public void resetProperties () {
		keepOriginalPosition ();
		taken = false;
		GetComponent<Collider2D> ().enabled = true;
		iTween.Stop (this.gameObject);
		iTween.MoveTo (this.gameObject, iTween.Hash ("y", originalYPosition, "time", 1f * 0.001f, "delay", 0f));
		iTween.ColorTo (this.gameObject, iTween.Hash ("a", 1f, "time", 1f * 0.001f, "delay", 0f));
	}
}
