/*
 * Runs a tutorial overlay that holds the player still until the on-screen button is tapped. Start
 * disables the NewPlayer component's active flag, shows the button and slides the tutorial panel
 * into view; only when that slide ends does it set the local active flag. activePlayer then starts
 * the player and, for level 1, slides the panel away. Reset and ResetActions restart the overlay
 * for levels 1 and 3: Reset slides the panel out, and one second after that slide ends
 * ResetActions restores the texts and images and calls Start again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Translation;

public class Tutorial : MonoBehaviour {

    public int TutorialLevel = 0;    //Numero de nivel del tutorial
    /// <summary>
    /// True only between the end of the panel's slide-in and the first tap that activePlayer
    /// accepts, so taps during the slide are ignored.
    /// </summary>
    private bool active = false;
    private GameObject player;
    private GameObject tutorial;
    private GameObject tutorialButton;
    private GameObject hideInfoButton;

    /// <summary>
    /// Translated first-step texts that ResetActions puts back into TutorialText.
    /// </summary>
    private string tutorial1FirstStep = "";
    private string tutorial3FirstStep = "";

    /// <summary>
    /// Scales VignetteMask to full size over 0.75 s after a 0.5 s delay.
    /// </summary>
    public void Awake()
    {
        LeanTween.scale(GameObject.Find("VignetteMask"), new Vector3(1f, 1f, 1f), .75f).setDelay(.5f).setOnComplete(() =>
        {

        });
    }
	// Use this for initialization
	public void Start () {

        // Also reached from ResetActions, so each reset stops the player again and re-runs the
        // slide-in and the translation lookups.
        player.GetComponent<NewPlayer>().active = false;

        // Hides the info button after a short delay, and the slide's completion handler hides it
        // again.
        Invoke("hideHideInfoButton", 0.01f);

        tutorialButton.SetActive(true);
        // Slides the panel to (-80, 50) with a back ease. Taps are accepted only after it arrives.
        LeanTween.move(tutorial.GetComponent<RectTransform>(), new Vector2(-80f, 50f), 0.4f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
        {
            active = true;
            hideInfoButton.SetActive(false);
        });

        var translation = TranslationEngine.Instance.Trans;
        tutorial1FirstStep = translation["tutorial-1-first"];
        tutorial3FirstStep = translation["tutorial-3-first"];
    }
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Does nothing unless active is set. It starts the run, lets the player act and clears active,
    /// so a second tap cannot start the player again.
    /// </summary>
    public void activePlayer()
    {
        if (active)
        {
            player.GetComponent<NewPlayer>().Run();
            player.GetComponent<NewPlayer>().active = true;
            tutorialButton.SetActive(false);
            active = false;

            // Only level 1 moves the panel off to y = 600 and fades its text and image here.
            if (TutorialLevel == 1)
            {
                LeanTween.move(tutorial.GetComponent<RectTransform>(), new Vector2(-80f, 600f), 0.6f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true);
                LeanTween.alpha(GameObject.Find("TutorialText").GetComponent<RectTransform>(), 0f, 0.4f);
                LeanTween.alpha(GameObject.Find("TutorialImage").GetComponent<RectTransform>(), 0f, 0.4f);
            }
        }
    }

    private void hideHideInfoButton()
    {
        hideInfoButton.SetActive(false);
    }

    /// <summary>
    /// For level 1 and 3 only: stops the player, shows the button again and moves the panel up.
    /// Other level numbers do nothing.
    /// </summary>
    public void Reset()
    {
        if (TutorialLevel == 1)
        {
            active = false;
            tutorialButton.SetActive(true);
            player.GetComponent<NewPlayer>().active = false;
            LeanTween.move(tutorial.GetComponent<RectTransform>(), new Vector2(-80f, 600f), 0.6f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
            {
                // Waits one second after the panel has left before restoring it.
                Invoke("ResetActions", 1f);
               
            });
            LeanTween.alpha(GameObject.Find("TutorialText").GetComponent<RectTransform>(), 0f, 0.4f);
            LeanTween.alpha(GameObject.Find("TutorialImageJump").GetComponent<RectTransform>(), 0f, 0.4f);
            if (GameObject.Find("TutorialImageTap") != null)
            {
                LeanTween.alpha(GameObject.Find("TutorialImageTap").GetComponent<RectTransform>(), 0f, 0.4f);
            }
        }
        else if (TutorialLevel == 3)
        {
            // Level 3 resets only when this scene has no stored checkpoint: the key is the scene
            // name followed by "selectedCheckpoint", and -1 is the value used when it is absent.
            if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "selectedCheckpoint", -1) == -1)
            {
                active = false;
                tutorialButton.SetActive(true);
                player.GetComponent<NewPlayer>().active = false;
                LeanTween.move(tutorial.GetComponent<RectTransform>(), new Vector2(-80f, 800f), 0.6f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
                {
                    Invoke("ResetActions", 1f);
                });
                LeanTween.alpha(GameObject.Find("TutorialText").GetComponent<RectTransform>(), 0f, 0.4f);
                LeanTween.alpha(GameObject.Find("TutorialImageJump").GetComponent<RectTransform>(), 0f, 0.4f);
                if (GameObject.Find("TutorialImageTap") != null)
                {
                    LeanTween.alpha(GameObject.Find("TutorialImageTap").GetComponent<RectTransform>(), 0f, 0.4f);
                }
            }
        }
    }

    /// <summary>
    /// Puts the overlay back in its first-step state, then calls Start to stop the player and
    /// re-arm the button.
    /// </summary>
    public void ResetActions()
    {
        if (TutorialLevel == 1)
        {
            LeanTween.move(tutorial.GetComponent<RectTransform>(), new Vector2(-80f, 50f), 0.4f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
            {

            });
            // Restores dark grey text (50/255 per channel) at full alpha and the main image at
            // full alpha, and makes the jump and tap hints fully transparent again.
            GameObject.Find("TutorialText").GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 255 / 255f);
            GameObject.Find("TutorialImage").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            GameObject.Find("TutorialImageJump").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            if (GameObject.Find("TutorialImageTap") != null)
            {
                GameObject.Find("TutorialImageTap").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            }

            GameObject.Find("TutorialText").GetComponent<Text>().text = tutorial1FirstStep;
            Start();
        }
        else if (TutorialLevel == 3)
        {
            LeanTween.move(tutorial.GetComponent<RectTransform>(), new Vector2(-80f, 550f), 0.4f).setDelay(0.1f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
            {

            });
            GameObject.Find("TutorialText").GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 255 / 255f);
            GameObject.Find("TutorialImage").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            GameObject.Find("TutorialImageJump").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            if (GameObject.Find("TutorialImageTap") != null)
            {
                GameObject.Find("TutorialImageTap").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            }

            GameObject.Find("TutorialText").GetComponent<Text>().text = tutorial3FirstStep;
            Start();
        }
    }
}
