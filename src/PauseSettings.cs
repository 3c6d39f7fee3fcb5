/*
 * Sets the pause menu's title-button caption: the island string in island mode and the endless
 * string in every other mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
  /// <summary>
  /// ポーズに対する各種情報を保持するクラス
  /// </summary>
public class PauseSettings : MonoBehaviour
{
    [SerializeField]
    [Header("TITLEボタンのテキスト")]
    private Text mTextTitle = null;

    [SerializeField]
    [Header("アイランドモードでのTITLEボタンの文字列")]
    private string mInIslandTitleText = default;

    [SerializeField]
    [Header("エンドレスモードでのTITLEボタンの文字列")]
    private string mInEndlessTitleText = default;

    // 初期化
    public void Initialize()
    {
        // 各モードで処理を分岐
        if (GameManager.NowMode == GameManager.MODE.ISLAND)
        {
            mTextTitle.text = mInIslandTitleText;
        }
        else
        {
            // Every mode other than island, including NONE, gets the endless caption.
            mTextTitle.text = mInEndlessTitleText;
        }
    }
}
}
