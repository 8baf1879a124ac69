/*
 * Spawns a red jar and moves an internal collider in step with the first child's sprite animation.
 * When a frame whose name contains "_21" shows and both throw flags allow it, one jar is created
 * beside her on the side given by the sign of localScale.x. The jar's gravity, upward push and own
 * slowMultiply are all scaled by slowMultiplyJar. Frames containing "_7" move the collider out,
 * and "jar_woman_1" moves it back.
 */
using UnityEngine;

public class JarWoman : MonoBehaviour
{
    public float slowMultiply = 1f,slowMultiplyJar= 1f;
    public bool externalCanThrow = true;
    /// <summary>
    /// Stays false until a frame without "_21" shows, so a frame held over many Update calls throws
    /// only one jar.
    /// </summary>
    bool canThrow = true;
    bool state = true;
    GameObject redJar;
    GameObject internalCollider;
    // Start is called before the first frame update    
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("_21") && canThrow && externalCanThrow)
        {
            // Spawn example: at x 4 with a negative scale, the jar appears at x 3.65, 0.7 below
            // her, at z -0.5.
            GameObject jar = GameObject.Instantiate(redJar, new Vector3(this.transform.position.x + 0.35f * (transform.localScale.x < 0 ? -1 : 1), this.transform.position.y - 0.7f, -0.5f), Quaternion.identity);
            jar.GetComponent<RedJar>().slowMultiply = slowMultiplyJar;
            jar.GetComponent<Rigidbody2D>().gravityScale = this.slowMultiplyJar;
            jar.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 1 * this.slowMultiplyJar));
            canThrow = false;
        }
        else if (!this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("_21"))
        {
            canThrow = true;
        }
        if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("_7") && state)
        {
            AnimateCollider();
            state = false;
        }
        else if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Equals("jar_woman_1") && !state)
        {
            AnimateCollider();
            state = true;
        }
    }
    private void AnimateCollider() {
        // When state is true the collider moves to local x -1.1, otherwise back to 0; either move
        // takes 0.2/slowMultiply seconds, so a slowMultiply of 2 gives 0.1 s.
        LeanTween.moveLocalX(this.internalCollider, state ? -1.1f : 0f, state ? 0.2f/this.slowMultiply : 0.2f / this.slowMultiply);
    }
}
