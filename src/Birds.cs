/*
 * Networked bird object whose look and collision are set from the server: each public Cmd_ method
 * runs on the server and relays to a ClientRpc, so every client plays the same clip and sets the
 * same collider state. When the object has children, animators on the children are used instead of
 * the one on the root. playIdle plays the idle clip locally, with no networking.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Birds : NetworkBehaviour
{
    public int id;
    /// <summary>
    /// Starts at -1 and changes only through Rpc_SetOwner, so -1 means no owner value has been
    /// broadcast yet.
    /// </summary>
    public int isHost = -1;
    void Start()
    {

    }
    void Update()
    {

    }
    [Command]
    public void Cmd_Play()
    {
        Rpc_Play();
    }
    [ClientRpc]
    void Rpc_Play()
    {
        if (this.transform.childCount>0)
            this.transform.GetChild(1).GetComponent<Animator>().Play("birds_idle");
        else
            this.transform.GetComponent<Animator>().Play("birds_idle");
        // Showing makes the collider solid and enabled so it blocks bodies again; Rpc_Hide
        // reverses this by making it a disabled trigger.
        this.GetComponent<Collider2D>().isTrigger =false;
        this.GetComponent<Collider2D>().enabled = true;
    }
    [Command]
    public void Cmd_Hide()
    {
        Rpc_Hide();
    }
    [ClientRpc]
    void Rpc_Hide()
    {
        this.GetComponent<Collider2D>().isTrigger = true;
        this.GetComponent<Collider2D>().enabled = false;
        if (this.transform.childCount>0)
        {
            // Hiding plays the hidden clip on both child animators, while showing restarts only
            // the child at index 1.
            this.transform.GetChild(0).GetComponent<Animator>().Play("birds_hidden");
            this.transform.GetChild(1).GetComponent<Animator>().Play("birds_hidden");
        }
        else
            this.transform.GetComponent<Animator>().Play("birds_hidden");
    }
    [Command]
    public void Cmd_SetOwner(int owner)
    {
        Rpc_SetOwner(owner);
    }
    [ClientRpc]
    void Rpc_SetOwner(int owner)
    {
        this.isHost = owner;
    }
    public void playIdle() {       
        if (transform.childCount > 0)
            transform.GetChild(1).GetComponent<Animator>().Play("birds_idle");
        else
            transform.GetComponent<Animator>().Play("birds_idle");
    }
}
