/*
 * Shows the final score once, marks a new record when RankingManager accepts the score, and asks
 * submit.PopupWindow to show its popup. Each frame the review filter follows whether that popup is
 * currently shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    public class ResultSettings : MonoBehaviour
    {
        // スコア表示場所
        [SerializeField]
        [Header("スコア表示領域")]
        Text mScoreArea = null;

        [Header("NewRecordのオブジェクト")]
        [SerializeField]
        GameObject mNewRecord   = null;

        public void Start()
        {
            // Found once at Start; when no such object exists, Update keeps the filter off.
            mReview = FindObjectOfType<submit.PopupWindow>();
        }


        // Update is called once per frame
        public void Update()
        {
            // ReviewPopupがアクティブの時はフィルターを起動する
            if (mReview != null && mReview.IsPopupWindow())
            {
                mReviewFilter.SetActive(true);
            }
            else
            {
                mReviewFilter.SetActive(false);
            }
        }


        // 値を変更する
        public void InitializeValues()
        {
            // The guard makes later calls do nothing, so the score is read and added to the
            // ranking only once per component.
            if (mIsInitialized) {
                return;
            }
            mIsInitialized = true;
            // ログ
            DebugLogManager.I.AddNotice("Result Initialized");

            // ここでスコアを取得
            int resultScore = IMonoSingleton<PuzzleManager>.instance.GetResultScore();
            
            // スコアを表示
            mScoreArea.text = resultScore.ToString();

            // The popup always shows first; when AddRanking accepts the score, the high-score
            // variant follows below.
            FindObjectOfType<submit.PopupWindow>().DisplayPopupWindow();
            // ランキングに挿入できたら、New表示
            if (IMonoSingleton<RankingManager>.instance.AddRanking
                (resultScore))
            {
                mNewRecord.SetActive(true);

                FindObjectOfType<submit.PopupWindow>().DisplayPopupWindowHighScore();
            }
            else
            {
                mNewRecord.SetActive(false);
            }

        }

        // 初期化済みかどうか
        bool mIsInitialized = false;

        // ここから下、Review用

        // レビューポップアップウィンドウ
        submit.PopupWindow mReview;

        // レビューポップアップ用のフィルター
        [SerializeField]
        [Header("レビュー用のフィルター")]
        GameObject mReviewFilter;
    }
}
