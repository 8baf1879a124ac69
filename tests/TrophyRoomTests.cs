/*
 * Tests the trophy room: which trophies show as earned, how coin rewards for newly earned trophies
 * are paid, how the pages slide, the info panel, and going back to the menu. Achievement keys hold
 * 1 for earned but not yet paid and 2 for paid. The room pays each pending key once through its
 * popup and then stores 2.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TrophyRoomTests : Play
    {
        /// <summary>
        /// Name of the sprite currently on a trophy image, used to tell earned trophies from locked
        /// ones.
        /// </summary>
        static string SpriteOf(string name)
        {
            return Obj(name).GetComponent<Image>().sprite.name;
        }

        static float Alpha(string name)
        {
            return Obj(name).GetComponent<Image>().color.a;
        }

        static bool PopupOnScreen()
        {
            // The popup counts as shown only when its anchored y is exactly 0.
            return Obj("TrophyPopup").GetComponent<RectTransform>().anchoredPosition.y == 0;
        }

        [Fact]
        public void EarnedTrophiesShowAndEachPendingOneIsPaidOnceInItsPopup()
        {
            // Two keys are pending at 1, and die_100 is already paid at 2, so only two rewards
            // should be paid.
            Saved(("coins", 100), ("achievement_japan_completed", 1), ("achievement_die_100", 2), ("achievement_5_powerups", 1));
            Run("load TrophyRoom");
            Assert.Equal("trophy_1", SpriteOf("Trophy1"));
            Assert.Equal("trophy_12", SpriteOf("Trophy12"));
            Assert.Equal("trophy_19", SpriteOf("Trophy19"));
            Assert.Equal("trophy_locked", SpriteOf("Trophy0"));
            Assert.Equal("New achievement: Japan Winner", TextOf("AchievementText"));
            Assert.Equal("0000", TextOf("TrophyCoins"));
            // The first reward is saved as soon as the room loads: 100 + 500 = 600. Meanwhile the
            // label still counts up from "0000".
            Assert.Equal(600, PlayerPrefs.GetInt("coins"));

            Run("wait 3.1");
            Assert.True(PopupOnScreen());
            Assert.Equal("500", TextOf("TrophyCoins"));
            Assert.Equal(1f, Alpha("Trophy1"));

            // After OK, the next pending trophy gets its own popup. Its reward brings the total to
            // 600 + 1000 = 1600.
            Run("click TrophyOk", "wait 3.5");
            Assert.True(PopupOnScreen());
            Assert.Equal("New achievement: Power Master", TextOf("AchievementText"));
            Assert.Equal("1000", TextOf("TrophyCoins"));
            Assert.Equal(1600, PlayerPrefs.GetInt("coins"));

            Run("click TrophyOk", "wait 0.5");
            Assert.False(PopupOnScreen());
            // Both paid keys are now 2, which is why reloading shows no popup and pays nothing
            // again.
            Assert.Equal(2, PlayerPrefs.GetInt("achievement_japan_completed"));
            Assert.Equal(2, PlayerPrefs.GetInt("achievement_5_powerups"));

            Run("load TrophyRoom", "wait 1");
            Assert.False(PopupOnScreen());
            Assert.Equal(1600, PlayerPrefs.GetInt("coins"));
            Assert.False(SafePlayerPrefs.HasBeenEdited());
        }

        [Fact]
        public void PagesStayWithinTheirBoundsWithTheirLabel()
        {
            Run("load TrophyRoom");
            RectTransform wrapper = Obj("Wrapper").GetComponent<RectTransform>();
            string[] labels = new string[6];
            float[] xs = new float[6];
            string[] clicks = { "PrevPage", "NextPage", "NextPage", "NextPage", "PrevPage", "PrevPage" };
            // The first click on PrevPage is already at page 1, and the third NextPage is already
            // at page 3. Both test the bounds.
            for (int i = 0; i < clicks.Length; i++)
            {
                Run("click " + clicks[i], "wait 0.8");
                labels[i] = TextOf("CurrentPage");
                xs[i] = wrapper.anchoredPosition.x;
            }
            Assert.Equal(new[] { "1/3", "2/3", "3/3", "3/3", "2/3", "1/3" }, labels);
            // Pages sit at 1920, 0 and −1920. Presses past either end leave the position and the
            // label unchanged.
            Assert.Equal(new float[] { 1920, 0, -1920, -1920, 0, 1920 }, xs);
            // On the first page the previous button is dimmed to 0.5.
            Assert.Equal(0.5f, Alpha("PrevPage"));
            Assert.Equal(1f, Alpha("NextPage"));
        }

        [Fact]
        public void SelectingATrophyShowsItsTitleAndTextAndHidingRestoresTheGrid()
        {
            Saved(("achievement_brazil_completed", 2));
            Run("load TrophyRoom", "click Trophy3", "wait 0.5");
            Assert.True(Obj("InfoPanel").activeSelf);
            Assert.Equal("Barcelona Winner\nComplete every stage in Barcelona.", TextOf("InfoText").Replace("\r", ""));
            Assert.Equal(1f, Obj("InfoText").GetComponent<Text>().color.a);
            // While the panel is open, the selected trophy is 0.25 and the others 1. Trophy0 is
            // tinted black at 117/255 alpha.
            Assert.Equal(0.25f, Alpha("Trophy3"));
            Assert.Equal(1f, Alpha("Trophy5"));
            Assert.Equal(new Color(0f, 0f, 0f, 117f / 255f), Obj("Trophy0").GetComponent<Image>().color);

            Run("click InfoPanel", "wait 0.5");
            Assert.False(Obj("InfoPanel").activeSelf);
            // Hiding the panel sets every trophy back to 0.58 and clears Trophy0's tint.
            Assert.Equal(0.58f, Alpha("Trophy3"));
            Assert.Equal(0.58f, Alpha("Trophy5"));
            Assert.Equal(Color.white, Obj("Trophy0").GetComponent<Image>().color);
        }

        [Fact]
        public void BackGoesToTheMenu()
        {
            Run("load TrophyRoom", "key Escape");
            Assert.Equal("Menu", Scene());
        }
    }
}
