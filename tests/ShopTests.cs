/*
 * Drives the shop, purchase, receipt-validation and ad code through a Session, then checks stored
 * funds and purchases through DBManager, on-screen text through game.Text, and side effects such
 * as sounds or ad calls through the session log. Tests that need stored data pass Session a
 * callback that writes the PlayerPrefs "data" JSON. The receipt tests also point validation at a
 * ServiceStandIn whose requests and replies they control. Receipted sets up their shared state: a
 * stored removeads entry, a receipt on the controller's product and the validator address.
 */
using System.Linq;
using Newtonsoft.Json;
using SIS;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Pack1 adds 25 credits in these tests; RemoveAds is the item that gets marked bought.
    /// </summary>
    const string Pack1 = "com.selrinia.looper.creditpack1", RemoveAds = "com.selrinia.looper.removeads";
    /// <summary>
    /// Looked up again on each use, so it reflects the scene at the moment of the call.
    /// </summary>
    static ShopUIManager Shop => Object.FindObjectOfType<ShopUIManager>();
    /// <summary>
    /// First throws when no IAPItem in the scene has this id, so a missing shop item fails the test
    /// here.
    /// </summary>
    static IAPItem Item(string id) => Object.FindObjectsOfType<IAPItem>().First(i => i.productId == id);

    [Fact]
    public void TheShopOpensTintedAndItsCloseHidesItThenCallsBack()
    {
        using (var game = new Session())
        {
            game.Run(6.5f);
            bool closed = false;
            ShopUIManager.OpenShop(() => closed = true);
            var colour = GameManager.Instance.glowCol;
            Assert.True(Shop.ShopUI.activeSelf);
            // The header takes the game's glow colour, and the background and every item's back
            // sprite take an alpha of 0.8.
            Assert.Equal(colour, Shop.header.color);
            Assert.Equal(0.8f, Shop.background.color.a);
            Assert.All(Object.FindObjectsOfType<LoopsIAPItem>(), i => Assert.Equal(0.8f, i.backSprite.color.a));
            game.Run(0.6f);
            game.Move("click ShopUIManager.CloseShop");
            game.Run(0.3f);
            // After 0.3 the panel is still shown and the callback has not run; only after 0.6 is
            // it hidden with closed true, so closing is delayed rather than immediate.
            Assert.True(Shop.ShopUI.activeSelf);
            Assert.False(closed);
            game.Run(0.3f);
            Assert.False(Shop.ShopUI.activeSelf);
            Assert.True(closed);
        }
    }

    [Fact]
    public void AWatchedAdGivesTenCredits_ABoughtPackIsRefusedUnpaid_RestoreFindsNothing()
    {
        using (var game = new Session())
        {
            game.Run(6.5f);
            game.Move("click MenuUIManager.Shop_OnClick");
            game.Move("click ShopUIManager.ViewAd");
            // Credits start at 0 here, so one watched ad leaves 10 in storage and "10" on the
            // credit label.
            Assert.Equal(10, DBManager.GetFunds("credits"));
            Assert.Equal("10", game.Text("CreditText").text);

            // An unverified purchase must show the not-paid message, play the error sound and
            // leave the 10 credits untouched.
            Item(Pack1).Purchase();
            Assert.Equal("Purchase failed: not paid.", game.Text("MessageText").text);
            Assert.Contains("Sound: Error", game.Log);
            Assert.Equal(10, DBManager.GetFunds("credits"));

            // Restore reports success even though nothing was bought.
            game.Move("click IAPManager.RestoreTransactions");
            Assert.Equal("Restored transactions!", game.Text("MessageText").text);
        }
    }

    [Fact]
    public void AVerifiedPurchaseGrantsThePacksCreditsOrMarksTheItemBought()
    {
        using (var game = new Session())
        {
            game.Run(6.5f);
            game.Move("click MenuUIManager.Shop_OnClick");
            // From 0 credits, 25 afterwards means the pack added exactly 25; the pack is not
            // marked bought, unlike removeads below.
            IAPManager.GetInstance().PurchaseVerified(Pack1);
            Assert.Equal(25, DBManager.GetFunds("credits"));
            Assert.Equal("25 credits were added!", game.Text("MessageText").text);
            Assert.Equal("25", game.Text("CreditText").text);
            Assert.False(Item(Pack1).bought);

            IAPManager.GetInstance().PurchaseVerified(RemoveAds);
            Assert.Equal("Ads disabled!", game.Text("MessageText").text);
            Assert.True(Item(RemoveAds).bought);
            Assert.Equal(1, DBManager.GetPurchase(RemoveAds));
        }
    }

    [Fact]
    public void VirtualPurchaseRules_UnknownCurrenciesAreSkipped_NoPriceIsMinusOne_OnlyAShortKnownBalanceFails()
    {
        // Seeds 30 credits; "gems" is absent from the stored currencies.
        using (var game = new Session(_ => PlayerPrefs.SetString("data", "{\"Currency\":{\"credits\":30}}")))
        {
            game.Run(0.1f);
            // 30 credits cover the price of 25, so verifying spends it and leaves 5. Then 5 no
            // longer covers 25, so the second verify fails. RemoveAds has no virtual price (-1)
            // yet still counts as affordable.
            Assert.Equal(25, SelriniaDBManager.GetVirtualPriceById(Pack1));
            Assert.Equal(-1, SelriniaDBManager.GetVirtualPriceById(RemoveAds));
            Assert.True(SelriniaDBManager.CanAffordPurchaseById(Pack1));
            Assert.True(SelriniaDBManager.CanAffordPurchaseById(RemoveAds));
            Assert.True(SelriniaDBManager.VerifyVirtualPurchaseById(Pack1));
            Assert.Equal(5, DBManager.GetFunds("credits"));
            Assert.False(SelriniaDBManager.CanAffordPurchaseById(Pack1));
            Assert.False(SelriniaDBManager.VerifyVirtualPurchaseById(Pack1));

            // Spending more than the known balance fails, and spending all of it brings the
            // balance to 0. Spending an unknown currency succeeds and drives it to -3.
            Assert.False(SelriniaDBManager.SpendCurrency("credits", 6));
            Assert.True(SelriniaDBManager.SpendCurrency("credits", 5));
            Assert.Equal(0, DBManager.GetFunds("credits"));
            Assert.True(SelriniaDBManager.SpendCurrency("gems", 3));
            Assert.Equal(-3, DBManager.GetCurrencies()["gems"]);
        }
    }

    /// <summary>
    /// Nests the token three JSON levels deep: Payload is a JSON string holding json, itself a JSON
    /// string holding purchaseToken. "tok1" needs no escaping, so it stays findable in the text
    /// sent.
    /// </summary>
    static string Receipt(string token) => JsonConvert.SerializeObject(new
    {
        Payload = JsonConvert.SerializeObject(new { json = JsonConvert.SerializeObject(new { purchaseToken = token }) })
    });

    /// <summary>Starts the scene with a stored, receipted removeads, validated at that address.</summary>
    static Session Receipted(string url)
    {
        // The receipt and validator address are set after the Session is built but before any Run,
        // so the check at start sees them.
        var game = new Session(_ => PlayerPrefs.SetString("data", "{\"Currency\":{\"credits\":0},\"Content\":{\"" + RemoveAds + "\":1}}"));
        IAPManager.controller.products.WithID(RemoveAds).receipt = Receipt("tok1");
        Object.FindObjectOfType<ReceiptValidatorServer>().serverUrl = url;
        return game;
    }

    [Fact]
    public void ReceiptsAtStart_NoneClearsThePurchase_ARefusedOneIsConfirmedAndRemoved()
    {
        // Removeads is stored as bought but has no receipt here, so the start check clears it to 0
        // and logs it as not bought.
        using (var game = new Session(_ => PlayerPrefs.SetString("data", "{\"Content\":{\"" + RemoveAds + "\":1}}")))
        {
            game.Run(0.1f);
            Assert.Equal(0, DBManager.GetPurchase(RemoveAds));
            Assert.Contains("Shop item " + RemoveAds + " not bought", game.Log);
        }
        using (var server = new ServiceStandIn())
        using (var game = Receipted(server.Url + "/validate"))
        {
            game.Run(0.2f);
            var form = server.Requests.Single().form;
            Assert.Contains("tok1", form["receipt"]);
            Assert.Equal("GooglePlay", form["store"]);
            Assert.Contains("Billing: " + RemoveAds + " confirmed", game.Log);
            Assert.Equal(0, DBManager.GetPurchase(RemoveAds));
        }
    }

    [Fact]
    public void ReceiptReplies_AnEmptyOneConfirmsWithoutEnabling_AnUnreachableServerLeavesItPending()
    {
        // An empty reply still confirms, but the stored purchase stays 1 and ads are not disabled.
        using (var server = new ServiceStandIn { ValidatorReply = "" })
        using (var game = Receipted(server.Url + "/validate"))
        {
            game.Run(0.2f);
            Assert.Contains("Billing: " + RemoveAds + " confirmed", game.Log);
            Assert.Equal(1, DBManager.GetPurchase(RemoveAds));
            Assert.DoesNotContain("Ads disabled!", game.Log);
        }
        string closed;
        using (var server = new ServiceStandIn()) closed = server.Url;
        using (var game = Receipted(closed + "/validate"))
        {
            game.Run(0.2f);
            Assert.Contains("Verification URL error", game.Log);
            Assert.DoesNotContain("confirmed", game.Log);
            Assert.Equal(1, DBManager.GetPurchase(RemoveAds));
        }
    }

    [Fact]
    public void TheAdManagerShowsHidesAndRemovesTheBanner_ShowsInterstitials_AndRewardsVideos()
    {
        using (var game = new Session())
        {
            game.Run(0.1f);
            var ads = AdManager.Instance;
            ads.CreateAndShowBanner();
            ads.HideBanner();
            ads.ShowBanner();
            ads.RemoveAds();
            ads.ShowInsterstitialAd();
            // Starts as null, so Assert.True fails if the reward callback never runs.
            bool? rewarded = null;
            ads.RequestAndShowVideoAd(r => rewarded = r);
            Assert.Contains("Heyzap: banner shown at the bottom", game.Log);
            Assert.Contains("Heyzap: banner hidden", game.Log);
            Assert.Contains("Heyzap: banner removed", game.Log);
            Assert.Contains("Heyzap: interstitial shown", game.Log);
            Assert.True(rewarded);
        }
    }
}
