namespace Core
{
    public class Tile
    {
        #region fields

        public Vector2 Location { get; set; }

        // The sides the tile is open on.
        public Direction Directions { get; set; }

        public TileFlag Flag { get; set; }

        public TileType Type { get; set; }

        #endregion fields
    }
}
