/*
 * Exercises the score manager: achievement progress kept in prefs and on the platform, score
 * scaling by leaderboard format, and syncing with a web service. PlayGamesPlatform's dictionaries
 * hold the platform side under gp_ ids, and the local server holds its side under sr_ ids. With a
 * service set, the manager fetches the achievement list first and sends each report to the service
 * before the platform.
 */
using System;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using MeldeRio;
using UnityEngine;
using Xunit;

public class ScoreTests
{
    static ScoreManager Scores => ScoreManager.Instance;

    [Fact]
    public void ProgressIsKeptInThePrefsAndFrozenOnceComplete()
    {
        using (var game = new Session())
        {
            game.Run(0.1f);
            // firstloop completes at 1, and a second increment leaves it at 1, because finished
            // progress is frozen.
            Scores.IncrementAchievement("firstloop");
            Scores.IncrementAchievement("firstloop");
            Assert.Equal(1, PlayerPrefs.GetInt("AC_firstloop_Completed"));
            // 100jumps keeps a raw count: 40, then 110, which passes the 100 needed.
            Scores.IncrementAchievement("100jumps", 40);
            Assert.Equal(40, PlayerPrefs.GetInt("AC_100jumps_Completed"));
            Scores.IncrementAchievement("100jumps", 70);
            Assert.True(Scores.GetAchievement("100jumps").IsComplete());
            // Setting 12000 against a goal of 10000 gives the platform 100 percent.
            Scores.SetAchievment("10000jumps", 12000);
            Assert.Equal(100.0, PlayGamesPlatform.Progress["gp_10000jumps"]);
            // Once complete, a lower value later doesn't reopen the achievement.
            Scores.SetAchievment("1000jumps", 1000);
            Scores.SetAchievment("1000jumps", 5);
            Assert.True(Scores.GetAchievement("1000jumps").IsComplete());
            Assert.Equal(100.0, PlayGamesPlatform.Progress["gp_1000jumps"]);
        }
    }

    [Fact]
    public void AHigherPlatformValueRaisesLocalProgress_ALowerOneIsSentBack()
    {
        using (var game = new Session(_ =>
        {
            // The platform's 30% on 100loops is above the local 0, so local rises to 30. The local
            // 500 of 1000loops is 50%, above the platform's 10, so 50 is sent back.
            PlayGamesPlatform.Progress["gp_100loops"] = 30;
            PlayGamesPlatform.Progress["gp_1000loops"] = 10;
            PlayerPrefs.SetInt("AC_1000loops_Completed", 500);
        }))
        {
            game.Run(0.1f);
            Assert.Equal(30.0, Scores.GetAchievement("100loops").PercentageComplete());
            Assert.Equal(50.0, PlayGamesPlatform.Progress["gp_1000loops"]);
        }
    }

    [Fact]
    public void ScoresAreScaledByTheBoardsFormat_ANonNumericalBoardRefusesNumbers()
    {
        using (var game = new Session())
        {
            game.Run(0.1f);
            var board = Scores.GetLeaderboard("leader1");
            // With two decimal places a number is scaled by 100: 7 gives 700, 1.5 gives 150, and
            // 0.29 gives 29.
            board.ScoreFormatDecimalPlaces = 2;
            Scores.ReportScore("leader1", 7);
            Assert.Equal(700, board.Score);
            Scores.ReportScore("leader1", 1.5f);
            Assert.Equal(150, board.Score);
            Scores.ReportScore("leader1", 0.29f);
            Assert.Equal(29, board.Score);
            // A long is taken as already scaled. A TimeSpan counts whole seconds, so 90.5 gives
            // 90, until the format is set to centiseconds, which gives 9050.
            Scores.ReportScore("leader1", 42L);
            Assert.Equal(42, board.Score);
            Scores.ReportScore("leader1", TimeSpan.FromSeconds(90.5));
            Assert.Equal(90, board.Score);
            board.ScoreIds[0].TimeFormat = LeaderboardScoreTimeFormats.Centiseconds;
            Scores.ReportScore("leader1", TimeSpan.FromSeconds(90.5));
            Assert.Equal(9050, board.Score);
            Assert.Equal(9050, PlayGamesPlatform.Scores["gp_leader1"]);

            // A Time board refuses a plain number, keeps 9050 and logs the refusal.
            board.ScoreFormat = LeaderboardScoreFormats.Time;
            Scores.ReportScore("leader1", 3);
            Assert.Equal(9050, board.Score);
            Assert.Contains("must be numerical", game.Log);
        }
    }

