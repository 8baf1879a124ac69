/*
 * Button handlers for a level's UI: restarting, scene changes, the info and new-elements popups,
 * and a lives refill timer kept in PlayerPrefs. Start sizes the orthographic camera to the nearest
 * of three aspect ratios and, when the Canvas has no Map component, fills the lives and coins
 * labels. FixedUpdate compares the saved due time with now on each physics step, grants lives that
 * have come due up to a cap of 50 and shows the countdown. Several handlers that leave the scene
 * first play the attached AudioSource unless soundOff is set.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControls : MonoBehaviour {
/// <summary>
/// Saved as currentLevel when the level is won or the next stage entered, outside tutorial scenes.
/// </summary>
public int level = 1;
public bool active;
public bool editing;
public bool playing;
/// <summary>
/// When true, hideInfo neither starts players nor fades the level board.
/// </summary>
public bool home;
/// <summary>
/// Scene name loaded by goToNextStage.
/// </summary>
public string nextStage;
/// <summary>
/// Only returned by getLifes; the count shown and granted is kept in PlayerPrefs under lifes.
/// </summary>
private int lifes = 6;
/// <summary>
/// The refill timer never raises the stored count above this; addLifeDeveloper ignores it.
/// </summary>
private int maxLives = 50;
/// <summary>
/// One life per 10 minutes; 10 minutes is 6,000,000,000 ticks, the divisor used in FixedUpdate.
/// </summary>
private float livesMinutes = 10;
private int lifesTimes = 0; 
public AudioClip popupSound;
/// <summary>
/// New-elements popup progress: 0 not yet shown, 1 fully faded in, 2 dismissed.
/// </summary>
public int newElementsUIShown;
private GameObject goalText;
private GameObject nextLevels;
private GameObject info;
private GameObject button;
private GameObject newElementsUI;
private GameObject overlayBackground;
private GameObject input;
private GameObject lifeCounter;
private GameObject coinsText;
private GameObject lifeCounterTime;
	// Use this for initialization
	void Start () {
  
  // Both must be set for either to be hidden.
  if (goalText != null && nextLevels != null) {
   goalText.SetActive (false);
   nextLevels.SetActive (false);
  }



  Camera.main.orthographicSize = getCameraSize();

  // setNewTimeForLives makes the same Map check when choosing which lives label to refresh.
  if(GameObject.Find("Canvas").GetComponent<Map>() == null){
    setLifes();
    setCoins();
  }
	}

  /// <summary>
  /// Picks the reference ratio closest to width/height: 1.77 gives size 4, 1.55 gives 4.5, 1.33
  /// gives 5. At 1920x1080 the ratio is 1.778, distances 0.008, 0.228 and 0.448, so 4.
  /// </summary>
  float getCameraSize(){
    float f16_9 = 1.77f-((float)Screen.width / (float)Screen.height);
    float f13_8 = 1.55f-((float)Screen.width / (float)Screen.height);
    float f4_3 = 1.33f-((float)Screen.width / (float)Screen.height);
    
    // Comparisons are strict, so when two distances tie neither branch holds and the size falls
    // back to 5.
    if(Mathf.Abs(f16_9) < Mathf.Abs(f13_8) && Mathf.Abs(f16_9) < Mathf.Abs(f4_3)){
      return 4;
    }else if(Mathf.Abs(f13_8) < Mathf.Abs(f16_9) && Mathf.Abs(f13_8) < Mathf.Abs(f4_3)){
      return 4.5f;
    }
    return 5;
  }
	
	// Update is called once per frame
	void Update () {
	}

  public void showLifes(){
  }
            

  /// <summary>
  /// Reloads the active scene by name, restarting the level; the sound starts just before the load.
  /// </summary>
  public void Redo(){

   // Plays only with an AudioSource attached and soundOff at 0, its default when never set.
   if (GetComponent<AudioSource> () != null && PlayerPrefs.GetInt ("soundOff", 0) == 0) {
    GetComponent<AudioSource> ().Play ();
   }
            
   SceneManager.LoadScene(SceneManager.GetActiveScene().name);
  }

  /// <summary>
  /// Same as Redo: the current scene is reloaded.
  /// </summary>
  public void nextLevel(){
   Redo();
  }

  #region infoModal
  /// <summary>
  /// Fades overlay and popup out while the update callback steps the alpha of the popup's first
  /// grandchild Text from 1 to 0.
  /// </summary>
  public void hideNewElements(){
   LeanTween.alpha(overlayBackground.GetComponent<RectTransform>(),0,0.3f);
   LeanTween.value(newElementsUI.transform.GetChild(0).transform.GetChild(0).gameObject,1f,0f,0.4f).setOnUpdate((float val) => {
    Text text = newElementsUI.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>();
    Color color = text.color;
    color.a = val;
    text.color = color;
   });
   // Only after the 0.4 s fade ends are both hidden, enemy info shown and the popup saved as
   // dismissed, so later visits skip it.
   LeanTween.alpha(newElementsUI.GetComponent<RectTransform>(),0,0.4f).setOnComplete(() =>{
    newElementsUI.SetActive(false);
    overlayBackground.SetActive(false);
                
    if(GameObject.Find("NewEnemy") != null){
     GameObject.Find("NewEnemy").GetComponent<NewEnemy>().ShowEnemyInfo();
    }

    newElementsUIShown = 2;
    PlayerPrefs.SetInt("level1Tutorials",2);
    SafePlayerPrefs.Save();
   });
  }
            
  public void showInfo(){
   info.SetActive (true);
   button.SetActive (true);
  }
  /// <summary>
  /// On the first close the new-elements popup may appear instead of the level starting; a later
  /// close hides the panel and starts the players.
  /// </summary>
  public void hideInfo(){
   if (GetComponent<AudioSource> () != null && PlayerPrefs.GetInt ("soundOff", 0) == 0) {
    GetComponent<AudioSource> ().Play ();
   }

                
   // Any saved nonzero level1Tutorials means the popup was dealt with before: it is destroyed and
   // marked dismissed, so the branch below runs.
   if (PlayerPrefs.GetInt ("level1Tutorials") != 0) {
    if (newElementsUI != null) {
     Destroy (newElementsUI);
     newElementsUI = null;
    }
    newElementsUIShown = 2;
   }

   // Popup still pending: fade it in over 0.4 s after 0.1 s and mark it shown when done; the info
   // panel stays open.
   if (newElementsUI != null && newElementsUIShown == 0) {

    newElementsUI.SetActive (true);


    LeanTween.alpha (newElementsUI.GetComponent<RectTransform> (), 1, 0.4f).setDelay (0.1f).setOnComplete (() => {
     newElementsUIShown = 1;

    });

    LeanTween.value (newElementsUI.transform.GetChild (0).transform.GetChild (0).gameObject, 0f, 1f, 0.4f).setDelay (0.1f).setOnUpdate ((float val) => {
     //The update function
     //For every tick change the value according to the LeanTween function
     Text newElementUITutorial = newElementsUI.transform.GetChild (0).transform.GetChild (0).GetComponent<Text> ();
     Color color = newElementUITutorial.color;
     color.a = val;
     newElementUITutorial.color = color;
    });
   } else if (newElementsUIShown != 1) {
    bool continueScene = true;

    //Se uno dei due non funziona e unn si stanno mostrando le new cose. esci dal metodo
    if (newElementsUI != null && newElementsUI.active) {
     continueScene = false;
    }

    if (newElementsUI != null && newElementsUIShown == 1) {
     LeanTween.alpha (newElementsUI.GetComponent<RectTransform> (), 0, 0.1f).setOnComplete (() => {
      newElementsUI.SetActive (false);
      overlayBackground.SetActive (false);
                      
      if (GameObject.Find ("NewEnemy") != null) {
       GameObject.Find ("NewEnemy").GetComponent<NewEnemy> ().ShowEnemyInfo ();

      }
     });
    }

    if (continueScene) {
     info.SetActive (false);
     button.SetActive (false);
     // Only players whose active flag is still false are started.
     if (!home) {
      GameObject[] objs = GameObject.FindGameObjectsWithTag ("Player");
      foreach (GameObject obj in objs) {
       if ((obj.GetComponent<NewPlayer> () != null && !obj.GetComponent<NewPlayer> ().active) || (obj.GetComponent<NetworkNewPlayer>() != null && !obj.GetComponent<NetworkNewPlayer>().active)) {
        // A networked player is marked active on every client, but Run is called only for the
        // local player.
        if (obj.GetComponent<NetworkNewPlayer> () != null) {
         obj.GetComponent<NetworkNewPlayer> ().active = true;

         if (obj.GetComponent<NetworkNewPlayer> ().isLocalPlayer) {
          obj.GetComponent<NetworkNewPlayer> ().Run ();
         }
        } else {
         obj.GetComponent<NewPlayer> ().active = true;
         obj.GetComponent<NewPlayer> ().Run ();
        }
       }
      }

      // The level board fades only when it exists in the scene.
      if (GameObject.Find ("LevelBoard") != null) {
       LeanTween.alpha (GameObject.Find ("LevelBoard").GetComponent<RectTransform> (), 0, 0.4f);
      }
     } else {
      GameObject[] objs = GameObject.FindGameObjectsWithTag ("Player");
      foreach (GameObject obj in objs) {
       if (obj.GetComponent<NewPlayer> () != null) {
       }
      }
     }

    }
   }
  }
  #endregion
  public void goToLevel1(){
   SceneManager.LoadScene ("Level1");
  }

  public void goToLevel2(){
   SceneManager.LoadScene ("Level2");
  }

  /// <summary>
  /// Sets celebrate to 1, saves and leaves through goToMenu.
  /// </summary>
  public void levelWon(){
   // Scene names are lowercased first, so Tutorial2 also matches and never overwrites
   // currentLevel.
   if(!SceneManager.GetActiveScene().name.ToLower().Contains("tutorial"))
    PlayerPrefs.SetInt ("currentLevel", level);

   PlayerPrefs.SetInt ("celebrate", 1);

   SafePlayerPrefs.Save ();
            
   goToMenu ();
  }
  public void goToMenu(){
            
   if (GetComponent<AudioSource> () != null && PlayerPrefs.GetInt ("soundOff", 0) == 0) {
    GetComponent<AudioSource> ().Play ();
   }

   // Music objects found here are kept through the load into Menu.
   GameObject coverMusic = GameObject.Find("CoverBackgroundMusic");

   if (coverMusic != null) {
    DontDestroyOnLoad (coverMusic);
   }
   GameObject mapMusic = GameObject.Find("MapBackgroundMusic");
   if(mapMusic != null){
    DontDestroyOnLoad(mapMusic);
   }

            
   // Tweens on enemies whose name contains Drone are cancelled before the scene changes.
   GameObject[] objs = GameObject.FindGameObjectsWithTag ("Enemy");
   foreach (GameObject obj in objs) {
    if (obj.name.Contains ("Drone")) {
     LeanTween.cancel (obj);
    }
   }

   SceneManager.LoadScene("Menu");
  }

  public void goToLevel_1(){
   SceneManager.LoadScene ("Level_1");
  }

  public void goToScene0(){
   SceneManager.LoadScene ("Home");
  }

  public void goToScene1(){
   SceneManager.LoadScene ("Scene1");
  }

  public void goToScene2(){
   SceneManager.LoadScene ("Scene2");
  }

  public void goToScene3(){
            
   SceneManager.LoadScene ("Scene3");
  }


  /// <summary>
  /// Proceeds only when the field parses as an int: 42 is stored as rivalHood and RivalHood loads,
  /// while abc or an empty field does nothing.
  /// </summary>
  public void goToRivalHood(){
   int i;
   bool isNumeric = int.TryParse (input.GetComponent<InputField> ().text, out i);
   if (isNumeric) {
    PlayerPrefs.SetString("rivalHood",input.GetComponent<InputField>().text);
    SafePlayerPrefs.Save();
    SceneManager.LoadScene ("RivalHood");
   }
  }

  /// <summary>
  /// Unlike goToRivalHood, stores any string without the numeric check or SafePlayerPrefs.Save.
  /// </summary>
  public void goToRivalHoodInput(string hood){
   PlayerPrefs.SetString("rivalHood",hood);
   SceneManager.LoadScene ("RivalHood");
  }

#region lifes Code
  public int getLifes(){
   return lifes;
  }

  public void setLifes(){
   // Counts below 10 get a leading zero: 7 shows 07, 12 shows 12, and a missing key reads 0, shown
   // 00.
   lifeCounter.GetComponent<Text> ().text = PlayerPrefs.GetInt ("lifes") < 10 ? "0" + PlayerPrefs.GetInt ("lifes").ToString () : "" + PlayerPrefs.GetInt ("lifes");
  }

  /// <summary>
  /// Same two-digit padding for coins.
  /// </summary>
  public void setCoins(){
   coinsText.GetComponent<Text> ().text = PlayerPrefs.GetInt ("coins") < 10 ? "0" + PlayerPrefs.GetInt ("coins").ToString () : "" + PlayerPrefs.GetInt ("coins");
  }

  /// <summary>
  /// lives_time holds the next due time in DateTime ticks; when it is missing or unparsable it is
  /// reset to now plus 10 minutes.
  /// </summary>
  public void FixedUpdate(){
   long tick = DateTime.Now.AddMinutes (livesMinutes).Ticks;
   try{
    tick = Convert.ToInt64(PlayerPrefs.GetString ("lives_time"));    
   }catch(Exception){
    tick = DateTime.Now.AddMinutes (livesMinutes).Ticks;
    PlayerPrefs.SetString ("lives_time", tick.ToString());
   }
   // Negative once the due time has passed. Its absolute value becomes a DateTime only to read
   // minutes and seconds: 90 s left shows 01:30.
   long ticksRemaining = tick - DateTime.Now.Ticks;
   DateTime timeRemaining = new DateTime (Math.Abs(ticksRemaining));

   // At or above the cap, no lives are added, the due time keeps restarting a full period from
   // now (so a life spent later comes back after that period), and "MAX." is shown.
   if (PlayerPrefs.GetInt ("lifes",0) < maxLives) {
    if (ticksRemaining <= 0) {
     // One life for the period just ended plus one per further full period overdue: 25 minutes
     // late is 15,000,000,000 / 6,000,000,000 = 2.5, floored to 2, plus 1 gives 3.
     int livesToGive = (int)Math.Floor (Math.Abs (ticksRemaining * 1.0f) / 6000000000.0f) + 1;

     // Trims the grant so the total lands exactly on the cap: 48 lives with 3 due gives reject 1
     // and grants 2.
     int reject = PlayerPrefs.GetInt ("lifes") + livesToGive - maxLives;
     if(reject > 0){
      livesToGive -= reject;
     }
     // The next due time restarts a full period from now, so overdue minutes beyond the last grant
     // are not carried over.
     setNewTimeForLives (livesToGive);
    } else {
     // Shows remaining time as two-digit mm:ss.
     lifeCounterTime.GetComponent<Text> ().text = 
                        (timeRemaining.Minute < 10 ?  "0" + timeRemaining.Minute : "" + timeRemaining.Minute) 
                        + ":" + 
                        (timeRemaining.Second < 10 ?  "0" + timeRemaining.Second : "" + timeRemaining.Second);
    }
   } else {
    PlayerPrefs.SetString ("lives_time", DateTime.Now.AddMinutes (livesMinutes).Ticks.ToString ());
    lifeCounterTime.GetComponent<Text> ().text = "MAX.";
   }
  }

  /// <summary>
  /// Adds lives without any cap check, restarts the due time at now plus 10 minutes and saves;
  /// callers trim to the cap themselves.
  /// </summary>
  public void setNewTimeForLives(int livesToGive){
   PlayerPrefs.SetInt ("lifes", PlayerPrefs.GetInt ("lifes") + livesToGive);
   PlayerPrefs.SetString ("lives_time", DateTime.Now.AddMinutes (livesMinutes).Ticks.ToString ());
   SafePlayerPrefs.Save ();

   // Refreshes the Map's lives label when the Canvas has one, otherwise this script's own.
   if (GameObject.Find ("Canvas").GetComponent<Map> () != null) {
    GameObject.Find ("Canvas").GetComponent<Map> ().setLifes ();
   } else {
    setLifes ();
   }
  }

  /// <summary>
  /// Any count modulo 1 is 0, so each call grants 10 lives past the cap and restarts the refill
  /// timer.
  /// </summary>
  public void addLifeDeveloper(){
   lifesTimes++;
   if (lifesTimes % 1 == 0) {
    setNewTimeForLives (10);
   }
  }
#endregion

  public void goToNextStage(){
            
   if (GetComponent<AudioSource> () != null && PlayerPrefs.GetInt ("soundOff", 0) == 0) {
    GetComponent<AudioSource> ().Play ();
   }
            
   GameObject[] objs = GameObject.FindGameObjectsWithTag ("Enemy");
   foreach (GameObject obj in objs) {
    if (obj.name.Contains ("Drone")) {
     LeanTween.cancel (obj);
    }
   }

   // Tutorial scenes never overwrite currentLevel.
   if(!SceneManager.GetActiveScene().name.ToLower().Contains("tutorial"))
    PlayerPrefs.SetInt ("currentLevel", level);
   SafePlayerPrefs.Save ();
            
   SceneManager.LoadScene(nextStage);
  }

  public void showShop(){

   if (GetComponent<AudioSource> () != null && PlayerPrefs.GetInt ("soundOff", 0) == 0) {
    GetComponent<AudioSource> ().Play ();
   }
   // Loads Shop additively and asynchronously, leaving the current scene loaded beneath it.
   SceneManager.LoadSceneAsync ("Shop", LoadSceneMode.Additive);
  }

  public void goToTutorial2(){
   // The Canvas is hidden first; Tutorial2 loads only after VignetteMask has scaled to zero over
   // 0.75 s.
   GameObject.Find("Canvas").SetActive(false);
   LeanTween.scale(GameObject.Find("VignetteMask"), new Vector3(0f,0f,1f), 0.75f).setOnComplete(() => {
    SceneManager.LoadScene("Tutorial2");
   });
  }

  /// <summary>
  /// Same sequence as goToTutorial2, ending in Tutorial3.
  /// </summary>
  public void goToTutorial3(){
   GameObject.Find("Canvas").SetActive(false);
   LeanTween.scale(GameObject.Find("VignetteMask"), new Vector3(0f,0f,1f), 0.75f).setOnComplete(() => {
    SceneManager.LoadScene("Tutorial3");
   });
  }

  /// <summary>
  /// Unlike goToMenu, destroys both background music objects before loading Tutorial1, so neither
  /// carries over.
  /// </summary>
  public void goToTutorial() {


   GameObject coverMusic = GameObject.Find("CoverBackgroundMusic");
  
   if (coverMusic != null) {
    Destroy (coverMusic);
   }
   GameObject mapMusic = GameObject.Find("MapBackgroundMusic");
   if(mapMusic != null){
    Destroy(mapMusic);
   }

   SceneManager.LoadScene ("Tutorial1");
  }
}
