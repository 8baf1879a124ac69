using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Translation;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DailyRewards : MonoBehaviour
{
    int totalConsecutiveDays;

    // textos de tradução
    string todayDailyRewardsText = string.Empty;
    string dailyRewardDay1 = string.Empty;
    string dailyRewardDay2 = string.Empty;
    string dailyRewardDay3 = string.Empty;
    string dailyRewardDay4 = string.Empty;
    string dailyRewardDay5 = string.Empty;
    string dailyRewardClose = string.Empty;

    List<GameObject> checks;
    GameObject[] rewards;
    GameObject closeButton;
    GameObject dailyText;
    GameObject settingsPopup;
    GameObject takeButton;
    public GameObject mapCanvas;

    #region UnityMethods

    void Start()
    {
        // The counter rises by one on every Start of this component; nothing here compares dates.
        PlayerPrefs.SetInt("rewardsConsecutiveDays", PlayerPrefs.GetInt("rewardsConsecutiveDays", 0) + 1);
        SafePlayerPrefs.Save();

        Translator trans = TranslationEngine.Instance.Trans;

        todayDailyRewardsText = trans["daily-rewards-subtitle"];
        dailyRewardDay1 = trans["rewards-100coins"];
        dailyRewardDay2 = trans["rewards-500coins"];
        dailyRewardDay3 = trans["rewards-1000coins"];
        dailyRewardDay4 = trans["rewards-3lives"];
        dailyRewardDay5 = trans["shop-powerup-invincible"];
        dailyRewardClose = trans["rewards-close"];

        //Contagem de acessos consecutivos
        totalConsecutiveDays = PlayerPrefs.GetInt("rewardsConsecutiveDays", 0);

        //Verificação se o valor de acessos é maior que 5 e se for reseta o contador e armazena variaveis que indicam se os prêmios foram coletados como "0"
        if (totalConsecutiveDays > 5 || totalConsecutiveDays == 1)
        {
            // Example: after day 5, the next Start gives 6, which wraps to day 1 and clears all
            // five claim flags. A streak restarted after a gap (Map.CheckRewards) also starts at
            // day 1 and clears them, so that day's reward can be taken again.
            totalConsecutiveDays = 1;
            PlayerPrefs.SetInt("rewardsConsecutiveDays", 1);
            PlayerPrefs.SetInt("rewardsClaimed1", 0);
            PlayerPrefs.SetInt("rewardsClaimed2", 0);
            PlayerPrefs.SetInt("rewardsClaimed3", 0);
            PlayerPrefs.SetInt("rewardsClaimed4", 0);
            PlayerPrefs.SetInt("rewardsClaimed5", 0);
            SafePlayerPrefs.Save();
        }

        //Precorre array de checks e ativa os sinais de "check" de acordo com o consecutivo atual
        for (int i = 0; i < Math.Min(totalConsecutiveDays, checks.Count); i++)
        {
            // Marks days 1 through the current day. The Math.Min bound stays inside checks if it
            // has fewer entries than the day count.
            checks[i].SetActive(true);
        }

        //Verifica valor correspondente ao prêmio atual se ele foi coletado e define se o botão de fechar deve ficar clicável ou não
        if (PlayerPrefs.GetInt("rewardsClaimed" + totalConsecutiveDays, 0) == 0)
        {
            // Close stays disabled until today's claim flag is 1. takeReward treats this
            // interactable state as its claimed test.
            closeButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            closeButton.GetComponent<Button>().interactable = true;
        }

        //Carrega textos de prêmio
        dailyText.GetComponent<Text>().text = todayDailyRewardsText + "  " + getDailyText();

        // Slides the popup to the anchor origin after 0.2 s. Estimated time keeps it running even
        // when Time.timeScale is 0.
        LeanTween.move(settingsPopup.GetComponent<RectTransform>(), new Vector2(0f, 0f), 0.4f).setDelay(0.2f).setEaseInOutBack().setUseEstimatedTime(true);
    }

    /// <summary>
    /// Reads PlayerPrefs rather than totalConsecutiveDays; both agree after Start. Day 5, and also
    /// 0, get the day-5 text.
    /// </summary>
    public string getDailyText()
    {
        switch (PlayerPrefs.GetInt("rewardsConsecutiveDays", 0))
        {
            case 1:
                return dailyRewardDay1;
            case 2:
                return dailyRewardDay2;
            case 3:
                return dailyRewardDay3;
            case 4:
                return dailyRewardDay4;
            default:
                return dailyRewardDay5;
        }
    }

    // Ganha o prêmio diário
    public void getDailyReward()
    {
        // Rewards are granted only when the object named Canvas has a Map. The invincible case
        // saves without refreshing the Map.
        if (mapCanvas == null)
        {
            mapCanvas = GameObject.Find("Canvas");
        }

        if (mapCanvas.GetComponent<Map>() != null)
        {
            switch (PlayerPrefs.GetInt("rewardsConsecutiveDays", 0))
            {
                case 1:
                    // Days 1 to 3 add 100, 500 and 1000 coins; day 4 adds 3 lives.
                    PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 100);
                    SafePlayerPrefs.Save();
                    mapCanvas.GetComponent<Map>().setCoins();
                    break;
                case 2:
                    PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 500);
                    SafePlayerPrefs.Save();
                    mapCanvas.GetComponent<Map>().setCoins();
                    break;
                case 3:
                    PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 1000);
                    SafePlayerPrefs.Save();
                    mapCanvas.GetComponent<Map>().setCoins();
                    break;
                case 4:
                    PlayerPrefs.SetInt("lifes", PlayerPrefs.GetInt("lifes") + 3);
                    SafePlayerPrefs.Save();
                    mapCanvas.GetComponent<Map>().setLifes();
                    break;
                default:
                    PlayerPrefs.SetInt("invincible", PlayerPrefs.GetInt("invincible") + 1);
                    SafePlayerPrefs.Save();
                    break;
            }
        }
    }

    // Ação do botão de coletar prêmio
    public void takeReward()
    {
        //Verifica valor correspondente ao prêmio atual se ele foi coletado
        if (!closeButton.GetComponent<Button>().interactable)
        {
            //Toca sons
            if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0)
            {
                GetComponent<AudioSource>().Play();
            }

            //Marca como prêmio coletado no array de "rewardsClaimed" da PlayerPrefs
            PlayerPrefs.SetInt("rewardsClaimed" + totalConsecutiveDays, 1);

            //Ganha o respectivo prêmio e troca texto do botão para fechar
            getDailyReward();
            takeButton.transform.GetChild(0).GetComponent<Text>().text = dailyRewardClose;

            //Troca estado do botão para fechar
            closeButton.GetComponent<Button>().interactable = true;

            // rewards is indexed by day minus one (day 1 gives 0, day 5 gives 4), so it needs at
            // least five entries. Scales to 0.75, then back to 0.4 after a 0.25 s delay, on
            // unscaled time.
            LeanTween.scale(rewards[totalConsecutiveDays - 1].GetComponent<RectTransform>(), new Vector3(0.75f, 0.75f, 0.75f), 0.5f).setEaseInOutBack().setOnComplete(() =>
            {
                LeanTween.scale(rewards[totalConsecutiveDays - 1].GetComponent<RectTransform>(), new Vector3(0.4f, 0.4f, 0.4f), 0.5f).setEaseInOutBack().setDelay(0.25f).setUseEstimatedTime(true);
            }).setUseEstimatedTime(true);
        }
        else
        {
            Close();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Close()
    {
        if (GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("soundOff", 0) == 0)
        {
            GetComponent<AudioSource>().Play();
        }

        // Unloads the scene by the name DailyRewards, so this popup must be loaded under that
        // name.
        SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("DailyRewards").buildIndex);
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Same shrink-back tween as the second step in takeReward.
    /// </summary>
    void RewardScaleUpOut()
    {
        LeanTween.scale(rewards[totalConsecutiveDays - 1].GetComponent<RectTransform>(), new Vector3(0.4f, 0.4f, 0.4f), 0.5f).setEaseInOutBack().setDelay(0.25f).setUseEstimatedTime(true);
    }

    #endregion
}
