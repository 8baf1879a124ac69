/*
 * Runs the in-game shop scene: a horizontally paged panel of nine products, where indexes 0 to 2
 * are coin packs bought through the Purchaser and 3 to 8 are lives and power-ups paid for with
 * coins stored in PlayerPrefs. Pages are tracked by IAPPos between minPos and maxPos and switched
 * by showMoreIAP and showLessIAP, which slide the panel and fade each page's three children in or
 * out. toggleProduct records selectedProduct. buyProduct then either starts a store purchase or
 * opens a confirm popup after checking the coin balance, and preMakePurchase grants the item
 * through makePurchase, which saves the value and animates the matching label. CloseIAP refreshes
 * the HUD of the other loaded scene and unloads this one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CompleteProject;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

/// <summary>
/// Every tween here calls setUseEstimatedTime(true), so LeanTween runs it on real time rather than
/// scaled time, and shop animations still play if Time.timeScale is zero.
/// </summary>
public class Shop : MonoBehaviour {
	public Purchaser purchaser;
	public Button selectedButton;
	/// <summary>
	/// Current page of the product panel: -1 shows the coin packs (panel children 0 to 2), 0 the
	/// lives (3 to 5) and 1 the power-ups (6 to 8). It stays within minPos..maxPos, and the panel's
	/// x position is -1130 times this value.
	/// </summary>
	public int IAPPos=-1;
	public int minPos = -1;
	public int maxPos = 1;

	/// <summary>
	/// Coin prices of the three lives packs; preMakePurchase grants 10, 30 and 50 lives for
	/// lifesCoins10, lifesCoins50 and lifesCoins99 in that order.
	/// </summary>
	public int lifesCoins10=1500;
	public int lifesCoins50 = 4000;
	public int lifesCoins99 = 7000;

	/// <summary>
	/// Coin prices of the power-ups; buyProduct compares them with the saved coin balance and
	/// preMakePurchase subtracts them.
	/// </summary>
	public int invincibleCoins = 4000;
	public int slowTimeCoins = 3000;
	public int extraLifeCoins = 3500;
	/// <summary>
	/// Index into names of the chosen product, or -1 when nothing is selected; 0 to 2 are
	/// real-money coin packs and 3 to 8 are bought with coins.
	/// </summary>
	public int selectedProduct=-1;


	/// <summary>
	/// Set by toggleIAPProducts; showLessIAP reads it to reapply the disabled look after fading the
	/// coin page back in.
	/// </summary>
	public bool iapEnabled = true;

	public GameObject loadingPanel;
	public GameObject coins1Text;
	public GameObject coins2Text;
	public GameObject coins3Text;
	GameObject IAPPPanel;
	GameObject buyButton;
	GameObject buyCoins1Button;
	GameObject buyCoins2Button;
	GameObject buyCoins3Button;
	GameObject buyPopup;
	GameObject buyPopupText;
	GameObject coinsText;
	GameObject lifesText;
	GameObject confirmBg;
	GameObject errorPopup;
	GameObject errorPopupText;
	GameObject nextButton;
	GameObject previousButton;
	GameObject noCoinsPopup;
	GameObject popup;
	GameObject puText1;
	GameObject puText2;
	GameObject puText3;
	GameObject restorePopup;

	/// <summary>
	/// Localized labels filled once in Start and concatenated into the buy popup text.
	/// </summary>
	string shopLives = string.Empty;
	string shopCoins = string.Empty;
	string shopSlowTime = string.Empty;
	string shopInvencible = string.Empty;
	string shopExtraLife = string.Empty;


	/// <summary>
	/// Product ids in index order. toggleProduct matches a button's GameObject name against these
	/// strings, and the matched index becomes the selectedProduct used by the purchase switches.
	/// </summary>
	string[] names = {
		"Coins1",
		"Coins2",
		"Coins3",
		"Lives1",
		"Lives2",
		"Lives3",
		"PowerUp1",
		"PowerUp2",
		"PowerUp3",
	};
	// Use this for initialization
	void Start () {
		// Slides the shop popup to the centre after 0.2 s and shows the saved counters; puText1
		// shows extraLife, puText2 invincible and puText3 slowTime, the same mapping that addPU1
		// to addPU3 use.
		LeanTween.move (popup.GetComponent<RectTransform> (), new Vector2 (0f, 0f), 0.40f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
		coinsText.GetComponent<Text> ().text = ""+PlayerPrefs.GetInt ("coins");
		lifesText.GetComponent<Text> ().text = ""+PlayerPrefs.GetInt ("lifes");
		puText2.GetComponent<Text> ().text = "x"+PlayerPrefs.GetInt ("invincible");
		puText3.GetComponent<Text> ().text = "x"+PlayerPrefs.GetInt ("slowTime");
		puText1.GetComponent<Text> ().text = "x"+PlayerPrefs.GetInt ("extraLife");
		// Pages 0 and 1 (children 3 to 8) start transparent because IAPPos starts at -1, where
		// only the coin packs are visible.
		LeanTween.alpha (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform>(), 0f, 0.05f).setEaseOutBack().setUseEstimatedTime(true);
		LeanTween.alpha (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform>(), 0f, 0.05f).setEaseOutBack().setUseEstimatedTime(true);
		LeanTween.alpha (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform>(), 0f, 0.05f).setEaseOutBack().setUseEstimatedTime(true);

		LeanTween.alpha (IAPPPanel.transform.GetChild (6).GetComponent<RectTransform>(), 0f, 0.05f).setEaseOutBack().setUseEstimatedTime(true);
		LeanTween.alpha (IAPPPanel.transform.GetChild (7).GetComponent<RectTransform>(), 0f, 0.05f).setEaseOutBack().setUseEstimatedTime(true);
		LeanTween.alpha (IAPPPanel.transform.GetChild (8).GetComponent<RectTransform>(), 0f, 0.05f).setEaseOutBack().setUseEstimatedTime(true);

		// The Purchaser is looked up by tag on each start, replacing any Inspector value; if no
		// object has the tag, the GetComponent call throws.
		purchaser =  GameObject.FindGameObjectWithTag("Purchaser").GetComponent<Purchaser>();

		Translation.Translator translator = TranslationEngine.Instance.Trans;
		shopLives =  translator["shop-lives"];
		shopCoins =  translator["shop-coins"];
		shopSlowTime =  translator["shop-powerup-slow-time"];
		shopInvencible =  translator["shop-powerup-invincible"];
		shopExtraLife =  translator["shop-powerup-extra-life"];
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Closes the shop: pushes the new power-up, lives and coin values to the Player and the HUD,
	/// calls UIPopups.unpauseDelay, then unloads the Shop scene asynchronously.
	/// </summary>
	public void CloseIAP(){
		int checkCanvases=0;
		// The Player object is optional; when present, its three power-up labels are refreshed.
		if (GameObject.Find ("Player") != null) {
			GameObject.Find ("Player").GetComponent<NewPlayer> ().setInvincibleText ();
			GameObject.Find ("Player").GetComponent<NewPlayer> ().setSlowTimeText ();
			GameObject.Find ("Player").GetComponent<NewPlayer> ().setExtraLifeText ();
		}

		Canvas[] lCanvases = FindObjectsOfType(typeof(Canvas)) as Canvas[];
		foreach (Canvas lCanvas in lCanvases)    {
			// Only the first Canvas with the HUD's scripts is refreshed, in whatever order
			// FindObjectsOfType returns the canvases.
			if(checkCanvases==0){ 
				if(lCanvas.GetComponent<UIControls> ()!=null){ 
					lCanvas.GetComponent<UIControls> ().setLifes ();
					lCanvas.GetComponent<UIControls> ().setCoins ();
				}
				if(lCanvas.GetComponent<UIPopups> ()!=null){ 
					lCanvas.GetComponent<UIPopups> ().unpauseDelay ();
				}
			} 
			// The counter rises for each canvas carrying either script, so later HUD canvases are
			// skipped even if the first one lacked one of the two components.
			if(lCanvas.GetComponent<UIControls> ()!=null || lCanvas.GetComponent<UIPopups> ()!=null)
				checkCanvases++;

		}




		// Unloads by the build index of the loaded scene named Shop; the other loaded scenes
		// remain.
		SceneManager.UnloadSceneAsync (SceneManager.GetSceneByName("Shop").buildIndex);
	}

	/// <summary>
	/// Advances one page to the right; the analytics event is sent on every call, including taps
	/// made while already on the last page.
	/// </summary>
	public void showMoreIAP(){

		string eventName = "ShowMoreIAP";
		var parameters = new Dictionary<string, object> ();
		parameters.Add ("user", SystemInfo.deviceUniqueIdentifier);
		Analytics.CustomEvent (eventName, parameters);


		// Clamp at maxPos: once IAPPos equals 1, further calls only log the event.
		if (IAPPos < maxPos) {
			if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
				GetComponent<AudioSource>().Play();
			}

			IAPPos++;
			// Dims the next arrow to 25% on the last page; the previous arrow is restored to full
			// opacity on every step right, since there is now a page to go back to.
			if(IAPPos==maxPos){
				LeanTween.alpha(nextButton.GetComponent<RectTransform>(),0.25f,0.5f).setUseEstimatedTime(true);
			}
			LeanTween.alpha(previousButton.GetComponent<RectTransform>(),1f,0.05f).setUseEstimatedTime(true);

			// The panel moves by one page width per step: IAPPos 1 puts it at x = -1130.
			LeanTween.move(IAPPPanel.GetComponent<RectTransform>(), new Vector3((-1130*IAPPos),0f,0f), 0.5f).setEaseOutBack().setUseEstimatedTime(true);


			// Each page switch fades out the three children of the page being left, then fades in
			// and whitens the three children of the new page; at IAPPos 0 that means coin packs 0
			// to 2 out and lives 3 to 5 in.
			if (IAPPos == 0) {
				LeanTween.alpha (IAPPPanel.transform.GetChild (0).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (1).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (2).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

				LeanTween.alpha (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

				LeanTween.color (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
				LeanTween.color (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
				LeanTween.color (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);

			} else if (IAPPos == 1) {
				// At IAPPos 1, the lives page (3 to 5) fades out and the power-up page (6 to 8)
				// fades in.
				LeanTween.alpha (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

				LeanTween.alpha (IAPPPanel.transform.GetChild (6).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (7).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (8).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

				LeanTween.color (IAPPPanel.transform.GetChild (6).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
				LeanTween.color (IAPPPanel.transform.GetChild (7).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
				LeanTween.color (IAPPPanel.transform.GetChild (8).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
			}
		}
	}

	/// <summary>
	/// Mirror of showMoreIAP, moving one page left down to minPos; it sends no analytics event.
	/// </summary>
	public void showLessIAP(){
		if (IAPPos >minPos) {
			if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
				GetComponent<AudioSource>().Play();
			}

			IAPPos--;
			// On reaching -1 the previous arrow dims to 25%; the next arrow returns to full
			// opacity on every step left.
			if(IAPPos==minPos){
				LeanTween.alpha(previousButton.GetComponent<RectTransform>(),0.25f,0.5f).setUseEstimatedTime(true);
			}
			LeanTween.alpha(nextButton.GetComponent<RectTransform>(),1f,0.05f).setUseEstimatedTime(true);
			// Moving to -1 gives x = 1130, which brings the coin page into view.
			LeanTween.move(IAPPPanel.GetComponent<RectTransform>(), new Vector3((-1130*IAPPos),0f,0f), 0.5f).setEaseOutBack().setUseEstimatedTime(true);

			// Coming back from page 1, the power-ups (8 to 6) fade out and the lives (3 to 5) fade
			// in.
			if (IAPPos == 0) {
				LeanTween.alpha (IAPPPanel.transform.GetChild (8).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (7).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (6).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

				LeanTween.alpha (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

				LeanTween.color (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
				LeanTween.color (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
				LeanTween.color (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
			} else if (IAPPos == -1) {
				LeanTween.alpha (IAPPPanel.transform.GetChild (3).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (4).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
				LeanTween.alpha (IAPPPanel.transform.GetChild (5).GetComponent<RectTransform>(), 0f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);



				// The coin page fades in either way. When the store is disabled,
				// toggleIAPProducts(false) runs after the fade completes, so the coin-pack buttons
				// end dimmed and non-interactable instead of at the full alpha the tween leaves.
				if (iapEnabled) {
					LeanTween.alpha (IAPPPanel.transform.GetChild (2).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
					LeanTween.alpha (IAPPPanel.transform.GetChild (1).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
					LeanTween.alpha (IAPPPanel.transform.GetChild (0).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);

					LeanTween.color (IAPPPanel.transform.GetChild (2).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
					LeanTween.color (IAPPPanel.transform.GetChild (1).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
					LeanTween.color (IAPPPanel.transform.GetChild (0).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);

				} else {
					LeanTween.alpha (IAPPPanel.transform.GetChild (2).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
					LeanTween.alpha (IAPPPanel.transform.GetChild (1).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true);
					LeanTween.alpha (IAPPPanel.transform.GetChild (0).GetComponent<RectTransform>(), 1f, 0.5f).setEaseOutBack().setUseEstimatedTime(true).setOnComplete (()=>{
						toggleIAPProducts(false);
					});
				}


			}
		}
	}

	/// <summary>
	/// Handles a tap on a product button. It resolves the button's index from its name and clears
	/// the red tint from the previously tapped button. Then it either selects the new product or,
	/// on a second tap of the same product, deselects it.
	/// </summary>
	public void toggleProduct(Button button){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		// If the name matches no entry, prod stays 0 and the tap is handled as Coins1; the
		// analytics event is sent only for a match.
		int prod = 0;
		for (int i = 0; i < names.Length; i++) {
			if(names[i]==button.gameObject.name){
				string eventName = "SelectProductShop_"+names[i];
				var parameters = new Dictionary<string, object> ();
				parameters.Add ("user", SystemInfo.deviceUniqueIdentifier);
				Analytics.CustomEvent (eventName, parameters);
				prod=i;
			}
		}


		// selectedButton is replaced even on deselect, so taps alternate. For example, with
		// product 4 selected, a second tap gives -1 and a third tap selects 4 again and turns it
		// red.
		if (selectedButton != null) {
			LeanTween.color (selectedButton.transform.GetChild (0).GetComponent<RectTransform> (), Color.white, 0.5f).setUseEstimatedTime(true);
		}
		selectedButton = button;

		// Selecting enables the buy button at full alpha; deselecting makes it half transparent
		// and non-interactable.
		if (prod != selectedProduct) {
			selectedProduct = prod;
			LeanTween.color (button.transform.GetChild (0).GetComponent<RectTransform> (), Color.red, 0.5f).setUseEstimatedTime(true);
			LeanTween.alpha (buyButton.GetComponent<RectTransform> (), 1f, 0.5f).setUseEstimatedTime(true);
			buyButton.GetComponent<Button>().interactable=true;
		} else {
			selectedProduct=-1;
			LeanTween.alpha (buyButton.GetComponent<RectTransform> (), 0.5f, 0.5f).setUseEstimatedTime(true);
			buyButton.GetComponent<Button>().interactable=false;
		}
	
	}


	/// <summary>
	/// Starts buying selectedProduct. Coin packs 0 to 2 show the loading panel and hand off to the
	/// Purchaser. Items 3 to 8 open the confirm popup when the saved coins cover the price, or the
	/// no-coins popup otherwise. Nothing is granted here; preMakePurchase does that.
	/// </summary>
	public void buyProduct(){
		// The loading panel is only for real-money packs; makePurchase or showErrorPopup hides it
		// again.
		if (selectedProduct < 3 && selectedProduct > -1) {
			loadingPanel.SetActive (true);
		}

		if (selectedProduct > -1 && selectedProduct < names.Length) {
			string eventName = "BuyProductShopPopup_"+names[selectedProduct];
			var parameters = new Dictionary<string, object> ();
			parameters.Add ("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent (eventName, parameters);
		}
		switch (selectedProduct) {
		case 0:
			purchaser.BuyCoins1();
			break;
		case 1:
			purchaser.BuyCoins2();
			break;
		case 2:
			purchaser.BuyCoins3();
			break;
		case 3:
			// The check is inclusive, so with exactly 1500 coins the 10-lives pack is offered, and
			// the popup reads "10 <lives label> x 1500 <coins label>".
			if(lifesCoins10<=PlayerPrefs.GetInt("coins")){
				showBuyPopup();
				buyPopupText.GetComponent<Text>().text = "10 "+shopLives+" x "+lifesCoins10+" "+shopCoins;
			}
			else{
				showNoCoinsPopup();
			}
				break;
		case 4:
			// lifesCoins50 buys 30 lives, the amount preMakePurchase grants for case 4.
			if(lifesCoins50<=PlayerPrefs.GetInt("coins")){
				showBuyPopup();
				buyPopupText.GetComponent<Text>().text = "30 "+shopLives+" x "+lifesCoins50+" "+shopCoins;
			}
			else{
				showNoCoinsPopup();
			}break;
		case 5:
			// lifesCoins99 buys 50 lives; this text and the grant in preMakePurchase case 5 must
			// change together.
			if(lifesCoins99<=PlayerPrefs.GetInt("coins")){
				showBuyPopup();
				buyPopupText.GetComponent<Text>().text = "50 "+shopLives+" x "+lifesCoins99+" "+shopCoins;
			}
			else{
				showNoCoinsPopup();
			}break;
		case 6:
			// Power-up popups show only the localized name and price, since each purchase grants
			// one unit.
			if(invincibleCoins<=PlayerPrefs.GetInt("coins")){
				showBuyPopup();
				buyPopupText.GetComponent<Text>().text = ""+shopInvencible+" x "+invincibleCoins+" "+shopCoins;
			}
			else{
				showNoCoinsPopup();
			}break;
		case 7:
			if(slowTimeCoins<=PlayerPrefs.GetInt("coins")){
				showBuyPopup();
				buyPopupText.GetComponent<Text>().text = ""+shopSlowTime+" x "+slowTimeCoins+" "+shopCoins;
			}
			else{
				showNoCoinsPopup();
			}break;
		case 8:
			if(extraLifeCoins<=PlayerPrefs.GetInt("coins")){
				showBuyPopup();
				buyPopupText.GetComponent<Text>().text = ""+shopExtraLife+" x "+extraLifeCoins+" "+shopCoins;
			}
			else{
				showNoCoinsPopup();
			}break;
		default:
			break;
		}
	}
	

	/// <summary>
	/// All four close methods slide their popup to y = -1610 over 0.2 s, then call hideOverlay to
	/// remove the dimming background.
	/// </summary>
	public void closePopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (buyPopup.GetComponent<RectTransform> (), new Vector2 (0f, -1610f), 0.20f).setDelay(0f).setEaseInOutBack().setOnComplete(hideOverlay).setUseEstimatedTime(true);
	}

	public void closeErrorPopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (errorPopup.GetComponent<RectTransform> (), new Vector2 (0f, -1610f), 0.20f).setDelay(0f).setEaseInOutBack().setOnComplete(hideOverlay).setUseEstimatedTime(true);
	}

	public void closeNoCoinsPopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (noCoinsPopup.GetComponent<RectTransform> (), new Vector2 (0f, -1610f), 0.20f).setDelay(0f).setEaseInOutBack().setOnComplete(hideOverlay).setUseEstimatedTime(true);
	}

	public void closeRestorePopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (restorePopup.GetComponent<RectTransform> (), new Vector2 (0f, -1610f), 0.20f).setDelay(0f).setEaseInOutBack().setOnComplete(hideOverlay).setUseEstimatedTime(true);
	}


	public void restore(){
	}

	/// <summary>
	/// Each show method slides its popup to the centre after a 0.2 s delay and activates confirmBg
	/// behind it; the matching close method undoes both.
	/// </summary>
	public void showRestorePopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (restorePopup.GetComponent<RectTransform> (), new Vector2 (0f, 0f), 0.40f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
		confirmBg.SetActive (true);
	}

	public void showNoCoinsPopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (noCoinsPopup.GetComponent<RectTransform> (), new Vector2 (0f, 0f), 0.40f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
		confirmBg.SetActive (true);
	}

	public void showBuyPopup(){
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		LeanTween.move (buyPopup.GetComponent<RectTransform> (), new Vector2 (0f, 0f), 0.40f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
		confirmBg.SetActive (true);
	}

	/// <summary>
	/// Parks buyPopup at y = 1610 whichever popup was closed. After any close, the buy popup sits
	/// above the screen while the others stay below, and the next show slides it in from there.
	/// </summary>
	public void hideOverlay(){
		LeanTween.move (buyPopup.GetComponent<RectTransform> (), new Vector2 (0f, 1610f), 0.01f).setDelay(0f).setUseEstimatedTime(true);
		confirmBg.SetActive (false);
	}

	/// <summary>
	/// Grants selectedProduct and logs it. Coin packs 0 to 2 increment a per-pack counter and add
	/// 2000, 4500 or 7000 coins. Items 3 to 8 add the item and subtract its price without
	/// rechecking the balance, relying on the check in buyProduct.
	/// </summary>
	public void preMakePurchase(){
		if (selectedProduct > -1 && selectedProduct < names.Length) {
			string eventName = "BuyProductShop_"+names[selectedProduct];
			var parameters = new Dictionary<string, object> ();
			parameters.Add ("user", SystemInfo.deviceUniqueIdentifier);
			Analytics.CustomEvent (eventName, parameters);
			switch (selectedProduct) {
			case 0:
				// The counter is saved before makePurchase writes the coins; for example, 300
				// coins become 2300 for this pack.
				PlayerPrefs.SetInt("masterPower" ,PlayerPrefs.GetInt("masterPower", 0)+1);
				SafePlayerPrefs.Save();
				makePurchase ("coins", PlayerPrefs.GetInt ("coins", 0)+2000);
				break;
			case 1:
				PlayerPrefs.SetInt("superScorer" ,PlayerPrefs.GetInt("superScorer", 0)+1);
				SafePlayerPrefs.Save();
				makePurchase ("coins", PlayerPrefs.GetInt ("coins", 0)+4500);
				break;
			case 2:
				PlayerPrefs.SetInt("bigSaver" ,PlayerPrefs.GetInt("bigSaver", 0)+1);
				SafePlayerPrefs.Save();
				makePurchase ("coins", PlayerPrefs.GetInt ("coins", 0)+7000);
				break;
			case 3:
				// Item first, then coins: with 5000 coins and product 3, lifes rises by 10 and
				// coins becomes 3500. Each makePurchase call saves and animates its own key.
				makePurchase("lifes", PlayerPrefs.GetInt("lifes")+10);
				makePurchase("coins", PlayerPrefs.GetInt("coins")-lifesCoins10);
				break;
			case 4:
				makePurchase("lifes", PlayerPrefs.GetInt("lifes")+30);
				makePurchase("coins", PlayerPrefs.GetInt("coins")-lifesCoins50);
				break;
			case 5:
				makePurchase("lifes", PlayerPrefs.GetInt("lifes")+50);
				makePurchase("coins", PlayerPrefs.GetInt("coins")-lifesCoins99);
				break;
			case 6:
				// Power-ups grant one unit each; for example, invincible 2 becomes 3 and 4000
				// coins are taken.
				makePurchase("invincible", PlayerPrefs.GetInt("invincible")+1);
				makePurchase("coins", PlayerPrefs.GetInt("coins")-invincibleCoins);
				break;
			case 7:
				makePurchase("slowTime", PlayerPrefs.GetInt("slowTime")+1);
				makePurchase("coins", PlayerPrefs.GetInt("coins")-slowTimeCoins);
				break;
			case 8:
				makePurchase("extraLife", PlayerPrefs.GetInt("extraLife")+1);
				makePurchase("coins", PlayerPrefs.GetInt("coins")-extraLifeCoins);
				break;
			default:
				closePopup();
				loadingPanel.SetActive (false);
				break;
			}
		}
	}

	/// <summary>
	/// Writes value to PlayerPrefs under key, saves, and updates the matching on-screen counter; a
	/// key outside the switch is saved but updates no label.
	/// </summary>
	public void makePurchase(string key,int value){
		PlayerPrefs.SetInt (key, value);
		SafePlayerPrefs.Save ();
		switch (key) {
		case "coins":
			addCoins(value);
			break;
		case "lifes":
			addLifes(value);
			break;	
		case "invincible":
			addPU1 ();
			break;
		case "slowTime":
			addPU2 ();
			break;
		case "extraLife":
			addPU3 ();
			break;
		default:
				break;
		}

		// Only coin-priced items (3 to 8) opened the buy popup, so only they close it; coin packs
		// just hide the loading panel.
		if (selectedProduct > 2) {
			closePopup();
		}
		loadingPanel.SetActive (false);

		// Pulses the selected button's fourth child to 1.5x and back to 1x after a 0.25 s pause as
		// feedback for the grant.
		if (selectedButton != null) {
			LeanTween.scale (selectedButton.transform.GetChild(3).GetComponent<RectTransform> (), new Vector3(1.5f,1.5f,1.5f), 0.5f).setEaseInOutBack().setOnComplete(()=>{
				LeanTween.scale (selectedButton.transform.GetChild(3).GetComponent<RectTransform> (), new Vector3(1f,1f,1f), 0.5f).setEaseInOutBack().setDelay(0.25f).setUseEstimatedTime(true);
			}).setUseEstimatedTime(true);
		}
	}

	/// <summary>
	/// Counts the coins label from its current number to value over one second, starting after a
	/// one-second delay.
	/// </summary>
	public void addCoins(int value){
		float parse = -1f;
		float.TryParse(coinsText.GetComponent<Text> ().text,out parse);
		if (coinsText != null && parse!=-1f) {
			// The label is parsed again as the start value. The cast to int truncates each frame,
			// so 5000 to 1000 shows descending whole numbers ending at 1000.
			LeanTween.value (coinsText, float.Parse (coinsText.GetComponent<Text> ().text), value * 1f, 1f).setOnUpdate ((float val) => {
				coinsText.GetComponent<Text> ().text = "" + (int)val;
			}).setUseEstimatedTime(true).setDelay(1f);
		}
	}

	/// <summary>
	/// The same count animation for lives, without the delay; float.Parse throws if the label text
	/// is not numeric.
	/// </summary>
	private void addLifes(int value){
		LeanTween.value (lifesText, float.Parse (lifesText.GetComponent<Text> ().text), value * 1f, 1f).setOnUpdate ((float val) => {
			lifesText.GetComponent<Text> ().text = "" + (int)val;
		}).setUseEstimatedTime(true);
	}

	/// <summary>
	/// addPU1 to addPU3 reread the saved count, so they show the value makePurchase has just
	/// stored.
	/// </summary>
	private void addPU1(){
		puText2.GetComponent<Text> ().text = "x"+PlayerPrefs.GetInt ("invincible");
	}

	private void addPU2(){
		puText3.GetComponent<Text> ().text = "x"+PlayerPrefs.GetInt ("slowTime");
	}

	private void addPU3(){
		puText1.GetComponent<Text> ().text = "x"+PlayerPrefs.GetInt ("extraLife");
	}

	/// <summary>
	/// Enables or disables the three coin-pack buttons. For each direct child it sets the Image
	/// colour, or else the Text colour, to white at alpha 1 or 0.5, plus any Outline effect colour.
	/// Any other tint on those children is replaced by white.
	/// </summary>
	public void toggleIAPProducts(bool active){
		iapEnabled = active;

		buyCoins1Button.GetComponent<Button>().interactable=active;
		buyCoins2Button.GetComponent<Button>().interactable=active;
		buyCoins3Button.GetComponent<Button>().interactable=active;
		for (int k = 0; k < buyCoins1Button.transform.childCount; k++) {
			if (buyCoins1Button.transform.GetChild (k).GetComponent<Image> () != null) {
				buyCoins1Button.transform.GetChild (k).GetComponent<Image> ().color = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			} else if (buyCoins1Button.transform.GetChild (k).GetComponent<Text> () != null) {
				buyCoins1Button.transform.GetChild (k).GetComponent<Text> ().color = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			}
			if (buyCoins1Button.transform.GetChild (k).GetComponent<Outline> () != null) {
				buyCoins1Button.transform.GetChild (k).GetComponent<Outline> ().effectColor = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			}
		}

		for (int k = 0; k < buyCoins2Button.transform.childCount; k++) {
			if (buyCoins2Button.transform.GetChild (k).GetComponent<Image> () != null) {
				buyCoins2Button.transform.GetChild (k).GetComponent<Image> ().color = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			} else if (buyCoins2Button.transform.GetChild (k).GetComponent<Text> () != null) {
				buyCoins2Button.transform.GetChild (k).GetComponent<Text> ().color = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			}
			if (buyCoins2Button.transform.GetChild (k).GetComponent<Outline> () != null) {
				buyCoins2Button.transform.GetChild (k).GetComponent<Outline> ().effectColor = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			}
		}

		for (int k = 0; k < buyCoins3Button.transform.childCount; k++) {
			if (buyCoins3Button.transform.GetChild (k).GetComponent<Image> () != null) {
				buyCoins3Button.transform.GetChild (k).GetComponent<Image> ().color = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			} else if (buyCoins3Button.transform.GetChild (k).GetComponent<Text> () != null) {
				buyCoins3Button.transform.GetChild (k).GetComponent<Text> ().color = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			}
			if (buyCoins3Button.transform.GetChild (k).GetComponent<Outline> () != null) {
				buyCoins3Button.transform.GetChild (k).GetComponent<Outline> ().effectColor = new Color (1f, 1f, 1f, (active) ? 1f : 0.5f); 
			}
		}
	}

	/// <summary>
	/// Hides the loading panel and shows the error popup. A value of 1 selects the store-connection
	/// message and any other value selects the purchase-failure message; both texts are fixed
	/// English and not translated.
	/// </summary>
	public void showErrorPopup(int value){
		loadingPanel.SetActive (false);
		if(GetComponent<AudioSource>()!=null && PlayerPrefs.GetInt("soundOff", 0) == 0 ){
			GetComponent<AudioSource>().Play();
		}
		if (value == 1) {
			errorPopupText.GetComponent<Text>().text = "There has been an error connecting to the store. Try again later.";
		} else {
			errorPopupText.GetComponent<Text>().text = "There has been an error with purchasing. Any purchase in progress will be restored.";
		}
		LeanTween.move (errorPopup.GetComponent<RectTransform> (), new Vector2 (0f, 0f), 0.40f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
		confirmBg.SetActive (true);
	}
}
