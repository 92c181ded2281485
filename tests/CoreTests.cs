/*
 * Drives the Core game object from Game.GetInstance on the small two-level data above. The
 * constructor points it at a save file in a new temporary directory, records each changed tile and
 * collected treasure, and sets a speed of one tile a move. Each test loads level 1, starts a run,
 * draws a path with FlagNeighbour and steps the character with MoveToNextWaypoint. It then checks
 * flags, positions, scores and what a second Initialize reads back from the save. The assembly
 * attribute runs tests one at a time, and each test starts by calling Initialize again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules the game rests on, on a small level of the tests' own, top row first:
//   aS  3X  b   9     start open right and down; an obstacle; two tiles open down
//   6   3c  3   5F    a coin; a tile closed upward; the finish open left and up
public class CoreTests
{
    #region fields

    /// <summary>
    /// Two level blocks split by a blank line. Level 1 is the grid drawn above; level 2 is just a
    /// start open right (2) beside a finish open left (1).
    /// </summary>
    private const string Levels = "1\naS 3X b 9\n6 3c 3 5F\n\n2\n2S 1F\n";
    /// <summary>
    /// One upgrade: id 0, price 1, speed factor 0.5 for 2 moves; the one coin of level 1 pays
    /// exactly its price.
    /// </summary>
    private const string Upgrades = "0;Slow;1;0.5;2\n";

    /// <summary>
    /// A new temporary directory per test instance, so each test starts with no saved scores,
    /// unlocks or upgrades.
    /// </summary>
    private readonly string savePath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "settings.bin");
    private readonly Game game = Game.GetInstance();
    private readonly List<Tile> changed = new List<Tile>();
    private readonly List<TreasureType> treasures = new List<TreasureType>();

    #endregion fields

    #region methods

    public CoreTests()
    {
        this.game.Initialize(this.savePath, Levels, Upgrades);
        // Every tile the game reports as changed, in order; the first test compares their
        // locations.
        this.game.RegisterTileChangedCallback(this.changed.Add);
        this.game.RegisterCollectedTreasureCallback((location, type) => this.treasures.Add(type));
        // One tile a move, which DrawAndWalk's four moves rely on to end exactly on the finish.
        this.game.SetPlayerMovementSpeed(1);
    }

    // Draws the path from the start down and right to the finish, and walks it at one tile a move.
    private void DrawAndWalk()
    {
        foreach (var direction in new[] { Direction.DOWN, Direction.RIGHT, Direction.RIGHT, Direction.RIGHT })
        {
            this.game.FlagNeighbour(direction, TileFlag.CURRENT);
        }

        for (var i = 0; i < 4; i++)
        {
            this.game.MoveToNextWaypoint();
        }
    }

    /// <summary>
    /// A whole single-player run of level 1 that reaches the finish and takes the coin; later tests
    /// spend that coin or expect the result saved.
    /// </summary>
    private void Play()
    {
        this.game.LoadLevel(1);
        this.game.Start(GameMode.SINGLE);
        this.DrawAndWalk();
    }

    [Fact]
    public void WallsObstaclesAndFlagsStopThePathAndTheFinishEndsIt()
    {
        this.game.LoadLevel(1);
        this.game.Start(GameMode.SINGLE);
        // From the start (0,1), RIGHT hits the obstacle and is refused, and DOWN goes to (0,0). UP
        // back onto the drawn start is refused, two RIGHTs reach (2,0), and UP is refused by the
        // wall, since 3 has no UP bit.
        this.game.FlagNeighbour(Direction.RIGHT, TileFlag.CURRENT);
        this.game.FlagNeighbour(Direction.DOWN, TileFlag.CURRENT);
        this.game.FlagNeighbour(Direction.UP, TileFlag.CURRENT);
        this.game.FlagNeighbour(Direction.RIGHT, TileFlag.CURRENT);
        this.game.FlagNeighbour(Direction.RIGHT, TileFlag.CURRENT);
        this.game.FlagNeighbour(Direction.UP, TileFlag.CURRENT);
        Assert.False(this.game.Finished);

        // RIGHT reaches the finish (3,0) and ends the path, so the last UP changes no tile; the
        // start has turned MARKED while the path's head stays CURRENT.
        this.game.FlagNeighbour(Direction.RIGHT, TileFlag.CURRENT);
        this.game.FlagNeighbour(Direction.UP, TileFlag.CURRENT);
        Assert.True(this.game.Finished);
        Assert.Equal(TileFlag.OBSTACLE, this.game.GetTile(1, 1).Flag);
        Assert.Equal(TileFlag.MARKED, this.game.GetTile(0, 1).Flag);
        Assert.Equal(TileFlag.CURRENT, this.game.GetTile(3, 0).Flag);
        Assert.Equal(new[] { "(0, 1)", "(0, 0)", "(1, 0)", "(2, 0)", "(3, 0)" }, this.changed.Select(t => t.Location.ToString()));
    }

    [Fact]
    public void TheCharacterWaitsTakesATreasureOnceAndContinueLevelGoesOn()
    {
        // At half a tile a move, with no path drawn, the character waits on the start at Y 1; one
        // drawn tile then takes it to 0.5.
        this.game.SetPlayerMovementSpeed(0.5f);
        this.game.LoadLevel(1);
        this.game.Start(GameMode.DOUBLE);
        this.game.MoveToNextWaypoint();
        Assert.Equal(1, this.game.GetPlayerLocation().Y, 3);

        this.game.FlagNeighbour(Direction.DOWN, TileFlag.CURRENT);
        this.game.MoveToNextWaypoint();
        Assert.Equal(0.5, this.game.GetPlayerLocation().Y, 3);

        this.game.SetPlayerMovementSpeed(1);
        // The path is completed to the finish and walked at full speed; the finish stops the run
        // at 110 points and leaves the walked tiles MARKED.
        this.DrawAndWalk();
        Assert.False(this.game.Running);
        Assert.Equal(110, this.game.GetCurrentLevelScore());
        Assert.Equal(TileFlag.MARKED, this.game.GetTile(3, 0).Flag);

        // ContinueLevel clears the drawn flags and puts the character back on the start while
        // keeping the level's score.
        this.game.ContinueLevel();
        Assert.True(this.game.Running && !this.game.Finished);
        Assert.Equal(TileFlag.UNSET, this.game.GetTile(1, 0).Flag);
        Assert.Equal(1, this.game.GetPlayerLocation().Y, 3);

        // The second walk crosses the coin's tile again, yet the treasure callback fired only
        // once; the score grows by 100 to 210, the single stored total.
        this.DrawAndWalk();
        Assert.Equal(new[] { TreasureType.SMALL }, this.treasures);
        Assert.Equal(210, this.game.GetCurrentLevelScore());
        Assert.Equal(210, this.game.GetScores().Single().TotalScore);
    }

    [Fact]
    public void ScoresUnlocksAndUpgradesAreSavedAndReadBack()
    {
        // Before any play only level 1 is unlocked, and UnlockUpgrade(0) with no coins to pay
        // price 1 leaves no upgrade owned.
        Assert.Equal(new[] { true, false }, this.game.GetAllLevels().Select(l => l.Unlocked));
        this.game.UnlockUpgrade(0);
        Assert.Empty(this.game.GetUpgrades());

        this.Play();
        // The run earned one coin, which pays for upgrade 0. Initialize on the same path must then
        // read back the score, coin id 0, level 2's unlock and the upgrade, with no coins left.
        this.game.UnlockUpgrade(0);
        this.game.Initialize(this.savePath, Levels, Upgrades);

        var score = this.game.GetScores().Single();
        Assert.Equal(new[] { 1, 110, 0 }, new[] { score.LevelId, score.TotalScore, score.FoundCoinIds.Single() });
        Assert.Equal(new[] { true, true }, this.game.GetAllLevels().Select(l => l.Unlocked));
        Assert.Equal(0, this.game.GetUpgrades().Single().Id);
        Assert.Equal(0, this.game.GetCoins());
    }

    [Fact]
    public void TheSelectedUpgradeSlowsTheCharacterOnceARun()
    {
        // Trace at 0.2 tiles a move: after SelectUpgrade(1), activation leaves the first move at
        // full speed, 1 to 0.8. Upgrade 0 halves the next two moves, to 0.7 and 0.6. Renewing it
        // on the second activation would have slowed the third move to 0.5, but it takes the full
        // 0.2 and reaches 0.4.
        this.Play();
        this.game.UnlockUpgrade(0);
        this.game.SelectUpgrade(1);
        this.game.SetPlayerMovementSpeed(0.2f);
        this.game.LoadLevel(1);
        this.game.Start(GameMode.SINGLE);
        this.game.FlagNeighbour(Direction.DOWN, TileFlag.CURRENT);
        this.game.ActivateUpgrade();
        this.game.MoveToNextWaypoint();
        Assert.Equal(0.8, this.game.GetPlayerLocation().Y, 3);

        this.game.SelectUpgrade(0);
        this.game.ActivateUpgrade();
        this.game.MoveToNextWaypoint();
        this.game.ActivateUpgrade();
        this.game.MoveToNextWaypoint();
        Assert.Equal(0.6, this.game.GetPlayerLocation().Y, 3);

        this.game.MoveToNextWaypoint();
        Assert.Equal(0.4, this.game.GetPlayerLocation().Y, 3);
    }

    #endregion methods
}
