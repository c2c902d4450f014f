/*
 * Drives the looper scene through a Session to the game-over screen and checks what it shows and
 * does. It covers highscore saving and reporting, the stats text, the fifty-lap congratulations,
 * the layout following the screen's turn, sharing, replay metadata, the audio window, and the
 * rerun and home buttons. Each test owns a Session whose prefs file starts empty unless a before
 * action seeds it. Game and Screen look the live objects up on each call, so Screen reads null
 * once the screen is gone.
 */
using System.Threading.Tasks;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    static GameManager Game => GameManager.Instance;
    static GameOverUIManager Screen => Object.FindObjectOfType<GameOverUIManager>();

    /// <summary>
    /// Die laps the run up to two loops before the crash, so a run ended here scores at least 2.
    /// The four seconds outlast the continue panel's countdown, after which the game-over screen
    /// exists.
    /// </summary>
    static void EndRun(Session game)
    {
        game.Die();
        game.Run(4f);
    }

    [Fact]
    public void ABeatenBestIsAHighscore_SavedAtOnce_ReportedAndShownAfterARestart()
    {
        // Seeding a best of 1 makes the 2 loops that Die forces a new best.
        using (var game = new Session(_ => PlayerPrefs.SetInt("Highscore", 1)))
        {
            game.StartRun();
            EndRun(game);
            Assert.Equal("2", game.Text("Loops").text);
            Assert.Equal("Highscore!", game.Text("Best").text);
            Assert.Contains("Sound: highscore", game.Log);
            Assert.Equal(2, PlayerPrefs.GetInt("Highscore"));
            Assert.Equal(2, PlayGamesPlatform.Scores["gp_leader1"]);

            // Restart reuses the same prefs file, so the saved 2 survives into the new program and
            // is shown on the menu after the intro.
            game.Restart();
            game.Run(8);
            Assert.Equal("Best: 2", game.Text("BestText").text);
        }
    }

    [Fact]
    public void ScoreRules_ATieIsNoNewBest_TheStatsCountContinuesTheLongestStretchJumpsAndSpeed()
    {
        // A best of 5 and 10 credits. The credits pay for one continue, and the run ends on 2 + 3
        // = 5 loops, a tie with the best.
        using (var game = new Session(_ =>
        {
            PlayerPrefs.SetInt("Highscore", 5);
            PlayerPrefs.SetString("data", "{\"Currency\":{\"credits\":10}}");
        }))
        {
            game.StartRun();
            game.Die();
            game.Move("click ContinueUIManager.BuyRetry_OnClick");
            game.Run(3.2f);
            for (int i = 0; i < 3; i++) game.Lap();
            // The 0.3 seconds let the runner reach the ground after the laps, so the tap counts as
            // a jump.
            game.Run(0.3f);
            game.Move("tap");
            EndRun(game);

            // On a tie, Best shows the old best instead of Highscore!, and neither the saved best
            // nor the reported score changes.
            Assert.Equal("Best: 5", game.Text("Best").text);
            Assert.Equal(5, PlayerPrefs.GetInt("Highscore"));
            Assert.Equal(5, PlayGamesPlatform.Scores["gp_leader1"]);
            // One value per line: 1 continue, the longest stretch of 3 laps without a death (the
            // laps after the continue beat the 2 before it), 1 jump, then the speed.
            Assert.Equal("1\n3\n1\n17 mph", game.Text("StatResults").text);
        }
    }

    [Fact]
    public void FiftyLapsBringTheCongratulations_AndTheLayoutFollowsTheScreen()
    {
        using (var game = new Session())
        {
            game.StartRun();
            // Fifty laps is the count at which the congratulations message and its sound appear.
            for (int i = 0; i < 50; i++) game.Lap();
            EndRun(game);
            Assert.True(Screen.CongratsMessage.activeSelf);
            Assert.Contains("Sound: wobble_alert", game.Log);
            // Before any turn of the screen, the vertical layout is the active one.
            Assert.True(Screen.Vertical.activeSelf);

            // Each turn swaps which layout root is active within a tenth of a second.
            game.Move("landscape");
            game.Run(0.1f);
            Assert.True(Screen.Horizontal.activeSelf);
            Assert.False(Screen.Vertical.activeSelf);
            game.Move("portrait");
            game.Run(0.1f);
            Assert.True(Screen.Vertical.activeSelf);
        }
    }

    [Fact]
    public void ATurnOfTheScreenDuringTheIntroLetsItEnd()
    {
        using (var game = new Session())
        {
            game.StartRun();
            game.Die();
            UnityEngine.Random.InitState(1);  // an intro that shows the layout's root late
            // Waits up to 4 seconds (240 frames) for the screen to exist, so that the turns below
            // land during its intro.
            game.RunUntil(() => Screen != null, 4f);
            game.Move("landscape");
            game.Run(0.02f);
            game.Move("portrait");
            // Running on a task with a ten-second wait turns a hang into a failed assertion
            // instead of a stuck test run.
            var intro = Task.Run(() => game.Run(1f));
            Assert.True(intro.Wait(System.TimeSpan.FromSeconds(10)), "the intro never ended");
            Assert.NotNull(game.Text("Rerun"));
        }
    }

    [Fact]
    public void ShareAndReplayTellTheLaps_TheAudioWindowTogglesAndSaves()
    {
        using (var game = new Session())
        {
            game.StartRun();
            EndRun(game);
            // Share and replay both carry the loop count, which is 2 after EndRun.
            game.Move("click GameOverUIManager.Share_OnClick");
            Assert.Contains("I managed 2 loops!", Screen.ShareControl.SharedText);
            game.Move("click GameOverUIManager.WatchReplay");
            Assert.Equal(2, Everyplay.Metadata["Loops"]);
            // No continue was bought in this run, so Continues is 0.
            Assert.Equal(0, Everyplay.Metadata["Continues"]);

            game.Move("click GameOverUIManager.AudioWindow");
            // 0.6 seconds gives the window's opening time to finish before its active state is
            // checked.
            game.Run(0.6f);
            Assert.True(Screen.audioWindowObj.gameObject.activeSelf);
            // Index 0 picks the music toggle. One click turns it off, saves 0 and drops the music
            // category to 0.01, and a second click turns it back on.
            game.Move("click GameOverUIManager.ToggleAudio 0");
            Assert.Equal("OFF", game.Text("Music").text);
            Assert.Equal(0, PlayerPrefs.GetInt("music"));
            Assert.Equal(0.01f, AudioController.GetCategoryVolume("music"));
            game.Move("click GameOverUIManager.ToggleAudio 0");
            Assert.Equal("ON", game.Text("Music").text);
            game.Move("click GameOverUIManager.CloseAudio");
            game.Run(0.6f);
            Assert.False(Screen.audioWindowObj.gameObject.activeSelf);
        }
    }

    [Fact]
    public void RerunStartsANewRun_HomePutsTheStageBackAndShowsTheMenu()
    {
        using (var game = new Session())
        {
            game.StartRun();
            EndRun(game);
            game.Move("click GameOverUIManager.Rerun");
            game.Run(0.5f);
            // Half a second after Rerun the screen is gone, the loops are back at 0, and the
            // runner is alive and already past z 2.
            Assert.Null(Screen);
            Assert.Equal(0, Game.loops);
            Assert.False(Game.player.IsDead);
            Assert.True(Game.player.transform.position.z > 2f);

            // The new run starts from 0 loops, so Die laps it back up to 2 before the crash.
            EndRun(game);
            game.Move("click GameOverUIManager.Home");
            game.Run(0.55f);
            Assert.NotNull(Object.FindObjectOfType<MenuUIManager>());
            Assert.True(Game.player.Ready);
            // Home puts the arms back at their starting local position and leaves the runner Ready
            // for the next Start.
            Assert.Equal(new Vector3(0, -.446f, 0.341f), Game.player.Arms.transform.localPosition);
        }
    }
}
