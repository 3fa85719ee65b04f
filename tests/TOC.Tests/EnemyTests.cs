/*
 * Checks the enemies of the game scene by opening it through Play with every spawner held back,
 * then either releasing one spawner with Unleash or cloning its enemy prefab with Spawn. Each test
 * runs whole frames and asserts cells, positions, sprite names, the sounds heard and the static
 * PlayerStatus counters. Private members such as getMin are reached by reflection. The last two
 * tests follow a lost game into the game-over scene and back to the menu.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class EnemyTests : Play
{
    /// <summary>
    /// A released enemy is expected on one of these points: tests slice the first two for a
    /// Cavebert and the last two for a Dodo or a Frog.
    /// </summary>
    static readonly Vector3[] spawnPoints = { new(-.8f, 2.9f, -3), new(.7f, 2.9f, -3), new(-.8f, 2.7f, -3), new(.7f, 2.7f, -3) };

    [Fact]
    public void CavebertRollsFiveHopsAsABoulderChasesThePlayerAndFallsOffThePyramid()
    {
        OpenGame();
        Unleash<CaveBertSpawner>();
        // Run(1.6f) is 48 frames; with time set to -100 by Unleash, a single Cavebert must have
        // appeared by then.
        Run(1.6f);
        var bert = Tagged("CaveBert").Single();
        Assert.Contains(bert.transform.position, spawnPoints[..2]);
        Run(7);
        // After 210 more frames the boulder phase must end at cell row -6 with the down-left
        // sprite.
        Assert.Equal(-6, bert.GetComponent<CavebertBehavior>().bertCellPos.y);
        Assert.Equal("cavebert down-left", bert.GetComponent<SpriteRenderer>().sprite.name);
        var boulderEnd = bert.transform.position;
        Run(2.4f);
        Assert.Equal(-5, bert.GetComponent<CavebertBehavior>().bertCellPos.y);
        // One chase hop up the pyramid must raise the row by one, from -6 to -5, and the height by
        // 1.3 units.
        Assert.Equal(boulderEnd.y + 1.3f, bert.transform.position.y, .001f);
        // Six hop sounds are expected: the five boulder hops plus the one chase hop.
        Assert.Equal(6, sounds.Count(s => s == "cavebert hop"));
        // Shifting the Cavebert 6 units left puts it off the pyramid, so the fall sound is
        // expected within 3 frames.
        bert.transform.position += Vector3.left * 6;
        Run(.1f);
        Assert.Contains("cavebert fall", sounds);
        Run(3);
        // Assert.False relies on the stub's bool conversion, under which a destroyed object tests
        // false.
        Assert.False(bert);
    }

    [Fact]
    public void CavebertHopsToTheCubeNearestThePlayerOrAnyOfTheNearestOnATie()
    {
        OpenGame();
        var bert = Spawn<CaveBertSpawner>(0, 2).GetComponent<CavebertBehavior>();
        Engine.Step();
        // getMin is private and returns an ArrayList of hop indices; each case places the player
        // and compares that list in order, so the tie at (0, 4) must give 0 then 1.
        var getMin = typeof(CavebertBehavior).GetMethod("getMin", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (var (x, y, hops) in new[] { (-1f, 4f, new[] { 0 }), (1f, 0f, new[] { 3 }), (0f, 4f, new[] { 0, 1 }) })
        {
            Player.transform.position = new Vector3(x, y, 0);
            Assert.Equal(hops, ((ArrayList)getMin.Invoke(bert, null)).Cast<int>());
        }
    }

    [Fact]
    public void DodoUncoloursTheCubesItLandsOnThenFallsOffAndIsRemoved()
    {
        OpenGame();
        // Every cube except the first is coloured, so each Dodo landing can uncolour one.
        foreach (var cube in Cubes.Skip(1)) Map.SetTile(cube, Map.GetComponent<TilePlacer>().newTile[0]);
        PlayerStatus.points = 675;
        Unleash<DodoSpawner>();
        Run(1.6f);
        var dodo = Tagged("Dodo").Single();
        Assert.Contains(dodo.transform.position, spawnPoints[2..]);
        // A 25-point loss is expected by the time the Dodo is seen: 675 drops to 650.
        Assert.Equal(650, PlayerStatus.points);
        Run(7.5f);
        // Five more landings follow: 650 - 5 × 25 = 525, which leaves seven uncoloured cubes
        // counting the first.
        Assert.Equal(525, PlayerStatus.points);
        Assert.Equal(7, Cubes.Count(c => Map.GetTile(c).name == "uncoloured"));
        Run(3);
        Assert.False(dodo);
    }

    [Fact]
    public void PlayerLandingOnADodoSquashesItWithoutLosingALife()
    {
        OpenGame();
        // The Dodo is cloned on the spawn point by the cube that a d hop reaches, cell (1, -1).
        var dodo = Spawn<DodoSpawner>(.7f, 2.7f);
        Press(keys.dKey, 1.5f);
        Assert.False(dodo);
        Assert.Single(sounds, "dodo death");
        Assert.Equal(3, PlayerStatus.health);
    }

    [Fact]
    public void FrogHopsDownFallsOffThePyramidAndIsRemoved()
    {
        OpenGame();
        Unleash<FrogSpawner>();
        Run(1.6f);
        var frog = Tagged("Frog").Single();
        Assert.Contains(frog.transform.position, spawnPoints[2..]);
        Run(7.6f);
        Assert.Equal(-6, frog.GetComponent<PurpleFrogBehavior>().frogCellPos.y);
        Run(3);
        Assert.False(frog);
        Assert.Equal(6, sounds.Count(s => s == "frog hop"));
    }

    /// <summary>
    /// A frog on the d hop's cube costs one life and both enemies must be gone. The a press that
    /// comes during the hold must be ignored, leaving the cell at (1, -1) and a single jump sound.
    /// About 0.6 seconds later the bubble must be hidden and the player back on the map.
    /// </summary>
    [Fact]
    public void FrogOnThePlayersCubeCostsALifeRemovesTheEnemiesAndHoldsThePlayer()
    {
        OpenGame();
        var (frog, dodo) = (Spawn<FrogSpawner>(.7f, 2.7f), Spawn<DodoSpawner>(-.8f, 2.7f));
        Press(keys.dKey, 1);
        Assert.Equal(2, PlayerStatus.health);
        Assert.False(frog || dodo);
        Assert.True(Get<SpriteRenderer>("Bubble").enabled);
        Assert.Contains("swear", sounds);
        Press(keys.aKey);
        Assert.Equal(new Vector3Int(1, -1, 0), Cell);
        Assert.Single(sounds, "jump");
        Run(.6f);
        Assert.False(Get<SpriteRenderer>("Bubble").enabled);
        Assert.True(Player.GetComponent<PlayerBehavior>().onMap);
    }

    [Fact]
    public void SpawnerWaitsItsDelayKeepsUnderItsLimitAndNeedsThePlayerOnThePyramid()
    {
        OpenGame();
        // The spawn delay is left alone: no Dodo appears within 1170 frames, and one has appeared
        // by 41.5 seconds.
        var spawner = Spawner<DodoSpawner>(("limit", 1), ("prob", 1f));
        Run(39);
        Assert.Empty(Tagged("Dodo"));
        Run(2.5f);
        Assert.Single(Tagged("Dodo"));
        // Even with the timer pushed back, the limit of 1 must hold the count at one.
        Scenes.Set(spawner, ("time", -100f));
        Run(3);
        Assert.Single(Tagged("Dodo"));
        // With the player marked off the map, the Dodo must be gone after 12 seconds and no new
        // one may appear.
        Player.GetComponent<PlayerBehavior>().onMap = false;
        Run(12);
        Assert.Empty(Tagged("Dodo"));
    }

    [Fact]
    public void LosingTheLastLifeLoadsGameOverTwoSecondsLater()
    {
        OpenGame();
        PlayerStatus.health = 1;
        keys.aKey.Press();
        // The a hop from the top goes off the pyramid; at most 300 frames are stepped while
        // waiting for health to reach 0.
        for (var frame = 0; frame < 300 && PlayerStatus.health > 0; frame++) Engine.Step();
        Assert.True(Get<SpriteRenderer>("Bubble").enabled);
        Assert.False(Player.GetComponent<PlayerBehavior>().onMap);
        // The scene must still be SampleScene at 1.9 seconds and GameOverScene by 2.1 seconds.
        Run(1.9f);
        Assert.Equal("SampleScene", Scene);
        Run(.2f);
        Assert.Equal("GameOverScene", Scene);
    }

    [Fact]
    public void AnyKeyOrAClickOnGameOverGoesBackToTheMenuKeepingTheHighScore()
    {
        Open("GameOverScene");
        (PlayerStatus.points, PlayerStatus.high_score) = (500, 100);
        // Any key must load the menu, raise the high score from 100 to the 500 points, and reset
        // the points to 0.
        Press(keys.anyKey, .1f);
        Assert.Equal("MenuScene", Scene);
        Assert.Equal("High Score: 500", Get<TextMeshProUGUI>("HighScore").text);
        Assert.Equal(0, PlayerStatus.points);
        Open("GameOverScene");
        Press(Mouse.current.leftButton, .1f);
        Assert.Equal("MenuScene", Scene);
    }
}
