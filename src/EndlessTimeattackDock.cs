/*
 * Writes the current score to a label every frame. In island mode the score is followed by the
 * selected stage's wave count, which is read once at Start.
 */
using UnityEngine;
using System;

namespace cynotor
{
	public class EndlessTimeattackDock : MonoBehaviour
	{
		[SerializeField]
		[Header("スコア表示領域")] private UnityEngine.UI.Text mPageArea;
				
		//アイランドの場合どのステージかを調べステージの大きさを描画
		private String mStageLength = String.Empty;
		
		private void Start()
		{
			//アイランド以外はこの描画が不要なので返す
			if(GameManager.NowMode != GameManager.MODE.ISLAND) return;
			
			//アイランドの場合
			IslandStageDataList stageList = Resources.Load<IslandStageDataList>("cynotor/Script/IslandStageDataList");
			
			// 選択してるステージを持ってくる
			int stageNumber = GameManager.instance.SelectedStageNumber;
			
			// そのステージのデータを持ってくる
			IslandStageDataSet stageData = stageList.GetStageData(stageNumber);
			
			// ウェーブ数を持ってくる
			mStageLength = "/" + stageData.WaveData.Count.ToString("00");
		}
		
		/// <summary>
		/// "00" pads to two digits, so a score of 5 in a 10-wave stage shows "-05/10-"; three-digit
		/// numbers print in full.
		/// </summary>
		void Update()
		{
			//スコアとステージの大きさを描画
			mPageArea.text = "-" + PuzzleManager.instance.GetScore().ToString("00")+mStageLength+"-";
		}
	}
}
