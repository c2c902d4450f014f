using Heyzap;
using SIS;
using UnityEngine;
using Xunit;

public class ContinueTests
{
    static GameManager Game => GameManager.Instance;
    /// <summary>
    /// Null once the continue panel is gone, which the tests use to see that it closed.
    /// </summary>
    static ContinueUIManager Panel => Object.FindObjectOfType<ContinueUIManager>();

    /// <summary>
    /// Credits(10) stores {"Currency":{"credits":10}} under the "data" key.
    /// </summary>
    static void Credits(int credits) => PlayerPrefs.SetString("data", "{\"Currency\":{\"credits\":" + credits + "}}");

    [Fact]
    public void EnoughCreditsBuyTheContinue_TheLabelCountsDown_PlayResumesAtItsSpeed_TheNextCostsTen()
    {
        using (var game = new Session(_ => Credits(10)))
        {
            game.StartRun();
            game.Die();
            // Paying drops 10 credits to 7 at once, so the first continue costs 3.
            game.Move("click ContinueUIManager.BuyRetry_OnClick");
            Assert.Equal(7, DBManager.GetFunds("credits"));
            game.Run(0.35f);
            // After 0.35 s the label still reads between 8 and 11, so it counts down toward 7
            // rather than jumping.
            Assert.InRange(int.Parse(Game.creditText.text), 8, 11);
            Assert.Null(Panel);
            // The panel has already closed, and a Count label shows 3 before play resumes.
            Assert.Equal("3", game.Text("Count").text);
            game.Run(3f);
            Assert.Equal("7", Game.creditText.text);
            Assert.Null(game.Text("Count"));
            Assert.False(Game.player.IsDead);
            // Checked to three decimals.
            Assert.Equal(1.02f, Time.timeScale, 3);

            game.Die();
            // The second continue asks 10 credits, up from 3.
            Assert.Equal("10 Credits", game.Text("Cost").text);
        }
    }

    [Fact]
    public void TooFewCreditsOpenTheShop_ClosingItStartsThePanelsCountdownAgain()
    {
        using (var game = new Session())
        {
            game.StartRun();
            game.Die();
            // Wait until 1.1 s into the panel's countdown before trying to buy.
            game.Run(1.1f);
            game.Move("click ContinueUIManager.BuyRetry_OnClick");
            Assert.True(Object.FindObjectOfType<ShopUIManager>().ShopUI.activeSelf);
            Assert.False(Panel.ContinueHolder.activeSelf);
            // Four seconds in the shop bring no game-over screen, so the countdown is held while
            // the shop is open.
            game.Run(4f);
            Assert.Null(Object.FindObjectOfType<GameOverUIManager>());

            game.Move("click ShopUIManager.CloseShop");
            game.Run(0.6f);
            Assert.False(Object.FindObjectOfType<ShopUIManager>().ShopUI.activeSelf);
            Assert.True(Panel.ContinueHolder.activeSelf);
            // The countdown starts again from 3 instead of going on from where it was.
            Assert.Equal("3", game.Text("Countdown").text);
            game.Run(3.2f);
            Assert.NotNull(Object.FindObjectOfType<GameOverUIManager>());
        }
    }

    [Fact]
    public void AWatchedAdContinuesForFree_TheNextDeathCostsAStepLessAndOffersNoAd()
    {
        using (var game = new Session())
        {
            game.StartRun();
            game.Die();
            game.Move("click ContinueUIManager.ShowAd");
            Assert.True(Panel.PostAdHolder.activeSelf);
            Assert.False(Panel.ContinueHolder.activeSelf);
            // The panel is still present four seconds after the video.
            game.Run(4f);
            Assert.NotNull(Panel);

            game.Move("click ContinueUIManager.Continue_OnClick");
            game.Run(3.2f);
            // No credits are taken for this continue, and 2 remain.
            Assert.Equal(2, DBManager.GetFunds("credits"));
            Assert.False(Game.player.IsDead);

            game.Die();
            // The next continue costs 5, against 10 after the paid continue in the first test.
            Assert.Equal("5 Credits", game.Text("Cost").text);
            Assert.False(Panel.AdButton.activeSelf);
            Assert.Equal("2 Credits Remaining", game.Text("CreditsRemaining").text);
        }
    }

    [Fact]
    public void AVideoThatIsReadyOnlyAfterTheContinueWasBoughtIsNotShown()
    {
        using (var game = new Session(_ => Credits(10)))
        {
            game.StartRun();
            game.Die();
            HZIncentivizedAd.NoFill = true;
            game.Move("click ContinueUIManager.ShowAd");
            // The continue is bought a second after the video found none to show.
            game.Run(1f);
            game.Move("click ContinueUIManager.BuyRetry_OnClick");
            HZIncentivizedAd.NoFill = false;
            // A video becomes available only after the purchase.
            HZIncentivizedAd.Fetch();
            game.Run(1f);
            Assert.DoesNotContain("rewarded video played", game.Log);
            Assert.True(Game.ShowAds);
        }
    }

    [Fact]
    public void ASkippedAdResumesTheCountdownWhereItStopped()
    {
        using (var game = new Session())
        {
            game.StartRun();
            game.Die();
            game.Run(1.1f);
            // The countdown reads 2 after 1.1 s.
            Assert.Equal("2", game.Text("Countdown").text);
            HZIncentivizedAd.Skip = true;
            game.Move("click ContinueUIManager.ShowAd");
            // Right after the skipped video the label reads 1.
            Assert.Equal("1", game.Text("Countdown").text);
            game.Run(1.1f);
            Assert.NotNull(Object.FindObjectOfType<GameOverUIManager>());
        }
    }
}
