/*
 * A singleton that keeps a fixed-length high-score table per endless mode in PlayerPrefs.
 * AddRanking reads the current table under the key prefix from GetHeader. It inserts the new score
 * above the first lower entry, using the saved player name. It writes back only the first
 * mRankingMax entries, so the last one drops off. GetHeader picks the prefix from
 * GameManager.NowMode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cynotor {
    public class RankingManager : IMonoSingleton<RankingManager> {
        [Header("ランキング最大数")]
        [SerializeField]private int    mRankingMax = 3;    // ランキングの最大データ数

        [HideInInspector]public string RankingTimeattack = "TimeAttack";   //タイムアタック用ランキングのヘッダ
        [HideInInspector]public string RankingPuzzle     = "Puzzle";       //パズル用ランキングのヘッダ

        public string PlayerDefaultName = "Dratetia";             //プレイヤー名が無い場合の初期値

        public int RankingMax { get { return mRankingMax; } }

        void Awake()
        {
            if( this != instance ) // instance プロパティ経由でインスタンスにアクセスする。
            {  
                Debug.Log("RankingManager.cs Awake() : RankingManager is already instantiated.");
                Destroy(this.gameObject);
                return;
            }
            DontDestroyOnLoad(this.gameObject);
        }

        // ランキングの追加：返り値で１位かどうか取得
        public bool AddRanking( int score )
        {
            string header = GetHeader();//どのヘッダか取得

            List<string> names = new List<string>();
            List<int>    scores = new List<int>();

            //今のランキングを読み込む
            for (int i = 0; i < mRankingMax; i++)
            {
                // Missing slots read as the default name with score 0, so a fresh table accepts
                // any positive score.
                names.Add( PlayerPrefs.GetString(PrefKeys.RankingName  + header + i, PlayerDefaultName) );
                scores.Add(PlayerPrefs.GetInt(   PrefKeys.RankingScore + header + i, 0) );
            }

            int order = 0;
            for (order = 0; order < mRankingMax; order++)
            {//上から順に比べる
                // Strict comparison, so a tie stays below the existing entry: with scores 50, 30,
                // 10 and a new 30, insertion happens at 2, the saved table becomes 50, 30, 30, and
                // the result is false.
                if (scores[order] < score)
                {
                    names.Insert(order, PlayerPrefs.GetString(PrefKeys.PlayerName, PlayerDefaultName) );  //プレイヤー名挿入
                    scores.Insert(order, score);//スコア挿入
                    break;
                }
            }

            //保存
            for(int i = 0;i < mRankingMax;i++)
            {
                PlayerPrefs.SetString(PrefKeys.RankingName  + header + i,  names[i]);
                PlayerPrefs.SetInt(   PrefKeys.RankingScore + header + i, scores[i]);
            }

            //解放
            names.Clear();
            scores.Clear();

            // When no entry is lower, order ends at mRankingMax, the lists are unchanged and false
            // is returned.
            if (order == 0) { return true; }//挿入位置が0なら1位

            return false;
        }


        // ヘッダ取得
        public string GetHeader()
        {
            string header = string.Empty;

            // エンドレスモードの場合
            switch( GameManager.NowMode )
            {   
                case GameManager.MODE.ENDLESS_TIMEATTACK: header = RankingTimeattack;   break;
                case GameManager.MODE.ENDLESS_PUZZLE:     header = RankingPuzzle;       break;
                // Other modes log an error and return string.Empty, so their keys carry no mode
                // prefix.
                default: DebugLogManager.I.AddError("RankingManager.cs GetHeader : Undefined mode detected!"); return header;
            }
            return header;
        }
    }
}// namespace cynotor
