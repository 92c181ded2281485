/*
 * Keeps one shared game state: levels and upgrades parsed from text overviews, and scores and
 * bought upgrades read from and written to a binary save file. A run starts with LoadLevel, which
 * builds a fresh tile grid. Start then resets the run score and puts the character on the START
 * tile. FlagNeighbour grows the drawn path tile by tile, while repeated MoveToNextWaypoint calls
 * move the character along it and collect treasure; reaching FINISH merges the run into the stored
 * scores and saves them. Coins are the found coin ids over all scores less the prices of bought
 * upgrades, and a bought, selected upgrade can speed the character once a run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core
{
    // The game: levels, the path the player draws, the character that follows it, scores, coins and upgrades.
    public class Game
    {
        #region fields

        /// <summary>
        /// One Game for the whole process, so levels, scores and the current run outlast scene
        /// changes.
        /// </summary>
        private static Game instance;

        /// <summary>
        /// One callback each; registering again replaces the old one, and while one is null its
        /// calls are skipped.
        /// </summary>
        private Action<object> logger;
        private Action<Tile> tileChanged;
        private Action<Vector2, TreasureType> collectedTreasure;

        private string savePath;
        private List<Level> levels;
        private List<IUpgrade> upgrades;
        private List<Score> scores;
        /// <summary>
        /// Entries are the same objects as in upgrades, so Contains in UnlockUpgrade finds a repeat
        /// by reference.
        /// </summary>
        private List<IUpgrade> boughtUpgrades;
        private IUpgrade selectedUpgrade;

        private Level level;
        private Tile[,] tiles;
        /// <summary>
        /// Tiles in drawn order, with START first.
        /// </summary>
        private List<Tile> path;
        /// <summary>
        /// Kept across ContinueLevel, so a treasure taken before a restart does not score again in
        /// the same run.
        /// </summary>
        private HashSet<Tile> takenTreasures;
        private Score score;

        /// <summary>
        /// Index in path of the last tile the character reached; the next target is the one after
        /// it.
        /// </summary>
        private int playerIndex;
        private Vector2d playerLocation;
        private float playerMovementSpeed;
        /// <summary>
        /// Reset only by Start, not by ContinueLevel, so a restart within a run cannot use the
        /// upgrade again.
        /// </summary>
        private bool upgradeUsed;
        private int upgradeMovesLeft;

        public GameMode Mode { get; private set; }

        public bool Running { get; private set; }

        public bool Finished { get; private set; }

        #endregion fields

        #region methods

        public static Game GetInstance()
        {
            if (instance == null)
            {
                instance = new Game();
            }

            return instance;
        }

        public void Initialize(string savePath, string levelOverview, string upgradeOverview)
        {
            this.savePath = savePath;
            // Levels are separated by a blank line; stripping \r first lets files with CRLF line
            // ends split the same way.
            var blocks = levelOverview.Replace("\r", string.Empty).Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Sorting by id makes the unlock chain in GetAllLevels follow ids, not file order.
            this.levels = blocks.Select(b => new Level(b)).OrderBy(l => l.Id).ToList();
            var lines = upgradeOverview.Split('\n').Where(l => l.Trim().Length > 0);
            this.upgrades = lines.Select(l => (IUpgrade)new Upgrade(l)).ToList();
            // Reset before Load fills them, so calling Initialize again reloads the save instead
            // of adding to it.
            this.scores = new List<Score>();
            this.boughtUpgrades = new List<IUpgrade>();
            this.selectedUpgrade = null;
            this.Running = false;
            this.Load();
        }

        public void RegisterLogger(Action<object> logger)
        {
            this.logger = logger;
        }

        public void RegisterTileChangedCallback(Action<Tile> callback)
        {
            this.tileChanged = callback;
        }

        public void RegisterCollectedTreasureCallback(Action<Vector2, TreasureType> callback)
        {
            this.collectedTreasure = callback;
        }

        // The first level is unlocked, and each next one once the one before has a score.
        public IEnumerable<Level> GetAllLevels()
        {
            for (var i = 0; i < this.levels.Count; i++)
            {
                // Recomputed from the scores at each call. Example: ids 1, 2 and 3 with a stored
                // score only for 1 leave 1 and 2 unlocked and 3 locked.
                this.levels[i].Unlocked = i == 0 || this.scores.Any(s => s.LevelId == this.levels[i - 1].Id);
            }

            return this.levels;
        }

        public void LoadLevel(int id)
        {
            // First throws when no level has the id; the fresh tiles drop the flags of any former
            // run, and the character waits until Start.
            this.level = this.levels.First(l => l.Id == id);
            this.tiles = this.level.CreateTiles();
            this.Running = false;
            this.Log("Level " + id + " loaded");
        }

        public Vector2 GetSize()
        {
            // X is the width and Y the height, in tiles.
            return new Vector2(this.tiles.GetLength(0), this.tiles.GetLength(1));
        }

        public Tile GetTile(int x, int y)
        {
            return this.tiles[x, y];
        }

        public void Start(GameMode mode)
        {
            this.Mode = mode;
            // The run's own score, merged into the stored one only in FinishRun.
            this.score = new Score { LevelId = this.level.Id, FoundCoinIds = new List<int>() };
            this.takenTreasures = new HashSet<Tile>();
            this.upgradeUsed = false;
            this.upgradeMovesLeft = 0;
            this.PlaceOnStart();
        }

        // The path's tiles back to UNSET and the character back on START; the score goes on.
        public void ContinueLevel()
        {
            // Needs an earlier Start; the score, taken treasures and used upgrade carry over, and
            // START ends MARKED again through PlaceOnStart.
            foreach (var tile in this.path)
            {
                this.SetFlag(tile, TileFlag.UNSET);
            }

            this.PlaceOnStart();
        }

        private void PlaceOnStart()
        {
            // First throws when the grid has no START tile.
            var start = this.tiles.Cast<Tile>().First(t => t.Type == TileType.START);
            this.path = new List<Tile> { start };
            this.playerIndex = 0;
            this.playerLocation = new Vector2d(start.Location.X, start.Location.Y);
            this.Running = true;
            this.Finished = false;
            // Marking START keeps FlagNeighbour from adding it again, since it takes only UNSET
            // tiles.
            this.SetFlag(start, TileFlag.MARKED);
        }

        // Extends the path to the neighbour of its last tile when the two are open to each other and the neighbour is UNSET.
        public void FlagNeighbour(Direction direction, TileFlag flag)
        {
            var last = this.path[this.path.Count - 1];
            var x = last.Location.X + (direction == Direction.RIGHT ? 1 : direction == Direction.LEFT ? -1 : 0);
            // y grows upward, so UP adds one to y.
            var y = last.Location.Y + (direction == Direction.UP ? 1 : direction == Direction.DOWN ? -1 : 0);

            // Bounds are checked before the grid is indexed, and a finished path takes no more
            // tiles.
            if (this.Finished || !last.Directions.HasFlag(direction) || x < 0 || y < 0 || x >= this.tiles.GetLength(0) || y >= this.tiles.GetLength(1))
            {
                return;
            }

            var next = this.tiles[x, y];
            // The neighbour must be open on the side facing back. Example: going RIGHT from a tile
            // with digit 2 reaches a tile with digit 1 (LEFT), while a tile with digit 4 (UP only)
            // is refused.
            var opposite = direction == Direction.LEFT ? Direction.RIGHT : direction == Direction.RIGHT ? Direction.LEFT : direction == Direction.UP ? Direction.DOWN : Direction.UP;

            // Obstacles and tiles already on the path are not UNSET, so they stop the path and it
            // never crosses itself.
            if (!next.Directions.HasFlag(opposite) || next.Flag != TileFlag.UNSET)
            {
                return;
            }

            this.path.Add(next);
            this.SetFlag(next, flag);
            this.Finished = next.Type == TileType.FINISH;
        }

        // Tiles a move.
        public void SetPlayerMovementSpeed(float speed)
        {
            // Until this is called the speed is 0, and the character never leaves its tile.
            this.playerMovementSpeed = speed;
        }

        public void MoveToNextWaypoint()
        {
            if (!this.Running)
            {
                return;
            }

            var factor = 1.0;

            // An active upgrade spends a move on each call, even one where the character waits at
            // the path's end.
            if (this.upgradeMovesLeft > 0)
            {
                this.upgradeMovesLeft--;
                factor = this.selectedUpgrade.SpeedFactor;
            }

            // At the path's last tile the character waits until FlagNeighbour adds more.
            if (this.playerIndex + 1 >= this.path.Count)
            {
                return;
            }

            var target = this.path[this.playerIndex + 1];
            var dx = target.Location.X - this.playerLocation.X;
            var dy = target.Location.Y - this.playerLocation.Y;
            var distance = Math.Sqrt(dx * dx + dy * dy);
            var step = this.playerMovementSpeed * factor;

            // Example: at speed 0.25 from (0, 0) to (1, 0) the character goes to 0.25, 0.5 and
            // 0.75, and the fourth call, with 0.25 left and not more than the step, snaps onto the
            // tile; leftover step is not carried to the next tile.
            if (distance > step)
            {
                this.playerLocation = new Vector2d(this.playerLocation.X + dx / distance * step, this.playerLocation.Y + dy / distance * step);
                return;
            }

            this.playerIndex++;
            this.playerLocation = new Vector2d(target.Location.X, target.Location.Y);
            // Reaching a tile replaces whatever flag FlagNeighbour gave it with MARKED.
            this.SetFlag(target, TileFlag.MARKED);
            this.CollectTreasure(target);

            if (target.Type == TileType.FINISH)
            {
                this.FinishRun();
            }
        }

        public Vector2d GetPlayerLocation()
        {
            return this.playerLocation;
        }

        public int GetCurrentLevelScore()
        {
            return this.score.TotalScore;
        }

        private void CollectTreasure(Tile tile)
        {
            var big = tile.Type == TileType.TREASURE_BIG;

            // Only treasure tiles count, and Add fails for one already taken this run.
            if ((!big && tile.Type != TileType.TREASURE_SMALL) || !this.takenTreasures.Add(tile))
            {
                return;
            }

            this.score.TotalScore += big ? 50 : 10;

            if (big)
            {
                this.score.FoundChest = true;
            }
            else
            {
                // A coin's id is its index among the grid's TREASURE_SMALL tiles; the grid is
                // built the same way each time, so a coin keeps its id across runs and the merge
                // in FinishRun matches it.
                this.score.FoundCoinIds.Add(this.tiles.Cast<Tile>().Where(t => t.Type == TileType.TREASURE_SMALL).ToList().IndexOf(tile));
            }

            this.Log((big ? "Chest" : "Coin") + " taken at " + tile.Location);

            if (this.collectedTreasure != null)
            {
                this.collectedTreasure(tile.Location, big ? TreasureType.BIG : TreasureType.SMALL);
            }
        }

        // Stores the run as the level's score: the best total kept, the chest and the coins joined.
        private void FinishRun()
        {
            // Example: two coins and the chest give 10 + 10 + 50 + 100 = 170.
            this.score.TotalScore += 100;
            this.Running = false;

            var stored = this.scores.FirstOrDefault(s => s.LevelId == this.level.Id);

            if (stored == null)
            {
                stored = new Score { LevelId = this.level.Id, FoundCoinIds = new List<int>() };
                this.scores.Add(stored);
            }

            // Example: stored total 120 against a run of 170 keeps 170; stored coin ids {0, 2} and
            // run ids {2, 3} become {0, 2, 3}.
            stored.TotalScore = Math.Max(stored.TotalScore, this.score.TotalScore);
            stored.FoundChest |= this.score.FoundChest;
            stored.FoundCoinIds = stored.FoundCoinIds.Union(this.score.FoundCoinIds).ToList();

            this.Log("Level " + this.level.Id + " finished with " + this.score.TotalScore + " points");
            this.Save();
        }

        public IEnumerable<Score> GetScores()
        {
            return this.scores;
        }

        // The coins found in all scores, less the prices of the bought upgrades.
        public int GetCoins()
        {
            // Coins are joined by id, so finding the same coin again adds nothing. Example: scores
            // with 3 and 2 coin ids and one bought upgrade of price 4 give 1.
            return this.scores.Sum(s => s.FoundCoinIds.Count) - this.boughtUpgrades.Sum(u => u.Price);
        }

        public IEnumerable<IUpgrade> GetUpgrades()
        {
            // Only the bought upgrades, not the whole overview.
            return this.boughtUpgrades;
        }

        public void UnlockUpgrade(int id)
        {
            var upgrade = this.upgrades.FirstOrDefault(u => u.Id == id);

            // An unknown or already bought id is ignored without a log line.
            if (upgrade == null || this.boughtUpgrades.Contains(upgrade))
            {
                return;
            }

            if (this.GetCoins() < upgrade.Price)
            {
                this.Log("Not enough coins for " + upgrade.Name);
                return;
            }

            this.boughtUpgrades.Add(upgrade);
            this.Log(upgrade.Name + " bought");
            // The purchase is saved at once.
            this.Save();
        }

        public void SelectUpgrade(int id)
        {
            var upgrade = this.boughtUpgrades.FirstOrDefault(u => u.Id == id);

            if (upgrade == null)
            {
                this.Log("Upgrade " + id + " is not bought");
                return;
            }

            // The selection is not saved; Initialize clears it.
            this.selectedUpgrade = upgrade;
            this.Log(upgrade.Name + " selected");
        }

        // Starts the selected upgrade, once a run.
        public void ActivateUpgrade()
        {
            // Needs a running run, a selected upgrade and no earlier use since Start.
            if (!this.Running || this.selectedUpgrade == null || this.upgradeUsed)
            {
                return;
            }

            this.upgradeUsed = true;
            // Moves counts MoveToNextWaypoint calls, each of which applies the upgrade's speed
            // factor.
            this.upgradeMovesLeft = this.selectedUpgrade.Moves;
            this.Log(this.selectedUpgrade.Name + " activated");
        }

        private void SetFlag(Tile tile, TileFlag flag)
        {
            // Every flag change passes here, so the tile callback sees each one.
            tile.Flag = flag;

            if (this.tileChanged != null)
            {
                this.tileChanged(tile);
            }
        }

        private void Log(object message)
        {
            if (this.logger != null)
            {
                this.logger(message);
            }
        }

        private void Save()
        {
            // File.Create overwrites the old file. Layout: the score count, then for each score
            // LevelId, TotalScore, FoundChest, the coin count and the coin ids, then the bought
            // count and their ids; ints take four bytes and the bool one, and Load reads them in
            // this same order.
            using (var writer = new BinaryWriter(File.Create(this.savePath)))
            {
                writer.Write(this.scores.Count);

                foreach (var score in this.scores)
                {
                    writer.Write(score.LevelId);
                    writer.Write(score.TotalScore);
                    writer.Write(score.FoundChest);
                    writer.Write(score.FoundCoinIds.Count);
                    score.FoundCoinIds.ForEach(writer.Write);
                }

                writer.Write(this.boughtUpgrades.Count);
                this.boughtUpgrades.ForEach(u => writer.Write(u.Id));
            }
        }

        private void Load()
        {
            // Without a save file, scores and bought upgrades stay empty.
            if (!File.Exists(this.savePath))
            {
                return;
            }

            using (var reader = new BinaryReader(File.OpenRead(this.savePath)))
            {
                for (var i = reader.ReadInt32(); i > 0; i--)
                {
                    var score = new Score { LevelId = reader.ReadInt32(), TotalScore = reader.ReadInt32(), FoundChest = reader.ReadBoolean(), FoundCoinIds = new List<int>() };

                    for (var j = reader.ReadInt32(); j > 0; j--)
                    {
                        score.FoundCoinIds.Add(reader.ReadInt32());
                    }

                    this.scores.Add(score);
                }

                for (var i = reader.ReadInt32(); i > 0; i--)
                {
                    var id = reader.ReadInt32();
                    // First throws when a saved id is no longer in the upgrade overview.
                    this.boughtUpgrades.Add(this.upgrades.First(u => u.Id == id));
                }
            }
        }

        #endregion methods
    }
}
