/*
 * Runs the intro and checks that it ends on the main menu after the start sound, music, Play Games
 * sign-in and Everyplay readiness, with the stored credits shown.
 */
using SIS;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheIntroEndsOnTheMainMenuWithTheCreditsAndTheSavedBest()
    {
        // The saved highscore of 4 must appear as "Best: 4".
        using (var game = new Session(_ => PlayerPrefs.SetInt("Highscore", 4)))
        {
            game.Run(8);

            Assert.Contains("Sound: lazer", game.Log);
            Assert.Contains("Music: FutureWorld_Loading_Loop", game.Log);
            Assert.Contains("Play Games: signed in", game.Log);
            Assert.Contains("Everyplay Ready: True", game.Log);
            Assert.NotNull(Object.FindObjectOfType<MenuUIManager>());
            Assert.Equal(DBManager.GetFunds("credits").ToString(), game.Text("CreditText").text);
            Assert.Equal("Best: 4", game.Text("BestText").text);
        }
    }
}
