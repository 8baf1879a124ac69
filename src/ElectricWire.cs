/*
 * Follows the sprite frames of the first child's animation to move a collider object and switch it
 * on and off. While state is true, frame "electric_wire_1_8" enables the collider and tweens it to
 * finalPosition over 0.5 s; "electric_wire_3_1" tweens it back to initialPosition. Frames "_1_11"
 * and "_3_6" disable the collider, and "_3_3" enables it.
 */
using UnityEngine;

public class ElectricWire : MonoBehaviour
{
    /// <summary>
    /// True while the collider is at or heading to initialPosition; flipping it as each tween
    /// starts means a frame that shows across many Update calls starts only one tween.
    /// </summary>
    bool state = true;
    GameObject wireCollider;
    Vector3 initialPosition, finalPosition;
    void Start()
    {
        wireCollider.transform.position = initialPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("electric_wire_1_8") && state)
        {
            wireCollider.GetComponent<Collider2D>().enabled = true;
            state = false;
            LeanTween.move(wireCollider, this.finalPosition, 0.5f);
        }
        else if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("electric_wire_1_11"))
        {
            wireCollider.GetComponent<Collider2D>().enabled = false;
        }
        else if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("electric_wire_3_1") && !state)
        {
            state = true;
            LeanTween.move(wireCollider, this.initialPosition, 0.5f);
        }
        else if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("electric_wire_3_3"))
        {
            wireCollider.GetComponent<Collider2D>().enabled = true;
        }
        else if (this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Contains("electric_wire_3_6"))
        {
            wireCollider.GetComponent<Collider2D>().enabled = false;
        }
    }
}