    [Fact]
    public void WithTheServer_TheListComesFirst_SendsGoThereBeforeThePlatform_AServerErrorDropsTheSend()
    {
        using (var server = new ServiceStandIn())
        using (var game = new Session())
        {
            // The service holds 40 for 100loops before the manager starts. The fetched value then
            // shows up on the platform as well.
            server.Achievements["sr_100loops"] = 40;
            game.Run(0.1f);
            Scores.BaseServiceUrl = server.Url;
            ScoreManager.StartScoreManager();
            Scores.IncrementAchievement("100loops");
            Scores.IncrementAchievement("firstloop");
            game.Run(0.5f);
            Assert.Equal(new[] { "/scores/getAchievements", "/scores/reportAchievement", "/scores/reportAchievement" },
                server.Requests.Select(r => r.path));
            Assert.Equal("local_player", server.Requests[0].form["user_id"]);
            Assert.Equal(40.0, server.Achievements["sr_100loops"]);
            Assert.Equal(40.0, PlayGamesPlatform.Progress["gp_100loops"]);
            Assert.Equal(100.0, PlayGamesPlatform.Progress["gp_firstloop"]);

            Scores.ReportScore("leader1", 3);
            game.Run(0.2f);
            Assert.Equal(3, server.Scores["sr_leader1"]);
            Assert.Equal(3, PlayGamesPlatform.Scores["gp_leader1"]);

            // FailNext makes the service reject the next request: the score of 9 never reaches the
            // platform, but the increment queued after it still does.
            server.FailNext = true;
            Scores.ReportScore("leader1", 9);
            Scores.IncrementAchievement("firstjump");
            game.Run(0.2f);
            Assert.Equal(3, PlayGamesPlatform.Scores["gp_leader1"]);
            Assert.Contains("server error", game.Log);
            Assert.Equal(100.0, PlayGamesPlatform.Progress["gp_firstjump"]);
            // The next send goes through, so 11 arrives on the platform.
            Scores.ReportScore("leader1", 11);
            game.Run(0.2f);
            Assert.Equal(11, PlayGamesPlatform.Scores["gp_leader1"]);

            // A failed send lets the ones that wait behind it go on.
            server.FailNext = true;
            Scores.ReportScore("leader1", 12);
            Scores.ReportScore("leader1", 13);
            game.Run(0.2f);
            // Only 12 hits the failure, and 13 still reaches the platform.
            Assert.Equal(13, PlayGamesPlatform.Scores["gp_leader1"]);
            server.FailNext = true;
            Scores.IncrementAchievement("100jumps");
            Scores.IncrementAchievement("1000jumps");
            game.Run(0.2f);
            // 1 of 1000 jumps is 0.1 percent, and it arrives even though the 100jumps send before
            // it failed.
            Assert.Equal(0.1, PlayGamesPlatform.Progress["gp_1000jumps"], 6);

            // A decimal comma in the device's language doesn't reach the server.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Scores.IncrementAchievement("1000jumps");
                game.Run(0.2f);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // A second increment makes 0.2, which must reach the service as 0.2 even while the
            // culture is de-DE.
            Assert.Equal(0.2, server.Achievements["sr_1000jumps"], 6);
        }
    }

    [Fact]
    public void AListThatCantBeDownloadedHoldsNoSendBack()
    {
        using (var server = new ServiceStandIn())
        using (var game = new Session())
        {
            game.Run(0.1f);
            // The first server is disposed at once, so the list fetch goes to an address nobody
            // answers. The later send to the live server must still get through.
            using (var gone = new ServiceStandIn()) Scores.BaseServiceUrl = gone.Url;
            ScoreManager.StartScoreManager();
            Scores.BaseServiceUrl = server.Url;
            Scores.IncrementAchievement("firstloop");
            game.Run(0.5f);
            Assert.Equal(100.0, server.Achievements["sr_firstloop"]);
            Assert.Equal(100.0, PlayGamesPlatform.Progress["gp_firstloop"]);
        }
    }
}
