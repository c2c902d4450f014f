/*
 * Plays the looper scene's run and checks the per-lap rules, jumping, the first-run tutorial,
 * death with the continue panel, pausing, and the floor light. Session.Lap places the runner just
 * before the gate, so each test can step the loop count without running the whole track. The time
 * scale doubles as the run speed, rising by 0.01 per lap and changed by the tutorial, death and
 * pause.
 */
using System.Linq;
using MeldeRio;
using SIS;
using UnityEngine;
using Xunit;

public class RunTests
{
    static GameManager Game => GameManager.Instance;

    [Fact]
    public void EachLapCountsAtTheGateEarnsACreditSpeedsUpAndDropsThatLapsBlock()
    {
        using (var game = new Session())
        {
            game.StartRun();
            // Blocks picks the set this run drops, and the lap numbered i + 1 drops block i.
            var blocks = game.Blocks();

            // First lap: count 1, the singular "Loop", one credit kept in the data JSON, the 1up
            // sound, and a time scale of 1.01.
            game.Lap();
            Assert.Equal("1", game.Text("LoopCount").text);
            Assert.Equal("Loop", game.Text("LoopText").text);
            Assert.Equal(1, DBManager.GetFunds("credits"));
            Assert.Contains("\"credits\":1", PlayerPrefs.GetString("data"));
            Assert.Contains("Sound: 1up", game.Log);
            Assert.Equal(1.01f, Time.timeScale, 3);
            game.Run(0.5f);
            // Half a second later the dropped block stands on y 0, so its centre sits at half its
            // height.
            Assert.Equal(blocks[0].transform.localScale.y / 2, blocks[0].transform.position.y, 2);
            Assert.Contains("Camera shake", game.Log);

            game.Lap();
            Assert.Equal("Loops", game.Text("LoopText").text);
            Assert.Equal(blocks[1].transform.localScale.y / 2, blocks[1].transform.position.y, 2);
            // The second lap drops the second block with its fifth child switched on and the
            // lightning sound, and speed reaches 1.02.
            Assert.True(blocks[1].transform.GetChild(4).gameObject.activeSelf);
            Assert.Contains("Sound: lightning", game.Log);
            Assert.Equal(1.02f, Time.timeScale, 3);
        }
    }

    [Fact]
    public void LapRules_TheBestInTheLapText_TheColourEveryFifthLapWrapping_AndTheParticlesAtFifty()
    {
        // With a best of 3, the third lap reaches it, so the text adds "Your Best". The highscore
        // sound waits for the fourth lap, which beats it.
        using (var game = new Session(_ => PlayerPrefs.SetInt("Highscore", 3)))
        {
            game.StartRun();
            for (int i = 0; i < 3; i++) game.Lap();
            Assert.Equal("Loops - Your Best", game.Text("LoopText").text);
            Assert.DoesNotContain("Sound: highscore", game.Log);
            game.Lap();
            Assert.Contains("Sound: highscore", game.Log);
            game.Lap();
            // The glow colour steps every fifth lap: lap 5 shows GlowColors[1], and by lap 25 it
            // has wrapped round to GlowColors[0].
            var glow = Game.Glow.GetComponent<Renderer>().sharedMaterial;
            Assert.Equal(Game.GlowColors[1], glow.GetColor("_color"));
            Assert.True(ScoreManager.Instance.GetAchievement("loop5").IsComplete());
            Assert.True(ScoreManager.Instance.GetAchievement("loop5clean").IsComplete());
            for (int i = 5; i < 25; i++) game.Lap();
            Assert.Equal(Game.GlowColors[0], glow.GetColor("_color"));
            // At fifty laps the normal particles give way to the fifty set, and the arm takes the
            // gloves50 material.
            for (int i = 25; i < 50; i++) game.Lap();
            Assert.False(Game.particles.activeSelf);
            Assert.True(Game.particles50.activeSelf);
            Assert.Equal(Game.player.gloves50, Game.player.Arm1.material);
        }
    }

    [Fact]
    public void ATapOnTheGroundJumpsAndATapInTheAirDoesNot()
    {
        using (var game = new Session())
        {
            game.StartRun();
            // 0.3 seconds lets the runner land after the start, so the tap is made on the ground.
            game.Run(0.3f);
            game.Move("tap");
            Assert.Contains("Sound: Jump", game.Log);
            Assert.Equal(1, Game.jumps);
            Assert.True(ScoreManager.Instance.GetAchievement("firstjump").IsComplete());
            game.Run(0.2f);
            Assert.True(Game.player.transform.position.y > 1f);
            // A second tap while airborne doesn't raise the jump count.
            game.Move("tap");
            Assert.Equal(1, Game.jumps);
        }
    }

