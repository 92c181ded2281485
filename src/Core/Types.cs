/*
 * Value types of the game grid: integer tile positions, real-valued character positions, a tile's
 * open sides with two helpers, and enums for tile flags, tile types, treasures and modes.
 */
using System;
using System.Linq;

namespace Core
{
    // A tile's place on the level's grid; y grows upward.
    public struct Vector2
    {
        #region fields

        public int X;
        public int Y;

        #endregion fields

        #region methods

        public Vector2(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", this.X, this.Y);
        }

        #endregion methods
    }

    public struct Vector2d
    {
        #region fields

        public double X;
        public double Y;

        #endregion fields

        #region methods

        public Vector2d(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        #endregion methods
    }

    /// <summary>
    /// The values are the bits of a tile's hex digit in Level, so 3 is LEFT and RIGHT, a straight
    /// horizontal piece.
    /// </summary>
    [Flags]
    public enum Direction
    {
        LEFT = 1,
        RIGHT = 2,
        UP = 4,
        DOWN = 8
    }

    public static class DirectionExtensions
    {
        #region methods

        // How many directions are set.
        public static int Count(this Direction directions)
        {
            // Example: LEFT and UP give 2, and no flags give 0.
            return Enum.GetValues(typeof(Direction)).Cast<Direction>().Count(d => directions.HasFlag(d));
        }

        // Whether the set is LEFT and RIGHT, or UP and DOWN.
        public static bool Opposites(this Direction directions)
        {
            return directions == (Direction.LEFT | Direction.RIGHT) || directions == (Direction.UP | Direction.DOWN);
        }

        #endregion methods
    }

    public enum TileFlag
    {
        UNSET,
        MARKED,
        CURRENT,
        OBSTACLE
    }

    public enum TileType
    {
        /// <summary>
        /// Level maps letters with "SFcC".IndexOf(letter) + 1, so these members must stay in this
        /// order: c gives 3, TREASURE_SMALL, and any other letter gives 0, NORMAL.
        /// </summary>
        NORMAL,
        START,
        FINISH,
        TREASURE_SMALL,
        TREASURE_BIG
    }

    public enum TreasureType
    {
        SMALL,
        BIG
    }

    public enum GameMode
    {
        SINGLE,
        DOUBLE
    }
}
