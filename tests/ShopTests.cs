/*
 * Tests the in-game shop end to end, driving it only through Run commands and named scene objects
 * the way a player would. Each test first sets the saved values, opens the shop from the level or
 * the map, and then checks three things: what the shop displays, what PlayerPrefs holds, and where
 * the popups sit. Coin-priced products move amounts between saved keys. Coin packs depend on the
 * store: it may be reachable, offline, or set by AcceptPaymentForTests to accept payment.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : Play
    {
        // Opens the shop as a player does: in a level, a power-up with no stock pauses the game
        // and opens the shop over it.
        static void OpenShop()
        {
            Run("load Level1", "click InvincibleButton", "wait 1");
        }

        // The map's shop button.
        static void OpenShopFromMap()
        {
            Run("load Menu", "click Shop", "wait 1");
        }

        /// <summary>
        /// Horizontal offset of the product panel. The paging test reads it after each slide and
        /// compares it against multiples of 1130.
        /// </summary>
        static float PanelX()
        {
            return Obj("IAPPanel").GetComponent<RectTransform>().anchoredPosition.x;
        }

        /// <summary>
        /// A popup counts as shown only when its anchored y is exactly 0, so callers must wait long
        /// enough for the slide to finish.
        /// </summary>
        static bool OnScreen(string popup)
        {
            return Obj(popup).GetComponent<RectTransform>().anchoredPosition.y == 0;
        }

        [Fact]
        public void OpenShowsCountsAndPagesLandOnTheSameXEitherWay()
        {
            // Each saved count feeds one label. Power-up counts are shown with an "x" prefix,
            // while coins and lives are shown as bare numbers.
            Saved(("coins", 5000), ("lifes", 7), ("invincible", 2), ("slowTime", 1), ("extraLife", 3));
            OpenShopFromMap();
            Assert.True(OnScreen("ShopPopup"));
            Assert.Equal("5000", TextOf("ShopCoins"));
            Assert.Equal("7", TextOf("ShopLives"));
            Assert.Equal("x2", TextOf("PowerUp1/Count"));
            Assert.Equal("x1", TextOf("PowerUp2/Count"));
            Assert.Equal("x3", TextOf("PowerUp3/Count"));

            // The panel opens one page to the right of centre, at 1130.
            Assert.Equal(1130, PanelX());
            float[] forward = new float[3];
            for (int i = 0; i < 3; i++)
            {
                // The 0.6 s wait lets the slide settle before the position is read.
                Run("click ShopNext", "wait 0.6");
                forward[i] = PanelX();
            }
            // From 1130, ShopNext moves one page to 0 and then to -1130. A third click stays at
            // -1130, so the panel never passes its last page.
            Assert.Equal(new float[] { 0, -1130, -1130 }, forward);
            float[] back = new float[3];
            for (int i = 0; i < 3; i++)
            {
                Run("click ShopPrevious", "wait 0.6");
                back[i] = PanelX();
            }
            // Paging back mirrors this: -1130 goes to 0 and then to 1130, and 1130 is the
            // first-page limit.
            Assert.Equal(new float[] { 0, 1130, 1130 }, back);
        }

        [Fact]
        public void BuyingLivesWithCoinsConfirmsNamesPriceAndClosingRefreshesTheHudAndResumes()
        {
            Saved(("coins", 1500), ("lifes", 5));
            OpenShop();
            // Opening from a level pauses the game, so timeScale is 0 while the shop is up.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(OnScreen("ShopPopup"));
            // Lives1 is reached through ShopNext here. The 0.7 s wait lets the confirmation slide
            // in.
            Run("click ShopNext", "wait 0.6", "click Lives1", "click ShopBuy", "wait 0.7");
            Assert.True(OnScreen("BuyPopup"));
            Assert.Equal("10 lives x 1500 coins", TextOf("BuyText"));

            Run("click BuyYes", "wait 2.1");
            // The purchase adds and subtracts: 5 + 10 = 15 lives, and 1500 − 1500 = 0 coins.
            Assert.Equal(15, PlayerPrefs.GetInt("lifes"));
            Assert.Equal(0, PlayerPrefs.GetInt("coins"));
            // Both writes keep SafePlayerPrefs consistent, so it reports no outside edit.
            Assert.False(SafePlayerPrefs.HasBeenEdited());
            Assert.Equal("15", TextOf("ShopLives"));
            Assert.Equal("0", TextOf("ShopCoins"));
            Assert.False(OnScreen("BuyPopup"));
            // Closing the confirmation also hides its dimming background.
            Assert.False(Obj("ConfirmBg").activeSelf);

            Run("click CloseShop");
            // Closing removes the shop's canvas entirely, not just hides it.
            Assert.True(Host.FindAny("ShopCanvas") == null);
            Assert.Equal("15", TextOf("LifeCounter"));
            // The level's coin label shows the new total of 0 as "00".
            Assert.Equal("00", TextOf("CoinsText"));
            // Closing the shop resumes the paused level.
            Assert.Equal(1f, Time.timeScale);
        }

        // Each product is its own case in buyProduct and preMakePurchase: its label, what it adds,
        // its price, the shop's counter it refreshes and, on closing, the level's.
        [Theory]
        [InlineData("Lives2", "30 lives x 4000 coins", "lifes", 35, 4000, "ShopLives", "35", "LifeCounter", "35")]
        [InlineData("Lives3", "50 lives x 7000 coins", "lifes", 55, 7000, "ShopLives", "55", "LifeCounter", "55")]
        [InlineData("PowerUp1", "Invincibility x 4000 coins", "invincible", 1, 4000, "PowerUp1/Count", "x1", "InvincibleText", "1")]
        [InlineData("PowerUp2", "Slow Time x 3000 coins", "slowTime", 1, 3000, "PowerUp2/Count", "x1", "SlowTimeText", "1")]
        [InlineData("PowerUp3", "Extra Life x 3500 coins", "extraLife", 1, 3500, "PowerUp3/Count", "x1", "ExtraLifeText", "1")]
        public void EachProductAddsItsAmountAndTakesItsPrice(string product, string confirm, string key, int value, int price,
            string label, string shown, string hud, string hudShown)
        {
            // 8000 coins covers every price below. The power-up keys start unset, so one purchase
            // makes them 1.
            Saved(("coins", 8000), ("lifes", 5));
            OpenShop();
            Run("click " + product, "click ShopBuy", "wait 0.7");
            Assert.Equal(confirm, TextOf("BuyText"));
            Run("click BuyYes", "wait 1.5");
            Assert.Equal(value, PlayerPrefs.GetInt(key));
            // For example, Lives2 gives 5 + 30 = 35 lives and leaves 8000 − 4000 = 4000 coins.
            Assert.Equal(8000 - price, PlayerPrefs.GetInt("coins"));
            Assert.Equal(shown, TextOf(label));
            Run("click CloseShop");
            // The level's HUD counter only reflects the purchase after the shop closes.
            Assert.Equal(hudShown, TextOf(hud));
        }

        [Fact]
        public void TooFewCoinsOpensTheNoCoinsPopupAndBuysNothing()
        {
            // 2999 is one coin short of the 3000 that Slow Time costs.
            Saved(("coins", 2999), ("slowTime", 0));
            OpenShop();
            Run("click PowerUp2", "click ShopBuy", "wait 0.7");
            Assert.True(OnScreen("NoCoinsPopup"));
            Assert.False(OnScreen("BuyPopup"));
            // The no-coins popup replaces the confirmation but uses the same dimming background.
            Assert.True(Obj("ConfirmBg").activeSelf);
            Run("click NoCoinsOk", "wait 0.5");
            Assert.False(OnScreen("NoCoinsPopup"));
            Assert.False(Obj("ConfirmBg").activeSelf);
            Assert.Equal(2999, PlayerPrefs.GetInt("coins"));
            // Nothing is spent or added when coins fall short.
            Assert.Equal(0, PlayerPrefs.GetInt("slowTime"));
        }

        [Fact]
        public void SelectingAProductAgainDeselectsItAndNoClosesTheConfirmation()
        {
            Saved(("coins", 5000), ("lifes", 5));
            OpenShop();
            Run("click Lives1", "click Lives1");
            // A second click on the same product clears the selection, which disables the buy
            // button. Run then reports the click as refused.
            Assert.False(Obj("ShopBuy").GetComponent<Button>().interactable);
            Assert.Equal("cannot click ShopBuy\n", Run("click ShopBuy"));

            // BuyNo closes the confirmation without touching lives or coins.
            Run("click Lives1", "click ShopBuy", "wait 0.7", "click BuyNo", "wait 0.5");
            Assert.False(OnScreen("BuyPopup"));
            Assert.Equal(5, PlayerPrefs.GetInt("lifes"));
            Assert.Equal(5000, PlayerPrefs.GetInt("coins"));
        }

        [Fact]
        public void CoinPacksShowStorePricesAndAnUnpaidPurchaseOpensTheErrorPopup()
        {
            Saved(("coins", 100));
            OpenShop();
            // Coin packs show the prices the store returns, not prices set in the scene.
            Assert.Equal("$1.99", TextOf("Coins1/Price"));
            Assert.Equal("$3.99", TextOf("Coins2/Price"));
            Assert.Equal("$5.99", TextOf("Coins3/Price"));

            // Without an accepted payment, buying a pack opens the purchasing error and clears the
            // loading indicator.
            Run("click Coins1", "click ShopBuy", "wait 0.7");
            Assert.True(OnScreen("ErrorPopup"));
            Assert.Equal("There has been an error with purchasing. Any purchase in progress will be restored.", TextOf("ErrorText"));
            Assert.False(Obj("ShopLoading").activeSelf);
            Assert.Equal(100, PlayerPrefs.GetInt("coins"));
            // masterPower counts Coins1 purchases, so it stays 0 when the payment fails.
            Assert.Equal(0, PlayerPrefs.GetInt("masterPower"));
            Run("click ErrorOk", "wait 0.5");
            Assert.False(OnScreen("ErrorPopup"));
        }

        [Fact]
        public void AnUnreachableStoreDisablesTheCoinPacksAndShowsTheConnectionError()
        {
            // Taking the store offline before opening makes the shop fail its store setup.
            Run("store offline");
            OpenShop();
            Assert.True(OnScreen("ErrorPopup"));
            Assert.Equal("There has been an error connecting to the store. Try again later.", TextOf("ErrorText"));
            Assert.False(Obj("ShopLoading").activeSelf);
            Assert.Equal("cannot click Coins2\n", Run("click Coins2"));
            // Only the coin packs are disabled, so products paid in coins stay buyable.
            Assert.True(Obj("Lives1").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AStoreThatDropsAfterOpeningFailsThePurchaseWithThePurchasingError()
        {
            OpenShop();
            // When the store goes offline after a successful open, the failure surfaces as the
            // purchasing error instead of the connection error.
            Run("store offline", "click Coins2", "click ShopBuy", "wait 0.7");
            Assert.True(OnScreen("ErrorPopup"));
            Assert.Equal("There has been an error with purchasing. Any purchase in progress will be restored.", TextOf("ErrorText"));
            Assert.False(Obj("ShopLoading").activeSelf);
        }

        [Fact]
        public void RestoreOpensTheRestorePopupAndOkClosesIt()
        {
            OpenShopFromMap();
            Run("click Restore", "wait 0.7");
            Assert.True(OnScreen("RestorePopup"));
            // Restoring fails on Android, as the log shows, but the restore popup opens all the
            // same.
            Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Host.Log);
            Run("click RestoreOk", "wait 0.5");
            Assert.False(OnScreen("RestorePopup"));
        }

        [Theory]
        [InlineData("Coins1", 2000, "masterPower")]
        [InlineData("Coins2", 4500, "superScorer")]
        [InlineData("Coins3", 7000, "bigSaver")]
        public void AnAcceptedPaymentAddsThePacksCoinsAndCountsThePack(string pack, int coins, string counter)
        {
            Saved(("coins", 100));
            // Setting AcceptPaymentForTests makes the next pack purchase succeed.
            StoreStandIn.AcceptPaymentForTests = true;
            OpenShop();
            Run("click " + pack, "click ShopBuy", "wait 2.5");
            // For example, Coins2 gives 100 + 4500 = 4600 coins, and superScorer counts one
            // purchase.
            Assert.Equal(100 + coins, PlayerPrefs.GetInt("coins"));
            Assert.Equal(1, PlayerPrefs.GetInt(counter));
            Assert.False(SafePlayerPrefs.HasBeenEdited());
            Assert.Equal("" + (100 + coins), TextOf("ShopCoins"));
            Assert.False(OnScreen("ErrorPopup"));
            Assert.False(Obj("ShopLoading").activeSelf);
        }
    }
}
