using UnityEngine;

namespace cynotor
{
    [System.Serializable]
    public class RankTitleSet
    {
        public Sprite TitleSprite;//the sprite of a rank title
        public int RankPoint;//the score to calculate a rank
    }

    /// <summary>
    /// RankTitleData is scanned in order, so it must be sorted by RankPoint from highest to lowest.
    /// </summary>
    public class RankTitleList : ScriptableObject 
    {
        [Header("称号データ")]
        public RankTitleSet[] RankTitleData;

        /// <summary>
        /// To select rank title by score
        /// </summary>
        /// <param name="score"> the score to calculate a rank</param>
        /// <returns>a rank title</returns>
        public RankTitleSet GetRankTitle(int score)
        {
            foreach(RankTitleSet title in RankTitleData)
            {
                // First entry whose threshold the score reaches wins, e.g. thresholds 1000, 500, 0
                // and score 700 give the 500 title.
                if(score >= title.RankPoint)
                {
                    return title;
                }
            }

            // A score below every threshold falls back to the last entry; an empty table throws
            // here.
            return RankTitleData[RankTitleData.Length-1];
        }
    }
}
