using System;
using System.Linq;

namespace Core
{
    // A level of the level overview: its id, then one line a row of tiles, top row first.
    public class Level
    {
        #region fields

        private readonly string[] rows;

        public int Id { get; private set; }

        public bool Unlocked { get; set; }

        #endregion fields

        #region methods

        public Level(string block)
        {
            var lines = block.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            this.Id = int.Parse(lines[0]);
            this.rows = lines.Skip(1).ToArray();
        }

        // A tile is a hex digit of its open sides (LEFT 1, RIGHT 2, UP 4, DOWN 8), then at most one letter:
        // S start, F finish, c coin, C chest, X obstacle.
        public Tile[,] CreateTiles()
        {
            var height = this.rows.Length;
            var cells = this.rows.Select(r => r.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            var tiles = new Tile[cells[0].Length, height];

            for (var row = 0; row < height; row++)
            {
                var y = height - 1 - row;

                for (var x = 0; x < cells[row].Length; x++)
                {
                    var cell = cells[row][x];
                    var letter = cell.Length > 1 ? cell[1] : ' ';

                    tiles[x, y] = new Tile
                    {
                        Location = new Vector2(x, y),
                        Directions = (Direction)Convert.ToInt32(cell.Substring(0, 1), 16),
                        Flag = letter == 'X' ? TileFlag.OBSTACLE : TileFlag.UNSET,
                        Type = (TileType)("SFcC".IndexOf(letter) + 1)
                    };
                }
            }

            return tiles;
        }

        #endregion methods
    }
}
