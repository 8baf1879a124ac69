// The daily rewards (scene DailyRewards on top of the map): the day's rewards, then their rules.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DailyRewardsTests : Play
    {
        // The intro seen, the rewards last shown daysAgo, the streak at day streak.
        static void LastShown(int daysAgo, int streak, params (string key, int value)[] values)
        {
            // The date is today's midnight shifted back daysAgo days, written with the invariant
            // culture so the string does not depend on the test's current culture.
            PlayerPrefs.SetString("rewardsLatestDayShown", DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt("rewardsConsecutiveDays", streak);
            // introManagerShown is appended to the caller's values; without it the first Menu
            // visit shows no rewards, as NotOnTheIntroVisitThenOnceADay checks.
            Saved(values.Append(("introManagerShown", 1)).ToArray());
        }

        static bool Open()
        {
            return GameObject.Find("DailyRewardsCanvas") != null;
        }

        [Fact]
        public void NextDaysVisitOffersTheDaysRewardOnce()
        {
            LastShown(1, 2, ("coins", 5));
            Run("load Menu", "wait 1");
            // Last shown yesterday with streak 2 makes today day 3, so the popup sits at y 0,
            // offers 1000 coins and checks days 1 to 3.
            Assert.Equal(0, Obj("DailyRewardsPopup").GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal("Today's reward:  1000 coins", TextOf("DailyText"));
            Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(d => Obj("Day" + d + "/Check").activeSelf));
            // Close stays disabled until the reward is taken; after that the Take button itself
            // reads Close.
            Assert.False(Obj("DailyRewardsPopup/Close").GetComponent<Button>().interactable);
            Run("click Take");
            // 5 saved coins plus 1000 gives 1005.
            Assert.Equal(1005, PlayerPrefs.GetInt("coins"));
            Assert.Equal("1005", TextOf("CoinsText"));
            Assert.Equal("Close", TextOf("Take/Text"));
            // A second click on Take, now a close button, awards nothing more, and the claim for
            // day 3 is recorded.
            Run("wait 1.5", "click Take");
            Assert.False(Open());
            Assert.Equal(1005, PlayerPrefs.GetInt("coins"));
            Assert.Equal(1, PlayerPrefs.GetInt("rewardsClaimed3"));
            // A later visit on the same day does not reopen the rewards.
            Run("load Menu", "wait 1");
            Assert.False(Open());
        }

        // Whatever the device's calendar (th-TH counts Buddhist years).
        [Theory]
        [InlineData("en-US")]
        [InlineData("th-TH")]
        public void NotOnTheIntroVisitThenOnceADay(string culture)
        {
            // The culture is restored in finally, so a failing assertion cannot leave it changed
            // for other tests.
            CultureInfo was = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo(culture);
                Run("load Menu", "wait 1");
                Assert.False(Open());
                Run("load Menu", "wait 1");
                Assert.True(Open());
                Assert.Equal("Today's reward:  100 coins", TextOf("DailyText"));
                Run("load Menu", "wait 1");
                Assert.False(Open());
            }
            finally
            {
                CultureInfo.CurrentCulture = was;
            }
        }

        [Theory]
        [InlineData(0, "coins", 100)]
        [InlineData(3, "lifes", 3)]
        [InlineData(4, "invincible", 1)]
        public void EachDayGivesItsReward(int streak, string key, int gain)
        {
            // All three keys are seeded so before is known; streaks 0, 3 and 4 make today day 1, 4
            // and 5, giving 100 coins, 3 lives and 1 invincible.
            LastShown(1, streak, ("coins", 5), ("lifes", 5), ("invincible", 0));
            int before = PlayerPrefs.GetInt(key);
            Run("load Menu", "wait 1", "click Take");
            Assert.Equal(before + gain, PlayerPrefs.GetInt(key));
        }

        [Fact]
        public void MissingADayRestartsTheStreakWithDayOnesRewardAgain()
        {
            // Last shown two days ago means a day was missed, so the streak falls back to 1 and
            // day one's 100 coins are offered, although days 1 to 3 were claimed.
            LastShown(2, 3, ("coins", 0), ("rewardsClaimed1", 1), ("rewardsClaimed2", 1), ("rewardsClaimed3", 1));
            Run("load Menu", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("rewardsConsecutiveDays"));
            Assert.Equal("Today's reward:  100 coins", TextOf("DailyText"));
            Run("click Take");
            Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        }

        [Fact]
        public void AfterDayFiveTheStreakWrapsWithTheClaimsCleared()
        {
            // A streak of 5 shown yesterday wraps to 1 and clears the day-5 claim, so only day 1
            // is checked.
            LastShown(1, 5, ("coins", 0), ("rewardsClaimed1", 1), ("rewardsClaimed5", 1));
            Run("load Menu", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("rewardsConsecutiveDays"));
            Assert.Equal(0, PlayerPrefs.GetInt("rewardsClaimed5"));
            Assert.True(Obj("Day1/Check").activeSelf);
            Assert.False(Obj("Day2/Check").activeSelf);
            Run("click Take");
            Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        }
    }
}
