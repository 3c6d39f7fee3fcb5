/*
 * Holds the shared key strings, each prefixed with TeamName, and the int pair used to store on/off
 * flags as numbers.
 */
namespace cynotor
{
    public class PrefKeys
    {
        /// <summary>
        /// Static initializers run in textual order, so this must stay above the keys that are
        /// built from it.
        /// </summary>
        public static string TeamName = "cynotor_";

        public static int IntFalse = 0;
        public static int IntTrue = 1;

        public static string PlayerName = TeamName + "PlayerName";

        public static string BGMSwitch = TeamName + "BGM";     // bgm
        public static string SESwitch = TeamName + "SE";       // se

        public static string RankingName = TeamName + "RankingName";
        public static string RankingScore = TeamName + "RankingScore";
        public static string ProgressFlame = TeamName + "ProgressFlame";
        public static string ProgressWater = TeamName + "ProgressWater";
        public static string ProgressLight = TeamName + "ProgressLight";
        public static string ProgressAreaClear = TeamName + "ProgressAreaClear";
        public static string ProgressAllClear = TeamName + "ProgressAllClear";
    }
}
