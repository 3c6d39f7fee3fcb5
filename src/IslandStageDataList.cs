using UnityEngine;
using System.Collections.Generic;

namespace cynotor
{
    [System.Serializable]
    public class IslandStageDataSet
    {
        public string StageName;//the name of the stage
        public IslandStageModeType Mode;//the game mode of the stage
        public IslandStageElementType Element;//the element of the stage
        public float TimeLimit;//the time limit(hurry-up) of the stage
        public List<PuzzleWaveData> WaveData = new List<PuzzleWaveData>();        //ステージ構成データ
    }

    /// <summary>
    /// Stage table asset; the index into IslandStageDataTable is the stage number used everywhere
    /// else.
    /// </summary>
    public class IslandStageDataList : ScriptableObject
    {
        [Header("ステージデータ")]
        public IslandStageDataSet[] IslandStageDataTable;

        /// <summary>
        /// To get the number of stages in the island
        /// </summary>
        /// <returns>the number of stages</returns>
        public int GetStageLength()
        {
            return IslandStageDataTable.Length;
        }

        /// <summary>
        /// To get specified numbered stage's data
        /// </summary>
        /// <param name="stage">the number of the stage</param>
        /// <returns>the data</returns>
        public IslandStageDataSet GetStageData(int stage)
        {
            // Out-of-range numbers give null, so callers that read fields straight away will
            // throw.
            if(stage < 0 || stage >= IslandStageDataTable.Length)
            {
                DebugLogManager.I.AddError("IslandStageDataList.cs GetStageData : Stage number range over!");
                return null;
            }
            return IslandStageDataTable[stage];
        }

        /// <summary>
        /// To count a specified element's stage number
        /// </summary>
        /// <param name="area">the element</param>
        /// <returns>the number of the element's stage</returns>
        public int GetAreaStageLength(IslandStageElementType area)
        {
            // Counts by element tag, so stages of one area need not be contiguous in the table.
            int count = 0;
            foreach(IslandStageDataSet stageData in IslandStageDataTable)
            {
                if(stageData.Element == area)
                {
                    count++;
                }
            }
            return count;
        }
    }

}
