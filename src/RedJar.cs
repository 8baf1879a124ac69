/*
 * Thrown jar that destroys itself on contact. If the "Player" object is invincible when the jar
 * spawns, the jar's collider becomes a trigger, so it passes through bodies and is removed by
 * OnTriggerEnter2D instead.
 */
using UnityEngine;

public class RedJar : MonoBehaviour
{
    public float slowMultiply = 1f;
    // Start is called before the first frame update    
    void Start()
    {
        GameObject player = GameObject.Find("Player");
        if (player != null && player.GetComponent<NewPlayer>().invincible && this.GetComponent<Collider2D>() != null)
        {
            this.GetComponent<Collider2D>().isTrigger = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnCollisionEnter2D(Collision2D collider)
    {
        // Contacts with objects whose name contains "JarWomanCollider" are skipped, so touching
        // the thrower's collider does not remove the jar.
        if (!collider.gameObject.name.Contains("JarWomanCollider"))
        {
            Destroy(this.gameObject);
        }
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!collider.gameObject.name.Contains("JarWomanCollider") && !collider.gameObject.name.Contains("CameraPoint") && !collider.gameObject.name.Contains("GoldenBall"))
        {
            Destroy(this.gameObject);
        }
    }
    public void DestroyWithFading()
    {
        Destroy(this.gameObject);
    }
}
