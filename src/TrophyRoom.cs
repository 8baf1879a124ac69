/*
 * Builds a paged trophy gallery from achievement flags kept in PlayerPrefs and hands out the coin
 * reward for a newly earned trophy. Start replaces the built-in titles and descriptions with
 * translated strings, gives each earned trophy its colour sprite at full alpha, then calls
 * ShowPopups. ShowPopups takes one trophy whose flag is 1, sets that flag to 2, adds its coins and
 * runs the popup. Every per-trophy array and every PlayerPrefs key is addressed by the same index
 * from 0 to 19, and checkIfAchieved repeats that key order. PrevPage and NextPage slide a wrapper
 * one screen width at a time, and SelectTrophy and HideTrophy open and close an info panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Translation;

public class TrophyRoom : MonoBehaviour 
{
    /// <summary>
    /// Colour sprite for each trophy, in the same index order as titles. Start and ShowPopups read
    /// indexes up to 19, so at least 20 entries are needed.
    /// </summary>
    public Sprite[] sprites;

    /// <summary>
    /// Written by SelectTrophy and read by HideTrophy, so the trophy picked last can be handled
    /// apart from the rest; it starts at 0.
    /// </summary>
    private int selectedTrophy;
    /// <summary>
    /// Moves between minPage and maxPage. The wrapper's x position is -1920 times this value, so
    /// page -1 sits at x = 1920, page 0 at 0 and page 1 at -1920.
    /// </summary>
    public int currentPage = -1;
    public int minPage = -1;
    public int maxPage = 1;
    /// <summary>
    /// Used only to build the page label. With the default range of -1 to 1 it matches the three
    /// reachable pages.
    /// </summary>
    public int totalPages = 3;
    /// <summary>
    /// One object per trophy, in index order. SelectTrophy and HideTrophy walk it with a counter
    /// that they pass to checkIfAchieved, so its order must match the key order there.
    /// </summary>
    private GameObject[] trophies;
    private GameObject achievementText;
    private GameObject coinsText;
    private GameObject currentPageText;
    private GameObject infoPanel;
    private GameObject infoPanelImage;
    private GameObject infoPanelText;
    private GameObject nextButton;
    private GameObject prevButton;
    private GameObject trophyImage;
    private GameObject wrapper;
        
    /// <summary>
    /// These defaults are overwritten in Start before anything reads them. ShowPopups removes the
    /// colon when it uses a title in the popup heading.
    /// </summary>
    public string[] titles = new string[] { "BRAZIL WINNER:", "JAPAN WINNER:", "LONDON WINNER:", "BARCELONA WINNER:", "Survivor:", "Untouchable:", "The Pro:", "Level Expert:", "BZL Collector:", "JPN Collector:", "LND Collector:", "BCN Collector:", "Patient:", "Persistent:", "Never giving up:", "Cautious:", "Flag Raiser:", "Super Flag Raiser:", "Powerful:", "Power Master:" };
    private string[] texts = new string[] { "EARNED FOR COMPLETING ALL BRAZIL STAGES", "EARNED FOR COMPLETING ALL JAPAN STAGES", "EARNED FOR COMPLETING ALL LONDON STAGES", "EARNED FOR COMPLETING ALL BARCELONA STAGES", "3 completed levels without dying in a row", "5 completed levels without dying in a row", "10 completed levels without dying in a row", "Complete a level the first time you play it", "All Brazil golden balls", "All Japan golden balls", "All London golden balls", "All Barcelona golden balls", "Die 100 times", "Die 200 times", "Die 400 times", "Use 10 checkpoints", "Use 20 checkpoints", "Use 40 checkpoints", "Use 1 powerup", "Use 5 powerups" };

    /// <summary>
    /// Coins paid once per trophy, when ShowPopups moves its flag from 1 to 2.
    /// </summary>
    private int[] coins = new int[] { 500, 500, 500, 500, 500, 500, 1000, 500, 1000, 1000, 1000, 1000, 500, 500, 1000, 500, 500, 1000, 500, 1000 };

    /// <summary>
    /// Translated heading that ShowPopups puts before the trophy title.
    /// </summary>
    private string trophyNewAchievement = "";

	// Use this for initialization
	void Start () 
    {
        // Each title and description is replaced by its translated entry, so the inline strings
        // above never reach the screen.
        var translation = TranslationEngine.Instance.Trans;

        titles[0] = translation["trophy-brazil-title"];
        texts[0] = translation["trophy-brazil-desc"];
        titles[1] = translation["trophy-japan-title"];
        texts[1] = translation["trophy-japan-desc"];
        titles[2] = translation["trophy-uk-title"];
        texts[2] = translation["trophy-uk-desc"];
        titles[3] = translation["trophy-spain-title"];
        texts[3] = translation["trophy-spain-desc"];
        titles[4] = translation["medal-survivor-title"];
        texts[4] = translation["medal-survivor-desc"];
        titles[5] = translation["medal-untouchable-title"];
        texts[5] = translation["medal-untouchable-desc"];
        titles[6] = translation["medal-pro-title"];
        texts[6] = translation["medal-pro-desc"];
        titles[7] = translation["medal-expert-title"];
        texts[7] = translation["medal-expert-desc"];
        titles[8] = translation["medal-bzl-collector-title"];
        texts[8] = translation["medal-bzl-collector-desc"];
        titles[9] = translation["medal-japan-collector-title"];
        texts[9] = translation["medal-japan-collector-desc"];
        titles[10] = translation["medal-uk-collector-title"];
        texts[10] = translation["medal-uk-collector-desc"];
        titles[11] = translation["medal-spain-collector-title"];
        texts[11] = translation["medal-spain-collector-desc"];
        titles[12] = translation["medal-patient-title"];
        texts[12] = translation["medal-patient-desc"];
        titles[13] = translation["medal-persistent-title"];
        texts[13] = translation["medal-persistent-desc"];
        titles[14] = translation["medal-never-give-up-title"];
        texts[14] = translation["medal-never-give-up-desc"];
        titles[15] = translation["medal-cautious-title"];
        texts[15] = translation["medal-cautious-desc"];
        titles[16] = translation["medal-flag-raiser-title"];
        texts[16] = translation["medal-flag-raiser-desc"];
        titles[17] = translation["medal-superflag-raiser-title"];
        texts[17] = translation["medal-superflag-raiser-desc"];
        titles[18] = translation["medal-powerful-title"];
        texts[18] = translation["medal-powerful-desc"];
        titles[19] = translation["medal-power-master-title"];
        texts[19] = translation["medal-power-master-desc"];

        trophyNewAchievement = translation["trophy-new-achievement"];

        // Flag values read here: 0 or no key means not earned, 1 means earned with the popup still
        // pending, and 2 means earned with the popup already shown. Both 1 and 2 count as earned.
        // The fast tween sets full alpha on earned trophies.
        if (PlayerPrefs.GetInt("achievement_brazil_completed") >= 1)
        {
            trophies[0].GetComponent<Image>().sprite = sprites[0];
            // A near-instant tween sets full alpha on earned trophies.
            LeanTween.alpha(trophies[0].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_japan_completed") >= 1)
        {
            trophies[1].GetComponent<Image>().sprite = sprites[1];
            LeanTween.alpha(trophies[1].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_london_completed") >= 1)
        {
            trophies[2].GetComponent<Image>().sprite = sprites[2];
            LeanTween.alpha(trophies[2].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_barcelona_completed") >= 1)
        {
            trophies[3].GetComponent<Image>().sprite = sprites[3];
            LeanTween.alpha(trophies[3].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_3_levels") >= 1)
        {
            trophies[4].GetComponent<Image>().sprite = sprites[4];
            LeanTween.alpha(trophies[4].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_5_levels") >= 1)
        {
            trophies[5].GetComponent<Image>().sprite = sprites[5];
            LeanTween.alpha(trophies[5].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_10_levels") >= 1)
        {
            trophies[6].GetComponent<Image>().sprite = sprites[6];
            LeanTween.alpha(trophies[6].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_complete_level") >= 1)
        {
            trophies[7].GetComponent<Image>().sprite = sprites[7];
            LeanTween.alpha(trophies[7].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_brazil_coins") >= 1)
        {
            trophies[8].GetComponent<Image>().sprite = sprites[8];
            LeanTween.alpha(trophies[8].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_japan_coins") >= 1)
        {
            trophies[9].GetComponent<Image>().sprite = sprites[9];
            LeanTween.alpha(trophies[9].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_london_coins") >= 1)
        {
            trophies[10].GetComponent<Image>().sprite = sprites[10];
            LeanTween.alpha(trophies[10].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_barcelona_coins") >= 1)
        {
            trophies[11].GetComponent<Image>().sprite = sprites[11];
            LeanTween.alpha(trophies[11].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_die_100") >= 1)
        {
            trophies[12].GetComponent<Image>().sprite = sprites[12];
            LeanTween.alpha(trophies[12].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_die_200") >= 1)
        {
            trophies[13].GetComponent<Image>().sprite = sprites[13];
            LeanTween.alpha(trophies[13].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_die_400") >= 1)
        {
            trophies[14].GetComponent<Image>().sprite = sprites[14];
            LeanTween.alpha(trophies[14].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_10_checkpoints") >= 1)
        {
            trophies[15].GetComponent<Image>().sprite = sprites[15];
            LeanTween.alpha(trophies[15].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_20_checkpoints") >= 1)
        {
            trophies[16].GetComponent<Image>().sprite = sprites[16];
            LeanTween.alpha(trophies[16].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_60_checkpoints") >= 1)
        {
            trophies[17].GetComponent<Image>().sprite = sprites[17];
            LeanTween.alpha(trophies[17].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_1_powerup") >= 1)
        {
            trophies[18].GetComponent<Image>().sprite = sprites[18];
            LeanTween.alpha(trophies[18].GetComponent<RectTransform>(), 1, 0.01f);
        }

        if (PlayerPrefs.GetInt("achievement_5_powerups") >= 1)
        {
            trophies[19].GetComponent<Image>().sprite = sprites[19];
            LeanTween.alpha(trophies[19].GetComponent<RectTransform>(), 1, 0.01f);
        }

        // Runs after the icons are set, so a trophy that is earned but not yet announced already
        // shows in colour behind its popup.
        ShowPopups();
	}

    /// <summary>
    /// Handles at most one pending trophy per call. The first flag in this chain that equals 1 is
    /// chosen, and any other flag at 1 keeps that value until a later call.
    /// </summary>
    public void ShowPopups()
    {
        // -1 means nothing is pending. The reward block below runs only when a branch has replaced
        // it with a trophy index.
        int trophyIndex = -1;
        if (PlayerPrefs.GetInt("achievement_brazil_completed") == 1)
        {
            // The flag goes to 2 before the reward is paid, so the same trophy is never paid or
            // announced twice. Each later branch does the same for its own key.
            PlayerPrefs.SetInt("achievement_brazil_completed", 2);
            trophyIndex = 0;
        }
        else if (PlayerPrefs.GetInt("achievement_japan_completed") == 1)
        {
            PlayerPrefs.SetInt("achievement_japan_completed", 2);
            trophyIndex = 1;
        }
        else if (PlayerPrefs.GetInt("achievement_london_completed") == 1)
        {
            PlayerPrefs.SetInt("achievement_london_completed", 2);
            trophyIndex = 2;
        }
        else if (PlayerPrefs.GetInt("achievement_barcelona_completed") == 1)
        {
            PlayerPrefs.SetInt("achievement_barcelona_completed", 2);
            trophyIndex = 3;
        }
        else if (PlayerPrefs.GetInt("achievement_3_levels") == 1)
        {
            PlayerPrefs.SetInt("achievement_3_levels", 2);
            trophyIndex = 4;
        }
        else if (PlayerPrefs.GetInt("achievement_5_levels") == 1)
        {
            PlayerPrefs.SetInt("achievement_5_levels", 2);
            trophyIndex = 5;
        }
        else if (PlayerPrefs.GetInt("achievement_10_levels") == 1)
        {
            PlayerPrefs.SetInt("achievement_10_levels", 2);
            trophyIndex = 6;
        }
        else if (PlayerPrefs.GetInt("achievement_complete_level") == 1)
        {
            PlayerPrefs.SetInt("achievement_complete_level", 2);
            trophyIndex = 7;
        }
        else if (PlayerPrefs.GetInt("achievement_brazil_coins") == 1)
        {
            PlayerPrefs.SetInt("achievement_brazil_coins", 2);
            trophyIndex = 8;
        }
        else if (PlayerPrefs.GetInt("achievement_japan_coins") == 1)
        {
            PlayerPrefs.SetInt("achievement_japan_coins", 2);
            trophyIndex = 9;
        }
        else if (PlayerPrefs.GetInt("achievement_london_coins") == 1)
        {
            PlayerPrefs.SetInt("achievement_london_coins", 2);
            trophyIndex = 10;
        }
        else if (PlayerPrefs.GetInt("achievement_barcelona_coins") == 1)
        {
            PlayerPrefs.SetInt("achievement_barcelona_coins", 2);
            trophyIndex = 11;
        }
        else if (PlayerPrefs.GetInt("achievement_die_100") == 1)
        {
            PlayerPrefs.SetInt("achievement_die_100", 2);
            trophyIndex = 12;
        }
        else if (PlayerPrefs.GetInt("achievement_die_200") == 1)
        {
            PlayerPrefs.SetInt("achievement_die_200", 2);
            trophyIndex = 13;
        }
        else if (PlayerPrefs.GetInt("achievement_die_400") == 1)
        {
            PlayerPrefs.SetInt("achievement_die_400", 2);
            trophyIndex = 14;
        }
        else if (PlayerPrefs.GetInt("achievement_10_checkpoints") == 1)
        {
            PlayerPrefs.SetInt("achievement_10_checkpoints", 2);
            trophyIndex = 15;
        }
        else if (PlayerPrefs.GetInt("achievement_20_checkpoints") == 1)
        {
            PlayerPrefs.SetInt("achievement_20_checkpoints", 2);
            trophyIndex = 16;
        }
        else if (PlayerPrefs.GetInt("achievement_60_checkpoints") == 1)
        {
            PlayerPrefs.SetInt("achievement_60_checkpoints", 2);
            trophyIndex = 17;
        }
        else if (PlayerPrefs.GetInt("achievement_1_powerup") == 1)
        {
            PlayerPrefs.SetInt("achievement_1_powerup", 2);
            trophyIndex = 18;
        }
        else if (PlayerPrefs.GetInt("achievement_5_powerups") == 1)
        {
            PlayerPrefs.SetInt("achievement_5_powerups", 2);
            trophyIndex = 19;
        }

        if (trophyIndex > -1)
        {
            // Adds the reward to the stored coin total. With no key yet, GetInt returns 0, so a
            // first reward of 500 stores 500.
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + coins[trophyIndex]);

            // For index 4 the heading is the translated prefix, a space, and the title with its
            // colon removed.
            achievementText.GetComponent<Text>().text = trophyNewAchievement + " " + titles[trophyIndex].Replace(":", "");

            // Sets a zero-filled placeholder: "00000" for rewards of 10000 or more, otherwise
            // "0000". Both parse to 0 below, so the count always starts from zero.
            coinsText.GetComponent<Text>().text = (coins[trophyIndex] >= 10000) ? "00000" : "0000";

            float currentValue = float.Parse(coinsText.GetComponent<Text>().text);
            int newValue = coins[trophyIndex];

            // After a 0.5 s delay, counts up from the placeholder to the reward over 2.5 s. For a
            // reward of 1000 the text moves from 0 through whole-number steps to 1000.
            LeanTween.value(coinsText, currentValue, newValue * 1.0f, 2.5f).setDelay(0.5f).setOnUpdate((float val) =>
            {
                coinsText.GetComponent<Text>().text = string.Empty + (int)val;
            });

            trophyImage.GetComponent<Image>().sprite = sprites[trophyIndex];
            // Sizes the popup image to the sprite's own pixel rectangle, so trophies of different
            // sizes keep their proportions.
            trophyImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprites[trophyIndex].rect.width, sprites[trophyIndex].rect.height);
            // Runs the popup animation on the UIPopups component attached to the same object,
            // after its text and image are filled in.
            gameObject.GetComponent<UIPopups>().animateTrophyPopup();

            // Stores the new flag value and coin total through SafePlayerPrefs.Save.
            SafePlayerPrefs.Save();
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Escape leaves the gallery for the Menu scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            goToMenu();
        }
	}

    public void goToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Goes back one page when the current page is above minPage; otherwise it does nothing.
    /// </summary>
    public void PrevPage()
    {
        if (currentPage > minPage)
        {
            currentPage -= 1;

            // Reaching the first page dims the back button to half alpha. The next button gets
            // full alpha again only when page 0 is reached, which relies on the end pages being
            // one step from 0.
            if (currentPage == minPage)
            {
                LeanTween.alpha(prevButton.GetComponent<RectTransform>(), 0.5f, 0.2f);
            }
            else if (currentPage == 0)
            {
                LeanTween.alpha(nextButton.GetComponent<RectTransform>(), 1, 0.2f);
            }

            // Slides the wrapper so the current page is centred. For example, moving from page 0
            // to -1 slides it to x = 1920 over 0.75 s with a cubic ease-out.
            LeanTween.moveX(wrapper.GetComponent<RectTransform>(), -1920 * currentPage, 0.75f).setEaseOutCubic().setOnComplete(() =>
            {
                // The label changes only when the slide has finished, and it reads currentPage at
                // that point. Page -1 shows "1/3", page 0 "2/3" and page 1 "3/3".
                currentPageText.GetComponent<Text>().text = (currentPage + (totalPages - 1)) + "/" + totalPages;
            });
        }
    }

    /// <summary>
    /// Mirror of PrevPage. Reaching maxPage dims the next button, and arriving at page 0 restores
    /// the back button.
    /// </summary>
    public void NextPage()
    {
        if (currentPage < maxPage)
        {
            currentPage += 1;

            if (currentPage == maxPage)
            {
                LeanTween.alpha(nextButton.GetComponent<RectTransform>(), 0.5f, 0.2f);
            }
            else if (currentPage == 0)
            {
                LeanTween.alpha(prevButton.GetComponent<RectTransform>(), 1, 0.2f);
            }

            LeanTween.moveX(wrapper.GetComponent<RectTransform>(), -1920 * currentPage, 0.75f).setEaseOutCubic().setOnComplete(() =>
            {
                currentPageText.GetComponent<Text>().text = (currentPage + (totalPages - 1)) + "/" + totalPages;
            });
        }
    }

    /// <summary>
    /// Highlights the tapped trophy and fades in the info panel with its translated title and
    /// description.
    /// </summary>
    public void SelectTrophy(int index)
    {
        selectedTrophy = index;
        int i = 0;
        foreach(GameObject trophy in trophies)
        {
            if (i != selectedTrophy)
            {
                if (!checkIfAchieved(i))
                {
                    // Unearned trophies other than the selected one go to full alpha.
                    LeanTween.alpha(trophy.GetComponent<RectTransform>(), 1, 0.4f);
                }
                else
                {
                    // Earned trophies other than the selected one are tinted black at 117/255
                    // alpha, so the selected trophy stands out.
                    LeanTween.color(trophy.GetComponent<RectTransform>(), new Color(0f, 0f, 0f, 117f / 255f), 0.4f);
                }
            }
            else
            {
                // The selected trophy fades to 0.25 alpha only when it is unearned; an earned
                // selected trophy keeps its colour.
                if (!checkIfAchieved(i))
                {
                    LeanTween.alpha(trophies[selectedTrophy].GetComponent<RectTransform>(), 0.25f, 0.4f);
                }
            }
            
            i++;
        }

        // The panel is activated before its fade-in, so the tweens below run on a visible object.
        infoPanel.SetActive(true);
        infoPanelText.GetComponent<Text>().text = titles[index] + Environment.NewLine + texts[index];
        LeanTween.alpha(infoPanelImage.GetComponent<RectTransform>(), 1f, 0.4f);
        // Text has no RectTransform alpha tween here, so a value tween writes the alpha into the
        // Text colour on each update.
        LeanTween.value(infoPanelText, 0f, 1f, 0.4f).setOnUpdate((float val) =>
        {
            Text t = infoPanelText.GetComponent<Text>();
            Color c = t.color;
            c.a = val;
            t.color = c;
        });
    }

    /// <summary>
    /// Reverses SelectTrophy: every unearned trophy returns to 0.58 alpha and every earned trophy
    /// other than the selected one returns to a white full-alpha tint.
    /// </summary>
    public void HideTrophy()
    {
        int i = 0;
        foreach(GameObject trophy in trophies)
        {
            if (i != selectedTrophy)
            {
                if (!checkIfAchieved(i))
                {
                    LeanTween.alpha(trophy.GetComponent<RectTransform>(), 0.58f, 0.4f);
                }
                else
                {
                    LeanTween.color(trophy.GetComponent<RectTransform>(), new Color(1f, 1f, 1f, 1f), 0.4f);
                }
            }
            else
            {
                if (!checkIfAchieved(i))
                {
                    LeanTween.alpha(trophies[selectedTrophy].GetComponent<RectTransform>(), 0.58f, 0.4f);
                }
            }

            i++;
        }

        LeanTween.alpha(infoPanelImage.GetComponent<RectTransform>(), 0f, 0.4f);
        // Fades the text from 1 to 0 over the same 0.4 s as the panel image.
        LeanTween.value(infoPanelText, 1f, 0f, 0.4f).setOnUpdate((float val) =>
        {
            Text t = infoPanelText.GetComponent<Text>();
            Color c = t.color;
            c.a = val;
            t.color = c;
        }).setOnComplete(() => 
        {
            // The panel is deactivated only after the fade-out ends, so it stays visible while it
            // disappears.
            infoPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Returns whether trophy index has a flag of 1 or more, using the same index-to-key order as
    /// Start. Any index outside 0 to 19 counts as not earned.
    /// </summary>
    private bool checkIfAchieved(int index)
    {
        switch (index)
        {
            case 0:
                return PlayerPrefs.GetInt("achievement_brazil_completed") >= 1;
            case 1:
                return PlayerPrefs.GetInt("achievement_japan_completed") >= 1;
            case 2:
                return PlayerPrefs.GetInt("achievement_london_completed") >= 1;
            case 3:
                return PlayerPrefs.GetInt("achievement_barcelona_completed") >= 1;
            case 4:
                return PlayerPrefs.GetInt("achievement_3_levels") >= 1;
            case 5:
                return PlayerPrefs.GetInt("achievement_5_levels") >= 1;
            case 6:
                return PlayerPrefs.GetInt("achievement_10_levels") >= 1;
            case 7:
                return PlayerPrefs.GetInt("achievement_complete_level") >= 1;
            case 8:
                return PlayerPrefs.GetInt("achievement_brazil_coins") >= 1;
            case 9:
                return PlayerPrefs.GetInt("achievement_japan_coins") >= 1;
            case 10:
                return PlayerPrefs.GetInt("achievement_london_coins") >= 1;
            case 11:
                return PlayerPrefs.GetInt("achievement_barcelona_coins") >= 1;
            case 12:
                return PlayerPrefs.GetInt("achievement_die_100") >= 1;
            case 13:
                return PlayerPrefs.GetInt("achievement_die_200") >= 1;
            case 14:
                return PlayerPrefs.GetInt("achievement_die_400") >= 1;
            case 15:
                return PlayerPrefs.GetInt("achievement_10_checkpoints") >= 1;
            case 16:
                return PlayerPrefs.GetInt("achievement_20_checkpoints") >= 1;
            case 17:
                return PlayerPrefs.GetInt("achievement_60_checkpoints") >= 1;
            case 18:
                return PlayerPrefs.GetInt("achievement_1_powerup") >= 1;
            case 19:
                return PlayerPrefs.GetInt("achievement_5_powerups") >= 1;
            default:
                return false;
        }
    }
}
