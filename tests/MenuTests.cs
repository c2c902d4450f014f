/*
 * Checks the menu's staged reveal and buttons, the options screen reached from the menu and from
 * game over, the analytics wrapper's mapping onto Unity Analytics, and the leaderboard panel. Menu
 * and Options look the live objects up on each call, so they read null once their screen closes.
 * Tests that need the menu wait out the intro first, and some first play a short run so that there
 * are scores and achievements to show.
 */
using System.Linq;
using SelriniaPromotions;
using Thinksquirrel.Utilities;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static GameManager Game => GameManager.Instance;
    static MenuUIManager Menu => Object.FindObjectOfType<MenuUIManager>();
    static OptionsManager Options => Object.FindObjectOfType<OptionsManager>();

    /// <summary>
    /// TryGetValue skips events without that key, and the cast expects the logged value to be a
    /// string.
    /// </summary>
    static bool Logged(string name, string key, string value) =>
        Analytics.Events.Any(e => e.name == name && e.parameters.TryGetValue(key, out var v) && (string)v == value);

    [Fact]
    public void TheMenuShowsItsElementsOneByOne_StartHasTheFocus_ThePromotionFollows()
    {
        using (var game = new Session())
        {
            // 5.05 seconds lands partway through the reveal: at most three texts are up and the
            // promotion hasn't started, yet Start already holds the focus.
            game.Run(5.05f);
            int first = Menu.GetComponentsInChildren<Text>().Length;
            Assert.InRange(first, 0, 3);
            Assert.False(SelriniaPromo.Started);
            Assert.Equal(Menu.StartObj, EventSystem.current.currentSelectedGameObject);
            // After 0.4 seconds more, all six texts and the replay button are shown. The promotion
            // starts only after another second.
            game.Run(0.4f);
            Assert.Equal(6, Menu.GetComponentsInChildren<Text>().Length);
            Assert.True(Menu.EveryplayButton.activeSelf);
            game.Run(1f);
            Assert.True(SelriniaPromo.Started);
        }
    }

    [Fact]
    public void TheMenuButtonsOpenTheShopTheBoardsTheReplaysAndTheOptions_EachLogged()
    {
        using (var game = new Session())
        {
            // A run with one lap, a death and Home leaves a best of 2 and some achievement
            // progress for the board and achievement buttons to print.
            game.StartRun();
            game.Lap();
            game.Die();
            game.Run(4f);
            game.Move("click GameOverUIManager.Home");
            game.Run(1f);

            game.Move("click MenuUIManager.Shop_OnClick");
            Assert.True(Object.FindObjectOfType<ShopUIManager>().ShopUI.activeSelf);
            game.Move("click ShopUIManager.CloseShop");
            game.Run(0.6f);
            game.Move("click MenuUIManager.OpenShop_OnClick");
            Assert.True(Logged("openShop", "menu", "main"));
            game.Move("click MenuUIManager.Leader_OnClick");
            Assert.True(Logged("viewLeaderboard", "menu", "main"));
            Assert.Contains("gp_leader1: 2", game.Log);
            game.Move("click MenuUIManager.Achieve_OnClick");
            Assert.True(Logged("viewAchievements", "menu", "main"));
            Assert.Contains("firstloop: 100%", game.Log);
            // 100loops shows 2% because the run's 2 loops count toward a goal of 100.
            Assert.Contains("100loops: 2%", game.Log);
            game.Move("click MenuUIManager.Everyplay_OnClick");
            Assert.True(Logged("watchReplay", "menu", "main"));
            Assert.Contains("Everyplay: replays window", game.Log);

            // Options replaces the menu, and fromMenu records that Close should return to it.
            game.Move("click MenuUIManager.Options_OnClick");
            game.Run(0.1f);
            Assert.Null(Menu);
            Assert.True(Options.fromMenu);
        }
    }

    [Fact]
    public void OptionsLoadAsSavedWithoutFiring_EachChangeIsAppliedAndSaved_CloseGoesBack()
    {
        using (var game = new Session())
        {
            // 6.5 seconds brings the menu's buttons up.
            game.Run(6.5f);
            game.Move("click MenuUIManager.Options_OnClick");
            game.Run(0.1f);
            Assert.Equal("Ver: 1.3.2", game.Text("Version").text);
            Assert.True(Options.HandsToggle.isOn && Options.ShakeToggle.isOn && Options.MusicToggle.isOn && Options.SFXToggle.isOn);
            // Loading the saved toggles must not fire their change handlers, so nothing is written
            // yet and the default of -1 comes back.
            Assert.Equal(-1, PlayerPrefs.GetInt("ShowHands", -1));

            game.Move("click OptionsManager.ShowHands_OnChange false");
            Assert.False(Game.ArmsOn);
            // Hiding the arms takes effect only after a delay, which 2.1 seconds waits out.
            // Showing them again is immediate.
            game.Run(2.1f);
            Assert.False(Game.player.Arms.activeSelf);
            game.Move("click OptionsManager.ShowHands_OnChange true");
            Assert.True(Game.player.Arms.activeSelf);
            // Turning shake back on plays exactly one shake, seen as a single step of the counter.
            int shakes = CameraShake.Shakes;
            game.Move("click OptionsManager.Shake_OnChange false");
            game.Move("click OptionsManager.Shake_OnChange true");
            Assert.Equal(shakes + 1, CameraShake.Shakes);
            game.Move("click OptionsManager.Music_OnChange false");
            game.Move("click OptionsManager.SFX_OnChange false");
            // Switching off sets a volume of 0.01, for music and for the 3D category that the SFX
            // toggle controls.
            Assert.Equal(0.01f, AudioController.GetCategoryVolume("music"));
            Assert.Equal(0.01f, AudioController.GetCategoryVolume("3D"));
            game.Move("click OptionsManager.ContactUs_OnClick");
            Assert.Contains("Open URL: http://www.game-studio.example/support", game.Log);

            game.Move("click OptionsManager.Close_OnClick");
            game.Run(0.1f);
            Assert.NotNull(Menu);
            // After a restart on the same prefs, music and SFX load off, while hands, turned off
            // and back on, load on.
            game.Restart();
            game.Run(6.5f);
            game.Move("click MenuUIManager.Options_OnClick");
            game.Run(0.1f);
            Assert.False(Options.MusicToggle.isOn || Options.SFXToggle.isOn);
            Assert.True(Options.HandsToggle.isOn);
        }
    }

    [Fact]
    public void OptionsFromTheGameOverScreenCloseBackToIt()
    {
        using (var game = new Session())
        {
            game.StartRun();
            game.Die();
            game.Run(4f);
            // Options opened from game over replaces that screen, and Close rebuilds it instead of
            // showing the menu.
            game.Move("click GameOverUIManager.Options_OnClick");
            game.Run(0.1f);
            Assert.Null(Object.FindObjectOfType<GameOverUIManager>());
            Assert.False(Options.fromMenu);
            game.Move("click OptionsManager.Close_OnClick");
            game.Run(0.1f);
            Assert.NotNull(Object.FindObjectOfType<GameOverUIManager>());
            Assert.Null(Menu);
        }
    }

    [Fact]
    public void GameAnalyticsSendsEachCallToUnityAnalyticsWithItsParameters()
    {
        using (var game = new Session())
        {
            // The wrapper is a singleton, and each call below should produce one Unity Analytics
            // event.
            var analytics = SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance;
            analytics.LogScreen("menu");
            analytics.LogSocial("net", "share");
            analytics.LogEvent("cat", "act");
            analytics.LogEvent("plain");
            analytics.LogEvent("here", new Vector3(1, 2, 3));
            analytics.LogVirtualPurchase("shop", "credits", 5);
            analytics.LogRealPurchase("pack", "USD", 0.99m);
            analytics.SetUserId("u1");
            Assert.True(Logged("Screen", "ScreenName", "menu"));
            Assert.True(Logged("Social", "Action", "share"));
            // LogSocial with two arguments still records a Target parameter, with a null value.
            Assert.Null(Analytics.Events.Single(e => e.name == "Social").parameters["Target"]);
            Assert.True(Logged("cat", "EventAction", "act"));
            Assert.Contains(Analytics.Events, e => e.name == "plain");
            Assert.Contains(Analytics.Events, e => e.name == "here");
            // A virtual purchase logs its amount as EventValue. A real one is logged as
            // Transaction and keeps the decimal amount.
            Assert.Equal(5, Analytics.Events.Single(e => e.name == "VirtualPurchase").parameters["EventValue"]);
            Assert.Equal(0.99m, Analytics.Events.Single(e => e.name == "Transaction").parameters["amount"]);
            Assert.True(Logged("SetUserId", "userId", "u1"));
        }
    }

    [Fact]
    public void TheLeaderboardPanelIsTintedOnStartAndGoesOnItsSecondHome()
    {
        using (var game = new Session())
        {
            game.Run(0.1f);
            // The panel is built by hand with a header and a background Image so that the
            // component's start can tint them.
            var panel = new GameObject("Leaderboard", typeof(RectTransform));
            var leader = panel.AddComponent<LeaderUIManager>();
            leader.header = panel.AddComponent<Image>();
            leader.background = new GameObject("Back").AddComponent<Image>();
            // One frame later, the header has the game's glow colour and the background has an
            // alpha of 0.6.
            game.Run(0.1f);
            Assert.Equal(Game.glowCol, leader.header.color);
            Assert.Equal(0.6f, leader.background.color.a);
            // The first Home leaves the panel in place, and only the second destroys it. Unity's
            // bool conversion reports a destroyed object as false.
            leader.Home();
            game.Run(0.1f);
            Assert.True(leader);
            leader.Home();
            game.Run(0.1f);
            Assert.False(leader);
        }
    }
}
