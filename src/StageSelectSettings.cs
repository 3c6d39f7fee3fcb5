/*
 * Fills the stage-select panel for one island stage: area name, stage name, cleared marker and a
 * number sprite for the wave count. Initialize stores the chosen stage number, and AcceptStage
 * later writes it to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    public class StageSelectSettings : MonoBehaviour
    {
        IslandStageDataList     mStageData = null;

        [Header("エリア名表示領域")]
        [SerializeField]
        Text    mTextAreaName = null;
        [Header("ステージ名表示領域")]
        [SerializeField]
        Text    mTextStageName  = null;

        [Header("クリア済み表示オブジェクト")]
        [SerializeField]
        GameObject mObjectCleared = null;
        
        [Header("ステージ数表示領域")]
        [SerializeField]
        Image   mSpriteStageCondition   = null;
        [Header("数字スプライト")]
        [SerializeField]
        Sprite[]  mSpriteNumber          = null;

        int     mSelectedStage = 0;

        /* エリア名群 */
        [Header("エリア名")]
        [SerializeField]
        string  mNameFlameArea = string.Empty;
        [SerializeField]
        string  mNameWaterArea = string.Empty;
        [SerializeField]
        string  mNameLightArea = string.Empty;


        // Awake
        void Awake()
        {
            LoadResource();
        }
        
        // リソースから読み出す
        void LoadResource()
        {
            // Loading lazily lets Initialize work even if it runs before Awake has loaded the
            // data.
            if (mStageData == null)
            {
                mStageData = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");
            }
        }

        // 値を変更する
        public void Initialize(int stageNum, bool isCleared)
        {
            LoadResource();
            mSelectedStage = stageNum;
            // 現在使われているステージデータを取る
            IslandStageDataSet stageData = mStageData.GetStageData(stageNum);
            // 取れない場合
            if (stageData == null)
            {
                // 範囲外
                DebugLogManager.I.AddError("StageSelectSettings.cs Initialize : Stage data range over! SelectedStage -> " + stageNum);
                // mSelectedStage is already updated, but the texts keep their earlier values.
                return;
            }
            
            DebugLogManager.I.AddNotice("StageSelect Initialized.");


            // エリア名書き換え
            switch (stageData.Element)
            {
                case IslandStageElementType.FLAME:
                    mTextAreaName.text = mNameFlameArea;
                    break;
                case IslandStageElementType.WATER:
                    mTextAreaName.text = mNameWaterArea;
                    break;
                case IslandStageElementType.LIGHT:
                    mTextAreaName.text = mNameLightArea;
                    break;
                default:
                    DebugLogManager.I.AddError("StageSelectSettings.cs Initialize : Undefined element detected! Element -> " + stageData.Element);
                    // An unknown element returns before the stage name, cleared marker and wave
                    // sprite are set.
                    return;
            }

            // ステージ名書き換え
            mTextStageName.text = stageData.StageName;
            // クリア済み表示
            mObjectCleared.SetActive(isCleared);

            // ウェーブの数
            int waveNum = stageData.WaveData.Count;
            // 現在の挑戦できるステージ数を表示
            mSpriteStageCondition.sprite = mSpriteNumber[waveNum];
            // mSpriteNumber is indexed by wave count, so it needs an entry for every possible
            // count; for example, 3 waves uses mSpriteNumber[3].
            mSpriteStageCondition.rectTransform.sizeDelta = mSpriteNumber[waveNum].bounds.size;
        }

        // 初期化で保存したステージを受諾する
        public void AcceptStage()
        {
            // Commits the stage kept by the last Initialize and sets IslandCurrentWave to 0, so
            // play starts at the first wave.
            IMonoSingleton<GameManager>.instance.SelectedStageNumber = mSelectedStage;
            IMonoSingleton<GameManager>.instance.IslandCurrentWave = 0;
        }
    }
}