    [Fact]
    public void TheFirstRunTeachesTheJumpThenTheElectrifiedBlocks_ADeathClearsThePromptUnsaved()
    {
        // With no Tutorial pref saved, 1.2 seconds after the first lap the jump prompt shows and
        // time slows to 0.6.
        using (var game = new Session())
        {
            game.StartRun();
            var blocks = game.Blocks();
            game.Lap();
            game.Run(1.2f);
            Assert.Equal("Tap to jump", game.Text("Message").text);
            Assert.Equal(0.6f, Time.timeScale, 3);

            // Dismissing the prompt restores the lap's 1.01 speed and saves tutorial step 1.
            game.Move("click TutorialManager.tutGo");
            Assert.Null(game.Text("Message"));
            Assert.Equal(1.01f, Time.timeScale, 3);
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));

            game.Lap();
            // After the second lap, placing the runner 1.5 past the first block brings up the
            // electrified-block prompt within a second.
            game.PlaceAt(blocks[0].transform.position.z + 1.5f);
            game.RunUntil(() => game.Text("Message") != null, 1f);
            Assert.Equal("Don't touch the electrified blocks!", game.Text("Message").text);
            // The crash then clears that prompt without saving a further step, so Tutorial stays
            // at 1.
            game.Run(1f);
            Assert.Contains("Sound: crash", game.Log);
            Assert.Null(game.Text("Message"));
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        }
    }

    [Fact]
    public void TouchingAnElectrifiedBlockKills_TheContinuePanelCountsDownToTheGameOver()
    {
        // Tutorial 2 skips both prompts, so Die runs straight into the block.
        using (var game = new Session(_ => PlayerPrefs.SetInt("Tutorial", 2)))
        {
            game.StartRun();
            game.Die();
            Assert.Contains("Sound: crash", game.Log);
            Assert.True(Game.player.IsDead);
            // Death resets time to 1 and offers a continue for 5 credits with a countdown from 3.
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("5 Credits", game.Text("Cost").text);
            Assert.Equal("3", game.Text("Countdown").text);
            game.Run(1f);
            // Within the first second the camera pulls back to a local z of about -5.43, and the
            // countdown reads 2.
            Assert.Equal(-5.43f, Game.player.CameraObj.transform.localPosition.z, 2);
            Assert.Equal("2", game.Text("Countdown").text);
            // After 3.2 seconds in all, the countdown is over and the continue panel gives way to
            // the game-over screen.
            game.Run(2.2f);
            Assert.Null(Object.FindObjectOfType<ContinueUIManager>());
            Assert.NotNull(Object.FindObjectOfType<GameOverUIManager>());
        }
    }

    [Fact]
    public void PauseFreezesPlay_ResumeStopsTheRunnerAndCountsDownBeforePlayGoesOn()
    {
        using (var game = new Session())
        {
            game.StartRun();
            game.Lap();
            var player = Game.player.transform;
            // Pause sets the time scale to 0, so a second of frames leaves the runner's z
            // unchanged.
            game.Move("pause");
            Assert.Equal(0f, Time.timeScale);
            var z = player.position.z;
            game.Run(1f);
            Assert.Equal(z, player.position.z);

            // Resume keeps the runner still through a three-second count. After that, play goes on
            // at the lap's 1.01 speed.
            game.Move("resume");
            Assert.Equal("3", game.Text("Count").text);
            game.Run(2f);
            Assert.Equal(z, player.position.z, 3);
            game.Run(1.2f);
            Assert.Null(game.Text("Count"));
            Assert.Equal(1.01f, Time.timeScale, 3);
            Assert.True(player.position.z > z + 1f);
        }
    }

    [Fact]
    public void TheFloorLightLoopsWithItsBuzzOnceTheIntroIsOver()
    {
        using (var game = new Session())
        {
            // 5.5 seconds takes the scene past the intro, by which time the light's loop and its
            // buzz have started.
            game.Run(5.5f);
            Assert.Contains("Sound: buzz", game.Log);
            var light = Game.floorLight.transform;
            var heights = new float[9];
            for (int i = 0; i < heights.Length; i++)
            {
                heights[i] = light.localPosition.y;
                game.Run(0.25f);
            }
            // Nine samples a quarter-second apart: after the first, the light must dip below -0.4,
            // jump up by more than 0.3 between two samples, and stay within -0.6 to 0 throughout.
            Assert.Contains(heights.Skip(1), h => h < -0.4f);
            Assert.Contains(Enumerable.Range(1, 8), i => heights[i] > heights[i - 1] + 0.3f);
            Assert.All(heights, h => Assert.InRange(h, -0.6f, 0f));
        }
    }
}
