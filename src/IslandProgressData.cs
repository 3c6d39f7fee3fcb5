using UnityEngine;
using System.Collections.Generic;

namespace cynotor
{
    /// <summary>
    /// Holds island-mode progress in memory and mirrors every change to PlayerPrefs; Initialize
    /// must run before any other member, or the dictionary is empty and mStageData is null.
    /// </summary>
    public class IslandProgressData : ScriptableObject
    {
        //each bit works as the cleared flag of an area
        [System.NonSerialized]
        public int mAreaCleared;
        [System.NonSerialized]
        public bool   isAllCleared;

        //managing the progress of each 3 areas
        private int mAreaLength;
        [System.NonSerialized]
        public Dictionary<IslandStageElementType, int> mAreaProgress = new Dictionary<IslandStageElementType, int>();
        //依存
        private IslandStageDataList mStageData;

        /// <summary>
        /// initializing the total game progress from PlayerPrefs
        /// </summary>
        public void Initialize()
        {
            //データ取得調整
            if (mStageData == null)
            {
                mStageData = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");
            }

            //initializing the progress of each element's stage
            mAreaProgress.Clear();
            // Missing keys read as 0, so a fresh install starts every area at zero cleared stages;
            // Add would throw on a duplicate key, which is why Clear runs first.
            mAreaProgress.Add(IslandStageElementType.FLAME, PlayerPrefs.GetInt(PrefKeys.ProgressFlame, 0));
            mAreaProgress.Add(IslandStageElementType.WATER, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));
            mAreaProgress.Add(IslandStageElementType.LIGHT, PlayerPrefs.GetInt(PrefKeys.ProgressLight, 0));

            //initializing all cleared condition
            mAreaCleared = PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0);
            // Any stored value other than IntFalse counts as cleared.
            isAllCleared = (PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, PrefKeys.IntFalse) == PrefKeys.IntFalse) ? false : true;

            // Must match the number of area bits GetClearedArea scans and the count SetAllCleared
            // compares against.
            mAreaLength = 3;
        }

        /// <summary>
        /// Marking a stage cleared on saving data
        /// </summary>
        /// <param name="area"> The element which's cleared status have been changed in enum type</param>
        /// <returns></returns>
        public bool AddClearedStage(IslandStageElementType area)
        {
            string key;//the key to get or set value to PlayerPrefs
            // Progress never goes past the number of stages tagged with this element in the stage
            // table, so repeat clears at the cap are rejected.
            if (mAreaProgress[area] < mStageData.GetAreaStageLength(area))
            {
                // The memory value is raised before the key is chosen, so an unknown element
                // leaves it raised but unsaved.
                mAreaProgress[area]++;

                switch (area)
                {
                    case IslandStageElementType.FLAME:
                        key = PrefKeys.ProgressFlame;
                        break;
                    case IslandStageElementType.WATER: 
                        key = PrefKeys.ProgressWater;
                        break;
                    case IslandStageElementType.LIGHT:
                        key = PrefKeys.ProgressLight;
                        break;
                    default:
                        //error
                        DebugLogManager.I.AddError("IslandProgressData.cs AddClearedStage : Undefined element type detected!");
                        return false;
                }

                //apply change to PlayerPrefs
                PlayerPrefs.SetInt(key, mAreaProgress[area]);

                return true;
            }

            //error
            DebugLogManager.I.AddError("IslandProgressData.cs AddClearedStage : Area stage range over!");
            return false;
        }

        /// <summary>
        /// To check how many stage marked cleared currently in each area
        /// </summary>
        /// <param name="area">the element of the area</param>
        /// <returns></returns>
        public int GetClearedStage(IslandStageElementType area)
        {
            return mAreaProgress[area];
        }

        /// <summary>
        /// Check the generating condition for the result window
        /// </summary>
        /// <param name="area">the element of the area</param>
        /// <returns></returns>
        public bool SetAreaCleared(IslandStageElementType area)
        {
            // Only an exact match with the area's stage count sets the flag; an area with zero
            // stages counts as complete at progress 0.
            if (mAreaProgress[area] != mStageData.GetAreaStageLength(area))
            {
                DebugLogManager.I.AddWarning("IslandProgressData.cs SetAreaCleared : " + area + " area's progress is incomplete.");
                return false;
            }

            //write cleared flag
            mAreaCleared |= 0x1 << (int)area;

            PlayerPrefs.SetInt(PrefKeys.ProgressAreaClear, mAreaCleared);

            return true;
        }

        /// <summary>
        /// to check if an area cleared or not
        /// </summary>
        /// <param name="area">the element of the area</param>
        /// <returns></returns>
        public bool IsAreaCleared(IslandStageElementType area)
        {
            // Tests the same bit SetAreaCleared writes; the check is on nonzero, which also holds
            // for the sign bit.
            if ((mAreaCleared & (0x1 << (int)area)) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// returns the number of area cleared currently
        /// </summary>
        /// <returns></returns>
        public int GetClearedArea()
        {
            // Counts only the lowest mAreaLength bits, e.g. mAreaCleared 0b111 gives 3 and 0b1000
            // gives 0.
            int count = 0;
            int areaBit = mAreaCleared;
            //check every cleared areas
            for (int i = 0; i < mAreaLength; i++)
            {
                if ((areaBit & 0x01) > 0)
                {
                    count++;
                }
                areaBit >>= 1;
            }

            return count;
        }


        /// <summary>
        /// Check the generating condition for the final result window
        /// </summary>
        /// <returns></returns>
        public bool SetAllCleared()
        {
            // Needs every area flagged first; the flag is only ever set here, never cleared except
            // by deleting the save.
            if (GetClearedArea() < mAreaLength)
            {
                DebugLogManager.I.AddWarning("IslandProgressData.cs SetAllCleared : Game progress incomplete.");
                return false;
            }

            isAllCleared = true;

            PlayerPrefs.SetInt(PrefKeys.ProgressAllClear, PrefKeys.IntTrue);

            return true;
        }

        public bool IsAllCleared()
        {
            return isAllCleared;
        }



        /// <summary>
        /// Delete all cleared & progress data for island mode
        /// </summary>
        public void DeleteIslandSaveData()
        {
            PlayerPrefs.SetInt(PrefKeys.ProgressFlame, 0);
            PlayerPrefs.SetInt(PrefKeys.ProgressWater, 0);
            PlayerPrefs.SetInt(PrefKeys.ProgressLight, 0);
            PlayerPrefs.SetInt(PrefKeys.ProgressAreaClear, 0);
            PlayerPrefs.SetInt(PrefKeys.ProgressAllClear, PrefKeys.IntFalse);
            // Reloading from PlayerPrefs resets the memory copy to match the zeroed keys.
            Initialize();
        }

        /// <summary>
        /// Apply the values to the Dictionary & cleared flags from the separated save data
        /// </summary>
        public void ApplyIslandSaveData()
        {
            // Writes the current memory values out, then reloads them so memory and storage stay
            // in step.
            PlayerPrefs.SetInt(PrefKeys.ProgressFlame, mAreaProgress[IslandStageElementType.FLAME]);
            PlayerPrefs.SetInt(PrefKeys.ProgressWater, mAreaProgress[IslandStageElementType.WATER]);
            PlayerPrefs.SetInt(PrefKeys.ProgressLight, mAreaProgress[IslandStageElementType.LIGHT]);
            PlayerPrefs.SetInt(PrefKeys.ProgressAreaClear, mAreaCleared);
            PlayerPrefs.SetInt(PrefKeys.ProgressAllClear, isAllCleared ? PrefKeys.IntTrue : PrefKeys.IntFalse);
            Initialize();
        }
    }
}
