/*
 * Swaps an Image's sprite and size to match the play mode when the object starts. Endless time
 * attack and endless puzzle map directly to their own ImageData. Island mode loads the selected
 * stage and maps its stage mode onto one of the same two entries. Any other mode keeps the current
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    // 各モードに応じて画像が変わるスクリプト
    [RequireComponent(typeof(Image))]
    public class ModeBasedImageChanger : MonoBehaviour
    {
        /// <summary>
        /// A sprite together with the sizeDelta to give the image's RectTransform when that sprite
        /// is used.
        /// </summary>
        [System.Serializable]
        public class ImageData
        {
            public Sprite SpriteData;
            public Vector2 SizeData;
        }

        private Image mImage;
        private GameManager.MODE mMode;

        [Header("モードごとのスプライトデータ")]
        [SerializeField]
        private ImageData mEndlessTimeattackData = null;
        [SerializeField]
        private ImageData mEndlessPuzzleData = null;

        private void Start()
        {
            mImage = GetComponent<Image>();

            // モードに応じて画像の変更
            mMode = GameManager.NowMode;
            // The mode is read once in Start, so later mode changes do not update the image.
            switch (mMode)
            {
            case GameManager.MODE.ENDLESS_TIMEATTACK:
                mImage.sprite = mEndlessTimeattackData.SpriteData;
                mImage.rectTransform.sizeDelta = mEndlessTimeattackData.SizeData;
                break;
            case GameManager.MODE.ENDLESS_PUZZLE:
                mImage.sprite = mEndlessPuzzleData.SpriteData;
                mImage.rectTransform.sizeDelta = mEndlessPuzzleData.SizeData;
                break;
            case GameManager.MODE.ISLAND:
                IslandInitialize();
                break;
            // NONE mode ends up here as well and keeps the image set in the editor.
            default:
                DebugLogManager.I.AddWarning("ModeBasedImageChanger.cs Start : Image not changed because undefined mode detected.");
                break;
            }

        }


        private void IslandInitialize()
        {
            // Loads the stage list on its own, using the same resource path and selected stage
            // number as the dock.
            IslandStageDataList stageList = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");
            int currentStageNumber = GameManager.instance.SelectedStageNumber;
            IslandStageDataSet stageData = stageList.GetStageData(currentStageNumber);
            // ステージごとのモードに応じて画像の変更
            switch(stageData.Mode)
            {
                // NONE and PUZZLE stages both use the puzzle data, matching the dock choice;
                // INVALID leaves the image as it is.
                case IslandStageModeType.NONE:
                mImage.sprite = mEndlessPuzzleData.SpriteData;
                mImage.rectTransform.sizeDelta = mEndlessPuzzleData.SizeData;
                break;
                case IslandStageModeType.PUZZLE:
                mImage.sprite = mEndlessPuzzleData.SpriteData;
                mImage.rectTransform.sizeDelta = mEndlessPuzzleData.SizeData;
                break;
                case IslandStageModeType.TIMEATTACK:
                mImage.sprite = mEndlessTimeattackData.SpriteData;
                mImage.rectTransform.sizeDelta = mEndlessTimeattackData.SizeData;
                break;
                case IslandStageModeType.INVALID:
                    break;
                default:
                    DebugLogManager.I.AddError("ModeBasedImageChanger.cs IslandInitialize : Undefined mode detected!");
                    break;
            }
        }
    }
}
