/*
 * Plays the game scene through Play, pressing keys for whole hops and checking the player's cell,
 * animator flags, score, rounds, falls, disk rides and HUD. The tests also check the spawn
 * circle's timing frame by frame and how often the easter egg shows across random seeds. top is
 * the player's start position, to which a fall, a disk ride or a new round must return it.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    static readonly Vector3 top = new(-.05f, 4.3f, 0);

    [Fact]
    public void EachKeyHopsOneCubeInItsDirection()
    {
        OpenGame();
        var animator = Player.GetComponent<Animator>();
        // 0.3 seconds into a d hop the down-jump flag and flipX must be set; the landing is
        // checked after the remaining 0.9 seconds.
        Press(keys.dKey, .3f);
        Assert.True(animator.GetBool("IsDownJump"));
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        Run(.9f);
        // The moves traced here are d or right to (+1, -1), a or left to (-1, +1), s or down to
        // (-1, -1), and w or up to (+1, +1).
        Assert.Equal(new Vector3Int(1, -1, 0), Cell);
        Press(keys.leftArrowKey);
        Assert.Equal(new Vector3Int(0, 0, 0), Cell);
        Press(keys.downArrowKey);
        Assert.Equal(new Vector3Int(-1, -1, 0), Cell);
        Press(keys.wKey, .3f);
        Assert.True(animator.GetBool("IsUpJump"));
        Run(.9f);
        Assert.Equal(new Vector3Int(0, 0, 0), Cell);
        Assert.Equal(4, sounds.Count(s => s == "jump"));
    }

    [Fact]
    public void KeysDuringAHopAndOtherKeysDoNothing()
    {
        OpenGame();
        Press(keys.dKey, .3f);
        // The s press comes mid-hop and the anyKey press maps to no hop, so only the first jump
        // counts.
        Press(keys.sKey);
        Assert.Equal(new Vector3Int(1, -1, 0), Cell);
        Press(keys.anyKey);
        Assert.Equal(new Vector3Int(1, -1, 0), Cell);
        Assert.Single(sounds, "jump");
    }

    [Fact]
    public void LandingColoursAnUncolouredCubeFor25PointsAndAColouredOneScoresNothing()
    {
        OpenGame();
        var placer = Map.GetComponent<TilePlacer>();
        Hop("d");
        Assert.Equal(25, PlayerStatus.points);
        Assert.Contains(Map.GetTile(new Vector3Int(1, -1, 0)), placer.newTile);
        // a lands back on the top cube, scoring 25 for 50 in all; d lands again on the coloured
        // (1, -1) and adds nothing.
        Hop("ad");
        Assert.Equal(50, PlayerStatus.points);
    }

    [Fact]
    public void Colouring28CubesFinishesTheRoundWhenTheWinSoundHasEnded()
    {
        OpenGame();
        // ssss reaches the bottom-left corner and a rides the left disk; after 3 seconds the disk
        // must be gone.
        Hop("ssssa");
        Run(3);
        Assert.False(GameObject.Find("LeftDisk"));
        Hop("swdddasasassswdwdwdwdwddasasasasasas");
        Assert.Equal(1700, PlayerStatus.points);
        Assert.Contains("win", sounds);
        // The round must not advance 0.5 seconds after the win sound, and must by 2.5 seconds.
        Run(.5f);
        Assert.Equal(1, PlayerStatus.roundNum);
        Run(2);
        Assert.Equal(2, PlayerStatus.roundNum);
        Assert.Equal(top, Player.transform.position);
        Assert.Equal(27, Cubes.Count(c => Map.GetTile(c).name == "uncoloured"));
        Assert.Equal(new Vector3(-3.9f, -1, 1), GameObject.Find("LeftDisk").transform.position);
    }

    [Fact]
    public void HoppingOffThePyramidFallsAndCostsALife()
    {
        OpenGame();
        // An a hop from the top leaves the pyramid: gravity must be on 0.6 seconds later, and
        // after the fall the player must be back at top with one life fewer and gravity off.
        Press(keys.aKey, .6f);
        Assert.Equal(1, Player.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Contains("fall", sounds);
        Run(3);
        Assert.Equal(2, PlayerStatus.health);
        Assert.Equal(top, Player.transform.position);
        Assert.Equal(0, Player.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void HoppingOntoADiskRidesItBackToTheTop()
    {
        OpenGame();
        Hop("ssss");
        Press(keys.aKey, 1);
        Assert.False(Player.GetComponent<SpriteRenderer>().enabled);
        Assert.True(GameObject.Find("LeftDisk").GetComponent<Animator>().GetBool("IsFly"));
        Run(2);
        Assert.Equal(top, Player.transform.position);
        Assert.True(Player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(GameObject.Find("LeftDisk"));
        Assert.True(Player.GetComponent<PlayerStatus>().leftUsed);
        Assert.Equal(3, PlayerStatus.health);
        Assert.Contains("disk", sounds);
    }

    [Fact]
    public void HudShowsOneHeartPerLifeThePointsAndTheRound()
    {
        OpenGame();
        (PlayerStatus.health, PlayerStatus.points, PlayerStatus.roundNum) = (1, 300, 2);
        Run(.1f);
        Assert.Single(Tagged("HealthUI"));
        Assert.Equal(("300", "Round:2"), (Get<TextMeshProUGUI>("Points").text, Get<TextMeshProUGUI>("Round").text));
    }

    [Fact]
    public void GameBackdropScrollsLeftAndIsRenewedAt30() => MenuTests.BackdropRenews("SampleScene", 30, 0);

    [Fact]
    public void SpawnerFlashesItsCircleBeforeTheEnemyAppears()
    {
        OpenGame();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpawnCircleBehavior>());
        Unleash<FrogSpawner>();
        // A Step runs on each of 48 frames and the circles are counted: 15 frames shown, 9 hidden,
        // 21 shown, 3 hidden. The digit appended at the end is the frog count minus one, so 0
        // means exactly one frog.
        var shown = Enumerable.Range(0, 48).Select(_ =>
        {
            Engine.Step();
            return UnityEngine.Object.FindObjectsOfType<SpawnCircleBehavior>().Length;
        }).ToArray();
        Assert.Equal("1111111111111110000000001111111111111111111110000", string.Concat(shown) + (Tagged("Frog").Length - 1));
    }

    [Fact]
    public void EasterEggShowsInAboutThreeOfTenGamesAndPrintsItsNumber()
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        // For seeds 1 to 20, the last printed line is the drawn number; the egg must show exactly
        // when it is below 0.3, and between 2 and 10 of the 20 games.
        var shown = Enumerable.Range(1, 20).Count(seed =>
        {
            Open("SampleScene", seed);
            Engine.Step();
            var number = float.Parse(printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)[^1]);
            var egg = Get<SpriteRenderer>("EasterEgg");
            Assert.Equal(number < .3f, egg.enabled);
            return egg.enabled;
        });
        Console.SetOut(console);
        Assert.InRange(shown, 2, 10);
    }
}
