/*
 * Fills a ranking table for the current endless mode, with a title sprite, name and score for each
 * rank, and lets horizontal flicks press the mode-switch buttons. InitializeValue reads rankingMax
 * entries from PlayerPrefs and writes them into mTitle, mName and mScore. Each of these three
 * arrays must therefore hold at least rankingMax elements.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace cynotor
{
    public class RankingSettings : MonoBehaviour
    {
        [Header("称号領域")]
        [SerializeField]
        Image[]         mTitle = null;
        [Header("名前領域")]
        [SerializeField]
        Text[]          mName  = null;
        [Header("スコア領域")]
        [SerializeField]
        Text[]          mScore = null;

        [Header("モード表示領域")]
        [SerializeField]
        Text            mModeDisplay = null;

        // 切り替えボタン
        [Header("モード変更ボタン")]
        [SerializeField]
        Button mLeftButton  = null;
        [SerializeField]
        Button mRightButton = null;

        RankTitleList mRankTitleList = null;

        /* モード変更時の変化文字列群 */
        [Header("モード名")]
        [SerializeField]
        string  mTimeattackModeName = "TimeAttack Mode";
        [SerializeField]
        string  mPuzzleModeName     = "Puzzle Mode";

        // Awake
        void Awake()
        {
            // The title list is loaded once, when the object first wakes.
            mRankTitleList = Resources.Load<RankTitleList>("cynotor/Script/RankTitleList");
        }

        // Update
        void Update ()
        {
            // A right flick presses the left button and a left flick presses the right one, each
            // only while that button is shown.
            if (InputManager.I.getFlick() == FlickStatus.right &&
                mLeftButton.gameObject.activeSelf)
            {
                mLeftButton.onClick.Invoke();
            }
            else if(InputManager.I.getFlick() == FlickStatus.left &&
                mRightButton.gameObject.activeSelf)
            {
                mRightButton.onClick.Invoke();
            }
        }

        // 初期化
        public void InitializeValue()
        {
            // ログ
            DebugLogManager.I.AddNotice("Ranking Initialized");

            // Time attack shows only the right button and puzzle mode shows only the left one; any
            // other mode logs an error and leaves the label and buttons unchanged.
            switch (GameManager.NowMode)
            {
                // タイムアタックモードならモード表示
                case GameManager.MODE.ENDLESS_TIMEATTACK:
                    mModeDisplay.text = mTimeattackModeName;
                    mLeftButton.gameObject.SetActive(false);
                    mRightButton.gameObject.SetActive(true);
                    break;
                // パズルモードならモード表示
                case GameManager.MODE.ENDLESS_PUZZLE:
                    mModeDisplay.text = mPuzzleModeName;
                    mLeftButton.gameObject.SetActive(true);
                    mRightButton.gameObject.SetActive(false);
                    break;
                default:
                    DebugLogManager.I.AddError("RankingSettings.cs InitializeValue : Undefined mode detected!");
                    break;
            }

            // 値を取得
            string header = IMonoSingleton<RankingManager>.instance.GetHeader();

            // ランキングで使う配列を用意
            int rankingMax = IMonoSingleton<RankingManager>.instance.RankingMax;
            List<string>    names      = new List<string>();
            List<int>       scores     = new List<int>();

            // 配列に値を詰める
            for (int i = 0; i < rankingMax; ++i)
            {
                // Each key joins the PrefKeys prefix, the header from RankingManager and the rank
                // index; a missing entry falls back to the default player name and a score of 0.
                names .Add(PlayerPrefs.GetString(PrefKeys.RankingName  + header + i,
                                                 IMonoSingleton<RankingManager>.instance.PlayerDefaultName));
                scores.Add(PlayerPrefs.GetInt   (PrefKeys.RankingScore + header + i, 0));
            }
            
            // たどって文字列を詰める
            for (int i = 0; i < rankingMax; ++i)
            {
                // The title shown for a rank is chosen by RankTitleList from that rank's score.
                RankTitleSet titleSet = mRankTitleList.GetRankTitle(scores[i]);
                
                // bounds times pixelsPerUnit gives the sprite's pixel size; for example, 2×1 units
                // at 100 pixels per unit gives 200×100.
                mTitle[i].sprite = titleSet.TitleSprite;
                // ポップアップのみ！Default描画用のオブジェクトは取ってきてはならない！
                mTitle[i].rectTransform.sizeDelta 
                = titleSet.TitleSprite.bounds.size * titleSet.TitleSprite.pixelsPerUnit;

                mName [i].text = names [i];
                mScore[i].text = scores[i].ToString();
            }
            
            // 値を開放する
            names     .Clear();
            scores    .Clear();
        }
    }
}
