/*
 * Holds the game's single SoundController and names its sounds. SoundManager survives scene loads
 * and fetches the SoundController from its own GameObject in Awake; extra instances destroy
 * themselves. The static Sound class reaches that controller through SoundManager.instance, so it
 * works only after that Awake has run. BGMList and SEList are string tables of sound names grouped
 * by scene or use.
 */
using UnityEngine;

namespace cynotor {
    public class SoundManager : IMonoSingleton<SoundManager> {
        [HideInInspector]
        public SoundController sound;
        void Awake()
        {
            // The instance kept is the one the base instance property returns; any other copy
            // destroys its GameObject before reading the controller.
            if (this != instance)// instance プロパティ経由でインスタンスにアクセスする。
            {
                Debug.Log("SoundManager.cs Awake() : SoundManager is already instantiated.");
                Destroy(this.gameObject);
                return;
            }
            // Assigned only on the surviving instance; a missing SoundController leaves sound
            // null.
            sound = GetComponent<SoundController>();
            DontDestroyOnLoad(this.gameObject);
        }

    }
    public static class Sound
    {
        /// <summary>
        /// Resolved on each access, so it follows whatever SoundManager.instance currently returns.
        /// </summary>
        public static SoundController Controller
        {
            get
            {
                return SoundManager.instance.sound;
            }
        }

        /// <summary>
        /// 名前指定での再生
        /// </summary>
        public static void Play(string name)
        {
            // A name that is already playing is not restarted, so repeated calls during playback,
            // such as one per frame, do not start a second copy; otherwise PlayByOrder starts it.
            if (Controller.IsPlaying(name))
            {
                return;
            }
            Controller.PlayByOrder(name);
        }
    }
    /// <summary>
    /// Static string fields holding background-music names, grouped as the comments inside
    /// describe.
    /// </summary>
    public static class BGMList
    {
        //ゲーム内BGM
        public static string IslandInGameBGM = "m03_island_magic_intro_loop_sus";
        public static string InGameBGM = "m02_endless_magic_intro_loop_sus";
        public static string OpeningDemoBGM = "m01_prologue_magic";
        public static string StageSelectBeforeClearBGM = "m00_stageSelect-before_magic_intro_loop_sus";
        //Island各島クリア間隔
        public static string IslandFireIslandClearedBGM = "j_magicalFX_warter_magic";
        public static string IslandIceIslandClearedBGM = "j_magicalFX_fire_magic";
        public static string IslandTreeIslandClearedBGM = "j_allClear_magic";
    }
    /// <summary>
    /// Same form as BGMList, covering effects and ambience.
    /// </summary>
    public static class SEList
    {
        //ゲーム汎用
        public static string UITouch  = "ui_touch_enter_magic_w_a_01";
        public static string UICancel = "ui_touch_cancel_magic_w_a_01";

        //StageSelect
        public static string TitleBookAppear = "foley_prop_book_my_b_01";

        //InGame
        public static string InGameNodeSelect  = "ui_touch_select_magic_w_a_01";
        public static string InGameNodeOverlap = "ui_touch_bottun_magic_w_a_01";
        public static string InGameGameOver    = "ui_telop_gameover_my_g_01";
        public static string InGameClear       = "fx_good_clear_my_b_01";
        public static string InGameTurnThePage = "foley_prop_paper_my_b_01";
        public static string InGameCloseBook   = "foley_prop_book_close_my_b_01";
        public static string InGameStart       = "ui_telop_gamestart_my_h_01";
        public static string IslandZoom        = "whoosh_m_my_a_01";
        public static string InGameIslandLevelClear = "fx_other_reverse_cymbal_my_a_01";
        public static string InGameVertexAppear     = "fx_shining_short_my_a_01";
        public static string IslandLineExpand = "fx_other_magical_line_my_a_01";
        public static string IslandMagicWhiteOut = "fx_musical_windchime_my_a_01";

        //Ending
        public static string EndingZoomOut    = "whoosh_m_my_b_01";
        public static string EndingTitleFade  = "whoosh_m_my_c_01";

        //Environment
        public static string TitleEnv              = "env_breeze_w_a_01_lp";
        public static string IslandFireIslandBefore = "env_fire_before_w_a_01_lp";
        public static string IslandFireIslandAfter  = "env_fire_after_w_a_01_lp";
        public static string IslandIceIslandBefore = "env_falls_before_w_a_01_lp";
        public static string IslandIceIslandAfter  = "env_falls_after_w_a_01_lp";
        public static string IslandTreeIslandBefore = "env_tree_before_w_a_01_lp";
        public static string IslandTreeIslandAfter  = "env_tree_after_w_a_01_lp";

        //ヨグの復活 : 別枠で指定
        public static string IslandYggdrasilRebirth = "env_shining_tree_w_a_01";

        //環境音(追加)
        public static string TitleAdditiveEnv         = "env_birds_after_w_a_01_lp";
        public static string IslandBirdsTweetFar      = "foley_movement_birds_sing_off_w_a_01";
        public static string IslandBirdsTweetNear     = "foley_movement_birds_many_w_a_01";
        public static string IslandMagicLineExpand    = "fx_other_magical_line_my_b_01";
    }
}// namespace cynotor
