// The host's part: the DailyRewards scene, loaded on top of the map (Map.CheckRewards): the
// DailyRewards panel with the five days' rewards and their checks, today's text, Take and Close.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static class DailyRewardsScene
    {
        public static void Build()
        {
            GameObject canvas = B.Ui("DailyRewardsCanvas");
            canvas.Add<Canvas>();
            canvas.Add<AudioSource>();
            DailyRewards daily = canvas.Add<DailyRewards>();
            GameObject popup = B.Popup("DailyRewardsPopup", canvas);
            GameObject text = B.Text("DailyText", popup);
            List<GameObject> checks = new List<GameObject>();
            GameObject[] rewards = new GameObject[5];
            for (int day = 1; day <= 5; day++)
            {
                rewards[day - 1] = B.Image("Day" + day, popup).At(-600 + 300 * day, 0);
                rewards[day - 1].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                checks.Add(B.Image("Check", rewards[day - 1], false));
            }
            GameObject close = B.Button("Close", popup, daily.Close);
            GameObject take = B.Button("Take", popup, daily.takeReward, "TAKE");
            daily.Set("checks", checks).Set("rewards", rewards).Set("closeButton", close).Set("dailyText", text)
                .Set("settingsPopup", popup).Set("takeButton", take);
        }
    }
}
