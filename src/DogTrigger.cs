/*
 * Trigger zone that starts or stops the dog held in the dog field when the Player enters. In
 * toggle mode each entry flips triggered: when it turns on, it sets the dog's moving flag and, if
 * the dog is idle, starts its run and run animation; when it turns off, it clears moving if
 * stopType is set, so the dog rests at the end of a matching leg. With triggering set, the zone
 * acts one way: type 0 starts the dog and marks the object named "DogTrigger" as triggered, and
 * other types only stop the dog.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DogTrigger : NetworkBehaviour
{
    public bool stopType = true;
    public bool triggered;
    public bool triggering;
    public int type;
    GameObject dog;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (triggering)
            {
                if (type == 0)
                {
                    // Setting that trigger's flag keeps its toggle in step, so the next entry
                    // there flips it to false and stops the dog instead of starting it twice.
                    GameObject.Find("DogTrigger").GetComponent<DogTrigger>().triggered = true;
                    if (!dog.GetComponent<Dog>().moving)
                    {
                        dog.GetComponent<Dog>().moving = true;
                    }
                    // The idle check stops a dog that is already running from getting a second
                    // tween chain; a running dog only has its moving flag set.
                    if (dog.GetComponent<Dog>().idle)
                    {
                        dog.GetComponent<Dog>().idle = false;
                        dog.GetComponent<Dog>().StartMoving();
                        if (dog.transform.childCount > 0)
                        {
                            dog.transform.GetChild(1).GetComponent<Animator>().Play("dog_run");
                            dog.transform.GetChild(0).GetComponent<Animator>().Play("dog_run_glow");
                        }
                        else
                            dog.GetComponent<Animator>().Play("dog_run");
                    }
                }
                else
                {
                    dog.GetComponent<Dog>().moving = false;
                }
                // Returning here keeps one-way mode from also flipping triggered.
                return;
            }
            triggered = !triggered;
            if (triggered)
            {
                if (!dog.GetComponent<Dog>().moving)
                {
                    dog.GetComponent<Dog>().moving = true;
                }
                if (dog.GetComponent<Dog>().idle)
                {
                    dog.GetComponent<Dog>().idle = false;
                    dog.GetComponent<Dog>().StartMoving();
                    if (dog.transform.childCount > 0)
                    {
                        dog.transform.GetChild(1).GetComponent<Animator>().Play("dog_run");
                        dog.transform.GetChild(0).GetComponent<Animator>().Play("dog_run_glow");
                    }
                    else
                        dog.GetComponent<Animator>().Play("dog_run");
                }
            }
            else if (stopType)
            {
                dog.GetComponent<Dog>().moving = false;
            }
        }
    }
    public void ResetDog()
    {
        // Cleared so that the first entry after a reset starts the dog again.
        triggered = false;
    }
}
