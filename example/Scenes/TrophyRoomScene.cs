// The host's part: the TrophyRoom scene: the canvas with TrophyRoom and UIPopups (the trophy popup
// with its achievement title, counted coins and image), the wrapper of three pages holding the 20
// trophies (buttons selecting each one), the page buttons and label, the info panel that a tap
// hides, and the button back to the menu.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class TrophyRoomScene
    {
        public static void Build()
        {
            B.Camera();
            GameObject canvas = B.Canvas();
            TrophyRoom room = canvas.Add<TrophyRoom>();
            UIPopups popups = canvas.Add<UIPopups>();
            room.sprites = Enumerable.Range(0, 20).Select(i => Host.MakeSprite("trophy_" + i)).ToArray();

            // Page p (-1..1) lies at x = 1920 * p in the wrapper, which starts at 1920 (page -1).
            GameObject wrapper = B.Ui("Wrapper", canvas).At(1920, 0);
            GameObject[] trophies = new GameObject[20];
            for (int i = 0; i < trophies.Length; i++)
            {
                int index = i;
                trophies[i] = B.Button("Trophy" + i, wrapper, () => room.SelectTrophy(index)).At(1920 * (i / 7 - 1) + 250 * (i % 7 - 3), 0);
                Image image = trophies[i].GetComponent<Image>();
                image.sprite = Host.MakeSprite("trophy_locked");
                image.color = new Color(1f, 1f, 1f, 0.58f);
            }
            GameObject prev = B.Button("PrevPage", canvas, room.PrevPage, "<");
            prev.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            GameObject next = B.Button("NextPage", canvas, room.NextPage, ">");
            GameObject page = B.Text("CurrentPage", canvas, "1/3");
            B.Button("Back", canvas, room.goToMenu, "BACK");

            GameObject info = B.Button("InfoPanel", canvas, room.HideTrophy, null, false);
            GameObject infoImage = B.Image("InfoImage", info);
            GameObject infoText = B.Text("InfoText", info);

            GameObject overlay = B.Image("OverlayBackground", canvas, false);
            GameObject popup = B.Popup("TrophyPopup", canvas, "AchievementText", "TrophyCoins");
            GameObject trophyImage = B.Image("TrophyImage", popup);
            B.Button("TrophyOk", popup, popups.CancelTrophyPopup, "OK");

            room.Set("trophies", trophies).Set("wrapper", wrapper).Set("prevButton", prev).Set("nextButton", next)
                .Set("currentPageText", page).Set("infoPanel", info).Set("infoPanelImage", infoImage)
                .Set("infoPanelText", infoText).Set("achievementText", popup.transform.Find("AchievementText").gameObject)
                .Set("coinsText", popup.transform.Find("TrophyCoins").gameObject).Set("trophyImage", trophyImage);
            popups.Set("trophyPopup", popup).Set("overlayBackground", overlay);
        }
    }
}
