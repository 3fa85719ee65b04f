/*
 * Checks the menu scene and its buttons: starting a game, quitting, going back to the menu with
 * the high score kept, and the music intro handing over to the loop. Buttons are called directly
 * through ButtonBehavior, and frames are run until the scene load takes effect. BackdropRenews is
 * shared with GameTests, which passes the game scene's renewal x and height.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void StartButtonOpensAGameWithThreeLivesNoPointsRoundOne()
    {
        Open("MenuScene");
        (PlayerStatus.health, PlayerStatus.points, PlayerStatus.roundNum) = (0, 90, 4);
        Get<ButtonBehavior>("Start").startGame();
        Run(.1f);
        Assert.Equal("SampleScene", Scene);
        // The button sound must be the second-to-last sound heard.
        Assert.Equal("button", sounds[^2]);
        Assert.Equal((3, 0, 1), (PlayerStatus.health, PlayerStatus.points, PlayerStatus.roundNum));
        Assert.Equal(3, Tagged("HealthUI").Length);
        Assert.Equal(("0", "Round:1"), (Get<TextMeshProUGUI>("Points").text, Get<TextMeshProUGUI>("Round").text));
    }

    [Fact]
    public void QuitButtonResetsTheCountersAndQuits()
    {
        Open("MenuScene");
        var quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        (PlayerStatus.health, PlayerStatus.points) = (1, 90);
        Get<ButtonBehavior>("Quit").endGame();
        Application.quitting -= quitting;
        Assert.True(quit);
        Assert.Equal((3, 0, 1), (PlayerStatus.health, PlayerStatus.points, PlayerStatus.roundNum));
    }

    [Fact]
    public void MenuButtonKeepsTheHigherScoreAndTheMenuShowsIt()
    {
        // high_score is static and outlives scenes, so it is zeroed before the first game.
        PlayerStatus.high_score = 0;
        OpenGame();
        Hop("d");
        Get<ButtonBehavior>("Menu").goMenu();
        Run(.1f);
        Assert.Equal("MenuScene", Scene);
        Assert.Equal("High Score: 25", Get<TextMeshProUGUI>("HighScore").text);
        // A second game ending with 0 points must leave the high score at 25 rather than lowering
        // it.
        OpenGame();
        Get<ButtonBehavior>("Menu").goMenu();
        Run(.1f);
        Assert.Equal("High Score: 25", Get<TextMeshProUGUI>("HighScore").text);
        Assert.Equal(0, PlayerStatus.points);
    }

    [Fact]
    public void MenuBackdropScrollsLeftAndIsRenewedAt41() => BackdropRenews("MenuScene", 41, -.4f);

    // Shared with the game's backdrop: the first one moves left and, one width on, is replaced by a new one at x.
    internal static void BackdropRenews(string scene, float x, float y)
    {
        Open(scene);
        // The backdrop with the smallest x is followed until it is destroyed; for x = 41 that
        // takes Run(85), which is 2550 frames.
        var first = Tagged("Background").OrderBy(b => b.transform.position.x).First();
        Run(1);
        Assert.InRange(first.transform.position.x, -1, -.1f);
        Run(2 * x + 3);
        Assert.False(first);
        var renewed = Tagged("Background").OrderBy(b => b.transform.position.x).Last().transform.position;
        // The rightmost backdrop must lie within 3 units left of x, at height y and depth 5.
        Assert.InRange(renewed.x, x - 3, x);
        Assert.Equal((y, 5f), (renewed.y, renewed.z));
    }

    [Fact]
    public void MusicLoopStartsWhenTheIntroHasEnded()
    {
        Open("MenuScene");
        // The music must be silent at 2.5 seconds, playing by 3.5 and still at 63.5; only intro
        // and music loop may be heard, so the loop must keep playing and never be restarted.
        Run(2.5f);
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Run(1);
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Run(60);
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.Equal(new[] { "intro", "music loop" }, sounds);
    }
}
