/*
 * Trigger zone that drives a tutorial popup panel when the object named Player enters it. Start
 * reads the translated step texts once; OnTriggerEnter2D then switches on the tutorialStep set for
 * each instance, sliding the panel with LeanTween, recoloring it, swapping its text or fading
 * tutorial elements looked up by name. Some steps switch the trigger off after firing so they run
 * only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialCollider : MonoBehaviour {

/// <summary>
/// Selects the case run on entry: steps 1 to 4 and 6 to 8 act, any other value does nothing.
/// </summary>
public int tutorialStep;
/// <summary>
/// Read only by step 3: at 2, that step also switches the trigger off after firing.
/// </summary>
public int TutorialLevel = 1;
private GameObject tutorial;
private GameObject tutorialText;
private GameObject tutorialImageJump;
/// <summary>
/// Filled in Start from the translator; a key it lacks comes back as the key text itself.
/// </summary>
private string tutorial1SecondStep = string.Empty;
private string tutorial2SecondStep = string.Empty;
private string tutorial3SecondStep = string.Empty;
private string tutorial3ThirdStep = string.Empty;
// Use this for initialization
void Start () {
  Translation.Translator trans = TranslationEngine.Instance.Trans;
  this.tutorial1SecondStep = trans["tutorial-1-second"];
  this.tutorial2SecondStep = trans["tutorial-2-second"];
  this.tutorial3SecondStep = trans["tutorial-3-second"];
  this.tutorial3ThirdStep = trans["tutorial-3-third"];
}
	
	// Update is called once per frame
	void Update () {
		
	}

/// <summary>
/// Set by step 4 on its first run, so any later trigger of that step does nothing.
/// </summary>
private bool step4Done = false;

void OnTriggerEnter2D(Collider2D other){
 // Only an object named exactly Player starts a step; other colliders are ignored.
 if (other.gameObject.name == "Player") {
  switch (tutorialStep) {
   case 1:
    // Slides the panel to (-80, 50) over 0.4 s after a 0.1 s delay; estimated time makes the tween
    // run on unscaled time.
    LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 50), 0.4f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true);
    // 50/255 is about 0.196 per channel, a dark grey.
    tutorialText.GetComponent<Text> ().color = new Color (50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
    // Full white with alpha 1 shows the jump image in its own sprite colors.
    tutorialImageJump.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
    tutorialText.GetComponent<Text> ().text = tutorial1SecondStep;
    break;
   case 2:
    // The Canvas's UIPopups is asked to animate only once this 0.6 s tween has finished.
    LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 1000), 0.6f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true).setOnComplete (() => {
      GameObject.Find("Canvas").GetComponent<UIPopups>().animateTutorialPopup();
    });
    break;
   case 3:
    LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 600), 0.6f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true);
    // GameObject.Find returns only active objects, so TutorialText and TutorialImage must be
    // active when this step fires.
    LeanTween.alpha (GameObject.Find ("TutorialText").GetComponent<RectTransform> (), 0, 0.4f);
    LeanTween.alpha (GameObject.Find ("TutorialImage").GetComponent<RectTransform> (), 0, 0.4f);

    // In tutorial level 2 step 3 fires once: the object, its box collider and this script are all
    // switched off.
    if (TutorialLevel == 2) {
     gameObject.SetActive(false);
     gameObject.GetComponent<BoxCollider2D> ().enabled = false;
     this.enabled = false;
    }
    break;
   case 4:
    if (!step4Done) {
     step4Done = true;
     LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 50), 0.4f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true);
     tutorialText.GetComponent<Text>().color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
     tutorialImageJump.GetComponent<Image>().color = new Color(1f,1f,1f);
     tutorialText.GetComponent<Text> ().text = tutorial2SecondStep;
     // Deactivation comes after the panel and text are set, so the popup stays on screen while the
     // trigger stops firing.
     gameObject.SetActive(false);
     gameObject.GetComponent<BoxCollider2D> ().enabled = false;
     this.enabled = false;
    }
    break;
   case 6:
    // Shows the step only when no checkpoint is stored for this scene, -1 meaning none; in a scene
    // named Tutorial3 the key read is Tutorial3selectedCheckpoint.
    if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "selectedCheckpoint", -1) == -1){
     LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 50), 0.4f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true);
     tutorialText.GetComponent<Text>().color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
     tutorialImageJump.GetComponent<Image>().color = new Color(1f,1f,1f);
     tutorialText.GetComponent<Text> ().text = tutorial3SecondStep;
    }
    break;
   case 7:
    // Unlike step 3, this step also fades the jump image.
    LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 1000), 0.6f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true);
    LeanTween.alpha (GameObject.Find ("TutorialText").GetComponent<RectTransform> (), 0, 0.4f);
    LeanTween.alpha (GameObject.Find ("TutorialImage").GetComponent<RectTransform> (), 0, 0.4f);
    LeanTween.alpha (GameObject.Find ("TutorialImageJump").GetComponent<RectTransform> (), 0, 0.4f);
    break;

   case 8:
    // The text is swapped before the panel slides back, so it arrives already showing the third
    // step.
    tutorialText.GetComponent<Text> ().text = tutorial3ThirdStep;
    LeanTween.move (tutorial.GetComponent<RectTransform> (), new Vector2 (-80, 50), 0.6f).setDelay (0.1f).setEaseInOutBack ().setUseEstimatedTime (true);

    // Brings text and tap image back to full alpha, undoing fades to 0 from earlier steps.
    LeanTween.alpha (GameObject.Find ("TutorialText").GetComponent<RectTransform> (), 1, 0.4f);
    LeanTween.alpha (GameObject.Find ("TutorialImageTap").GetComponent<RectTransform> (), 1, 0.4f);
    break;

   default:
    break;
  }
 }
}
}
