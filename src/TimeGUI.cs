/*
 * Each frame shows the EndlessTimer's time rounded up to a whole number, so 2.1 displays as 3.
 */
using UnityEngine;

namespace cynotor
{
	public class TimeGUI : MonoBehaviour 
	{
		private TextMesh mText;
		private EndlessTimer mTimer;

		void Start () 
		{
			mText = GetComponent<TextMesh>();

			mTimer = GameObject.FindObjectOfType<EndlessTimer>();
		}

		void Update () 
		{
			// ゲーム中のタイマーテキスト更新
			mText.text = Mathf.CeilToInt( mTimer.GetTime() ).ToString();
		}
	}
}
