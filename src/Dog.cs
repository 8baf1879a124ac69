/*
 * Patrols a dog back and forth along X between minX and maxX with LeanTween, flipping its sprite
 * at the start of each leg. Types 2 and 3 start running on their own: when an object named
 * "NetworkManager" exists, the host drives a Cmd/Rpc loop in which each finished tween sends
 * Cmd_move again; otherwise StartMoving chains itself through setOnComplete. Other types wait idle
 * until something sets moving and calls StartMoving, and touching the Player clears moving so the
 * dog comes to rest. ResetDog restores the pose captured in Start.
 */
using UnityEngine;
using UnityEngine.Networking;
public class Dog : NetworkBehaviour
{
    /// <summary>
    /// +1 heads toward maxX and -1 toward minX; it is negated before each leg, so the default -1
    /// makes the first leg go to maxX.
    /// </summary>
    public float direction = -1f;
    public float maxX,minX;
    public bool moving;
    public int type;
    public float time = 3f;
    /// <summary>
    /// One leg lasts time * slowMultiply seconds, e.g. 3 * 2 = 6 seconds.
    /// </summary>
    public float slowMultiply = 1f;
    public bool idle = true,useInitPos;
    public LTDescr anim;
    private float initialDirection;
    private Vector3 initialPosition, initialScale;
    // Start is called before the first frame update
    void Start()
    {
        // Captured only when useInitPos is set, and ResetDog reads these values only under the
        // same flag.
        if (useInitPos)
        {
            initialPosition = this.gameObject.transform.position;
            initialScale = this.gameObject.transform.localScale;
            initialDirection = this.direction;
        }
        if (type == 2 || type == 3)
        {
            if (GameObject.Find("NetworkManager") != null)
            {
                if (GameObject.Find("NetworkManager").GetComponent<SimpleMatchMaker>().isHost)
                {
                    Cmd_Animate();
                    Cmd_move();
                }
            }
            else
                StartMoving();
            if (this.transform.childCount > 0)
            {
                this.transform.GetChild(1).GetComponent<Animator>().Play("dog_run");
                this.transform.GetChild(0).GetComponent<Animator>().Play("dog_run_glow");
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    void OnCollisionEnter2D(Collision2D collider) {
        // Type 3 ignores the player and keeps patrolling; for other types, clearing moving takes
        // effect at the next StartMoving call, not mid-leg.
        if (type != 3 && collider.gameObject.tag == "Player")
        { 
            moving = false;
        }
    }
    [Command]
    void Cmd_move()
    {
        Rpc_FlipScale();
    }
    [ClientRpc]
    void Rpc_FlipScale()
    {
        // The flip and tween run only where this is not the local player object, and the finished
        // tween calls Cmd_move again, which keeps the networked loop going.
        if(!isLocalPlayer)
            {
            direction = -direction;
            transform.localScale = new Vector3(direction * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            LeanTween.cancel(gameObject);
            anim = LeanTween.moveX(gameObject, direction == 1 ? maxX : minX, time * slowMultiply).setOnComplete(Cmd_move).setEase(LeanTweenType.linear);
        }
    }
    [Command]
    public void Cmd_Animate()
    {
        Rpc_Animate();
    }
    [ClientRpc]
    void Rpc_Animate()
    {
        if (!isLocalPlayer)
        {
            this.transform.GetComponent<Animator>().Play("dog_run");
            
        }
    }
    public void StartMoving()
    {
        // When networked, movement comes only from the Rpc loop, so the local chain stops here.
        if (GameObject.Find("NetworkManager") != null)
        {
            return;
        }
        else if (null != this)
        {
            // Unity makes a destroyed component compare equal to null, so a tween that completes
            // after destruction does nothing.
            direction = -direction;
            transform.localScale = new Vector3(direction * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            if (!moving)
            {
                // Worked case: with moving false, a type 0 dog that has just reached minX flips to
                // 1 and matches, so direction goes back to -1, the idle clip plays and no tween
                // starts. The next call then heads to maxX. Type 1 rests at maxX in the same way,
                // and types 2 and 3 never match.
                if ((direction == 1 && type == 0) || (direction == -1 && type == 1))
                {
                    direction = direction * -1;
                    if (this.transform.childCount == 0)
                        this.gameObject.transform.GetComponent<Animator>().Play("dog_idle");
                    else
                    {
                        this.gameObject.transform.GetChild(1).GetComponent<Animator>().Play("dog_idle");
                        this.gameObject.transform.GetChild(0).GetComponent<Animator>().Play("dog_idle_glow");
                    }
                    idle = true;
                    return;
                }
            }
            // Each completed leg calls StartMoving again, which is what makes the patrol repeat.
            anim = LeanTween.moveX(gameObject, direction == 1 ? maxX : minX, time * slowMultiply).setOnComplete(StartMoving).setEase(LeanTweenType.linear);            
        }
    }
    public void CancelAnim()
    {
        // Stops the current leg and starts the next one at once from the current spot, in the
        // reversed direction.
        if(type != 3)
        {
            LeanTween.cancel(gameObject);
            StartMoving();
        }
    }
    public void ResetDog()
    {
        // Reset applies only offline and never to type 3; type 2 keeps its moving flag so it can
        // run again.
        if (GameObject.Find("NetworkManager") == null)
        {
            if (type == 3)
                return;
            if (type != 2)
                moving = false;
            if (useInitPos)
            {
                // A run under way is stopped so it cannot carry the dog off the restored spot; the
                // dog then waits idle for its trigger, and type 2 starts over by itself.
                LeanTween.cancel(gameObject);
                this.direction = initialDirection;
                this.gameObject.transform.position = initialPosition;
                this.gameObject.transform.localScale = initialScale;
                if (type == 2)
                    StartMoving();
                else
                {
                    idle = true;
                    if (this.transform.childCount == 0)
                        this.gameObject.transform.GetComponent<Animator>().Play("dog_idle");
                    else
                    {
                        this.gameObject.transform.GetChild(1).GetComponent<Animator>().Play("dog_idle");
                        this.gameObject.transform.GetChild(0).GetComponent<Animator>().Play("dog_idle_glow");
                    }
                }
            }
        }
    }
}
