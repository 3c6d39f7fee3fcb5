/*
 * Resets island-mode progress by loading the progress asset from Resources and calling its
 * save-data delete routine.
 */
using UnityEngine;

namespace cynotor
{
	public class ConfirmSettings : MonoBehaviour 
	{
		/// <summary>
		/// セーブデータ削除
		/// </summary>
		public void DeleteData()
		{
			//プログレスゲット
			cynotor.IslandProgressData tprogressData = Resources.Load<cynotor.IslandProgressData>("cynotor/Script/IslandProgressData");
			//削除処理
			tprogressData.DeleteIslandSaveData();
		}
	}
}
