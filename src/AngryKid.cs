/*
 * Fires a RedBall each time this kid's kick animation reaches its kick_7 frame. It reads the
 * sprite from the kid itself or, when it has children, from its first child. The state flag makes
 * it fire once per kick, and the kick_2 frame re-arms it. With a NetworkManager object in the
 * scene the ball is spawned through a server command; otherwise it is created locally.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class AngryKid : NetworkBehaviour {
	public RedBall redBall;
	public float slowMultiply = 1f;
	public bool flip;
	public bool state = true;
	public Vector3 redBallPosition;
	
	void Start () {
		if (flip || (SceneManager.GetActiveScene().name.Contains ("Multiplayer") && this.transform.position.x < 0))
			this.transform.localScale = new Vector3 (-1, 1, 1);
	}
	
	void Update () {
		if (((this.transform.childCount == 0 && this.GetComponent<SpriteRenderer>().sprite.name.Contains("kick_7")) ||
		    (this.transform.childCount > 0 && this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("kick_7"))) && state) {
			state=false;
			if(GameObject.Find("NetworkManager") != null)
			{
				// A positive x scale sends the ball with direction -1, while a mirrored kid kicks
				// it toward +1.
				Cmd_InstantiateRedBall(this.gameObject.transform.localScale.x>0, redBallPosition, slowMultiply);
			}
			else
			{
				RedBall ball = Instantiate(redBall, redBallPosition, Quaternion.identity);
				ball.direction = this.gameObject.transform.localScale.x>0?-1:1;
				ball.slowMultiply = slowMultiply;
				ball.initialPosition = redBallPosition;
				ball.StartKick();
			}
		}
		else if (((this.transform.childCount == 0 && this.GetComponent<SpriteRenderer>().sprite.name.Contains("kick_2")) ||
		    (this.transform.childCount > 0 && this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("kick_2"))) && !state) {
			state=true;
		}
	}

	[Command]
	public void Cmd_InstantiateRedBall(bool direction, Vector3 auxRedBallPosition, float auxSlowMultiply){
		RedBall ball = Instantiate(redBall, auxRedBallPosition, Quaternion.identity);
		ball.direction = direction?-1:1;
		ball.slowMultiply = auxSlowMultiply;
		// The server copy pins the start depth to z = -2, whatever z was passed in.
		ball.initialPosition = new Vector3(auxRedBallPosition.x, auxRedBallPosition.y, -2);
		ball.StartKick();
		NetworkServer.Spawn (ball.gameObject);
	}

	void InstantiateRedBall(){

	}	
}
