/*
 * Shows the score in a page-style label and drives the Undo button. In island mode the label also
 * shows the selected stage's wave count, so a score of 3 in a 12-wave stage reads "-03/12-".
 */
using UnityEngine;
using System;

namespace cynotor
{
	public class EndlessPuzzleDock : MonoBehaviour 
	{
		[SerializeField][Header("スコア表示領域")] 
		private UnityEngine.UI.Text mPageArea;

		[SerializeField][Header("Undoボタン")]
		private GameObject mUndoButton;

		//アイランドの場合どのステージかを調べステージの大きさを描画
		private String mStageLength = String.Empty;

		/// <summary>
		/// The wave count is read once, at Start, for GameManager's selected stage.
		/// </summary>
		private void Start()
		{
			//アイランド以外はこの描画が不要なので返す
			if(GameManager.NowMode != GameManager.MODE.ISLAND) return;

			//アイランドかつパズルの場合
			IslandStageDataList stageList = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");

			// 選択してるステージを持ってくる
			int stageNumber = GameManager.instance.SelectedStageNumber;

			// そのステージのデータを持ってくる
			IslandStageDataSet stageData = stageList.GetStageData(stageNumber);

			// ウェーブ数を持ってくる
			mStageLength = "/" + stageData.WaveData.Count.ToString("00");
		}

		/// <summary>
		/// The label is rebuilt every frame. Outside island mode mStageLength stays empty, so it
		/// reads, for example, "-07-".
		/// </summary>
		void Update()
		{
			//スコアとステージの大きさを描画
			mPageArea.text = "-" + PuzzleManager.instance.GetScore().ToString("00") + mStageLength + "-";
		}

		//取り消しボタン
		public void Undo()
		{
			//取り消したのならボタンを見えなくする
			if( PuzzleManager.instance.Undo() )
			{
				// The button is hidden only when PuzzleManager reports that an undo happened.
				mUndoButton.SetActive( false );
			}
		}

		//待機状態が終わった時
		public void ReactivateUndo()
		{
			mUndoButton.SetActive( true );
		}

		//ドラッグ開始時
		public void InactivateUndo()
		{
			mUndoButton.SetActive(false);
		}

	}
}
