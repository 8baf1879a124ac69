/*
 * Launches a kicked ball and removes it on contact. StartKick, called right after instantiation,
 * places and pushes the ball, or destroys it at once if no living player is found. Start adapts
 * collisions for invincibility and two-player games. Any hit outside the listed exceptions
 * destroys the ball, through the local player's CmdDestroy when networked and one is known.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RedBall : NetworkBehaviour {
	public int direction = 1;
	public float slowMultiply = 1f;
	public Vector3 initialPosition;
	GameObject localPlayer;
	
	void Start () {
		GameObject player = GameObject.Find ("Player");
		// An invincible player turns the collider into a trigger, so contacts come through
		// OnTriggerEnter2D instead of physics.
		if (player != null && player.GetComponent<NewPlayer>().invincible && this.GetComponent<Collider2D>() != null)
			this.GetComponent<Collider2D>().isTrigger = true;
		// With exactly two players, the ball ignores the remote one and remembers the local one
		// for networked destruction.
		if (GameObject.FindGameObjectsWithTag ("Player").Length == 2) {
			foreach(GameObject auxGO in GameObject.FindGameObjectsWithTag ("Player")){
				if(!auxGO.GetComponent<NetworkNewPlayer>().localP){
					Physics2D.IgnoreCollision(auxGO.GetComponent<Collider2D>(), this.GetComponent<Collider2D>());
				}else{
					localPlayer = auxGO;
				}
			}
		}
	}

	void Update () {
	
	}

	public void StartKick(){

		if(GameObject.FindGameObjectWithTag("Player") != null && GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayer>() != null && !GameObject.FindGameObjectWithTag("Player").GetComponent<NewPlayer>().dead ) {
			this.gameObject.transform.position = initialPosition;
			// The force is 300 × direction × slowMultiply; for example, direction -1 with
			// slowMultiply 0.5 gives -150 on x.
			this.GetComponent<Rigidbody2D>().AddForce( new Vector2(300*direction*slowMultiply, 0) );
			if(this.gameObject.transform.childCount > 0){
				LeanTween.scale(this.gameObject.transform.GetChild(0).gameObject, new Vector3(5, 5, 1), 1.25f);
			}
		} else {
			Destroy(this.gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D collider) {
		if (!collider.gameObject.name.Contains ("AngryKid")) {
			if( GameObject.Find( "NetworkManager" ) != null) {
				if(localPlayer != null)
					localPlayer.GetComponent<NetworkNewPlayer>().CmdDestroy(this.gameObject);
				else
					Destroy(this.gameObject);
			} else {
				Destroy(this.gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collider) {
		// The ball passes through manhole triggers, kids, camera points and golden balls.
		if (!collider.gameObject.name.Contains ("ManholeTrigger") && !collider.gameObject.name.Contains ("AngryKid") && !collider.gameObject.name.Contains ("CameraPoint") && !collider.gameObject.name.Contains ("GoldenBall"))
			if( GameObject.Find( "NetworkManager" ) != null) {
				if(localPlayer != null)
					localPlayer.GetComponent<NetworkNewPlayer>().CmdDestroy(this.gameObject);
				else
					Destroy(this.gameObject);
			} else {
				Destroy(this.gameObject);
			}
	}

	public void DestroyWithFading(){
		LeanTween.alpha( this.gameObject, 0f, 0.15f ).setOnComplete( ()=> { if(null != this.gameObject){ Destroy(this.gameObject); } } );
	}
}
