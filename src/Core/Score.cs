/*
 * Plain record of a level's score, used both for a single run and for the stored best.
 */
using System.Collections.Generic;

namespace Core
{
    public class Score
    {
        #region fields

        public int LevelId { get; set; }

        public int TotalScore { get; set; }

        public bool FoundChest { get; set; }

        public List<int> FoundCoinIds { get; set; }

        #endregion fields
    }
}
