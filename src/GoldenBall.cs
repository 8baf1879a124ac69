/*
 * Collectible ball that reacts once to the first "Player"-tagged trigger contact: it floats up,
 * scales and fades out, stores its pickup in PlayerPrefs and lights one counter slot for each
 * picked ball in the scene. resetProperties reverses this almost instantly and hides four counter
 * slots, so the ball can be picked again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoldenBall : MonoBehaviour {

    public bool picked;
    public int ballId;
    public bool tutorial;
    public GameObject ballCounter;

    private float originalYPosition;

    // Use this for initialization
    void Start ()
    {
        // Stored so resetProperties can bring the ball back to its height after the pickup MoveBy
        // raised it by 1 unit.
        originalYPosition = transform.position.y;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !picked)
        {
            // Set before the loop so this ball counts itself as picked.
            picked = true;
            iTween.MoveBy(this.gameObject, iTween.Hash("y", 1f, "time", 1f, "delay", 0f));
            iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "delay", 0.15f));
            iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "delay", 0.15f));

            bool allPicked = true;

            int index = 0;
            // Each picked ball lights the next counter child, so with 3 of 5 balls picked,
            // children 0 to 2 are active whatever the order of pickup.
            foreach (GameObject goldenBall in GameObject.FindGameObjectsWithTag("GoldenBall"))
            {
                if (!goldenBall.GetComponent<GoldenBall>().picked)
                    allPicked = false;
                else
                {
                    ballCounter.transform.GetChild(index).gameObject.SetActive(true);
                    index++;
                }
	
            }

            // For example, scene "Level1" with ballId 2 gives the key "Level1goldenball_2".
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "goldenball_" + ballId, 1);
            SafePlayerPrefs.Save();

            // index here is the number of picked balls, so the popup appears on the third pickup
            // of a tutorial ball.
            if (tutorial && index == 3) {
                GameObject.Find("Canvas").GetComponent<UIPopups>().animateTutorialPopup();
            }

        }
    }

    public void resetProperties() {
        picked = false;

        // A time of 0.001 seconds makes the reset effectively instant.
        iTween.MoveTo(this.gameObject, iTween.Hash("y", originalYPosition, "time", 1f * 0.001f, "delay", 0f));
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0.75f, "y", 0.75f, "time", 1f * 0.001f, "delay", 0f));
        iTween.ColorTo(this.gameObject, iTween.Hash("a", 1f, "time", 1f * 0.001f, "delay", 0f));

        ballCounter.transform.GetChild(0).gameObject.SetActive(false);
        ballCounter.transform.GetChild(1).gameObject.SetActive(false);
        ballCounter.transform.GetChild(2).gameObject.SetActive(false);
        ballCounter.transform.GetChild(3).gameObject.SetActive(false);
    }
}
