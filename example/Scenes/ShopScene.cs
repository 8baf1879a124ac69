// The host's part: the Shop scene, loaded additively over a level or the map (UIControls.showShop):
// its own canvas (named ShopCanvas: the scripts Find "Canvas" for the level's or the map's) holding
// the Shop, tagged PurchaserDelegate; the shop popup with the counters and the product panel
// (children 0-2 coin packs, 3-5 lives, 6-8 power-ups, each a button named as Shop.names); the buy,
// no-coins, error and restore popups (Restore opens the last and asks the store to restore); the
// loading panel; and the object tagged Purchaser.
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Example
{
    public static class ShopScene
    {
        // Product buttons in Shop.names order, with their label and price label.
        static readonly string[] Names = { "Coins1", "Coins2", "Coins3", "Lives1", "Lives2", "Lives3", "PowerUp1", "PowerUp2", "PowerUp3" };
        static readonly string[] Labels = { "2000 coins", "4500 coins", "7000 coins", "10 lives", "30 lives", "50 lives", "Invincibility", "Slow Time", "Extra Life" };

        public static void Build()
        {
            GameObject canvas = B.Ui("ShopCanvas");
            canvas.tag = "PurchaserDelegate";
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<AudioSource>();
            Shop shop = canvas.Add<Shop>();
            string[] prices = { "...", "...", "...", "" + shop.lifesCoins10, "" + shop.lifesCoins50, "" + shop.lifesCoins99,
                "" + shop.invincibleCoins, "" + shop.slowTimeCoins, "" + shop.extraLifeCoins };

            GameObject popup = B.Popup("ShopPopup", canvas);
            B.Button("CloseShop", popup, shop.CloseIAP, "X");
            GameObject coins = B.Text("ShopCoins", popup);
            GameObject lifes = B.Text("ShopLives", popup);
            // IAPPos -1 (the coin packs) puts the panel at x = 1130; a page is 1130 wide.
            GameObject panel = B.Ui("IAPPanel", popup).At(1130, 0);
            GameObject[] products = new GameObject[Names.Length];
            GameObject[] counts = new GameObject[3];
            for (int i = 0; i < Names.Length; i++)
            {
                GameObject p = B.Button(Names[i], panel).At(1130 * (i / 3 - 1) + 350 * (i % 3 - 1), 0);
                Button button = p.GetComponent<Button>();
                button.onClick.AddListener(() => shop.toggleProduct(button));
                B.Image("Tint", p);
                B.Text("Label", p, Labels[i]);
                B.Text("Price", p, prices[i]);
                B.Image("Icon", p);
                if (i >= 6)
                {
                    counts[i - 6] = B.Text("Count", p);
                }
                products[i] = p;
            }
            GameObject buy = B.Button("ShopBuy", popup, shop.buyProduct, "BUY");
            buy.GetComponent<Button>().interactable = false;
            buy.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            GameObject next = B.Button("ShopNext", popup, shop.showMoreIAP, ">");
            GameObject previous = B.Button("ShopPrevious", popup, shop.showLessIAP, "<");
            previous.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
            GameObject restore = B.Button("Restore", popup, shop.showRestorePopup, "Restore");

            GameObject confirmBg = B.Image("ConfirmBg", canvas, false);
            GameObject buyPopup = B.Popup("BuyPopup", canvas, "BuyText");
            B.Button("BuyYes", buyPopup, shop.preMakePurchase, "YES");
            B.Button("BuyNo", buyPopup, shop.closePopup, "NO");
            GameObject noCoinsPopup = B.Popup("NoCoinsPopup", canvas);
            B.Text("NoCoinsText", noCoinsPopup, "You don't have enough coins.");
            B.Button("NoCoinsOk", noCoinsPopup, shop.closeNoCoinsPopup, "OK");
            GameObject errorPopup = B.Popup("ErrorPopup", canvas, "ErrorText");
            B.Button("ErrorOk", errorPopup, shop.closeErrorPopup, "OK");
            GameObject restorePopup = B.Popup("RestorePopup", canvas);
            B.Button("RestoreOk", restorePopup, shop.closeRestorePopup, "OK");
            GameObject loading = B.Image("ShopLoading", canvas);
            B.Text("LoadingText", loading, "Loading...");

            shop.loadingPanel = loading;
            shop.coins1Text = products[0].transform.Find("Price").gameObject;
            shop.coins2Text = products[1].transform.Find("Price").gameObject;
            shop.coins3Text = products[2].transform.Find("Price").gameObject;
            shop.Set("IAPPPanel", panel).Set("buyButton", buy)
                .Set("buyCoins1Button", products[0]).Set("buyCoins2Button", products[1]).Set("buyCoins3Button", products[2])
                .Set("buyPopup", buyPopup).Set("buyPopupText", buyPopup.transform.Find("BuyText").gameObject)
                .Set("coinsText", coins).Set("lifesText", lifes).Set("confirmBg", confirmBg)
                .Set("errorPopup", errorPopup).Set("errorPopupText", errorPopup.transform.Find("ErrorText").gameObject)
                .Set("nextButton", next).Set("previousButton", previous).Set("noCoinsPopup", noCoinsPopup)
                .Set("popup", popup).Set("restorePopup", restorePopup)
                // puText2 counts invincibility (PowerUp1), puText3 slow time (PowerUp2), puText1 extra lives (PowerUp3).
                .Set("puText1", counts[2]).Set("puText2", counts[0]).Set("puText3", counts[1]);

            // The store's catalogue: the coin packs' prices.
            StoreStandIn.Prices[Purchaser.kProductIDCoins1] = "$1.99";
            StoreStandIn.Prices[Purchaser.kProductIDCoins2] = "$3.99";
            StoreStandIn.Prices[Purchaser.kProductIDCoins3] = "$5.99";
            Purchaser purchaser = B.Go("Purchaser", null, "Purchaser").Add<Purchaser>().Set("IAPDelegate", canvas);
            restore.GetComponent<Button>().onClick.AddListener(purchaser.RestorePurchases);
        }
    }
}
