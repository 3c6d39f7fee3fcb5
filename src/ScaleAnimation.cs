using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// オブジェクトの等倍での指定範囲でスケールを上げて戻すのを連続でするやつ
	/// </summary>
	public class ScaleAnimation : MonoBehaviour
	{
		public AnimationCurve AnimCurve;

		public bool mIsAnim = false;
		private float mAnimCurrentTime = 0;

		/// <summary>
		/// アニメーション時間
		/// </summary>
		public float AnimTime = 1.0f;

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
			if(!mIsAnim) return;

			if (mAnimCurrentTime > 0)
			{
				mAnimCurrentTime -= Time.deltaTime;
				// The time counts down, so the curve is sampled from 1 down to 0 in each cycle.
				float animRate = mAnimCurrentTime / AnimTime;

				// アニメーションカーブを使用して動かす
				Vector3 wScale = Vector3.one;
				wScale *= AnimCurve.Evaluate(animRate);

				transform.localScale = wScale;
			}
			else
			{
				// タイマーリセット
				mAnimCurrentTime = AnimTime;
			}
		}

		/// <summary>
		/// アニメーションを終了する
		/// </summary>
		public void EndAnimation()
		{
			mIsAnim = false;
			// Ending snaps back to unit scale and ignores any scale the object had before.
			transform.localScale = Vector3.one;
		}

		/// <summary>
		/// アニメーションを開始する
		/// </summary>
		public void StartAnimation()
		{
			mIsAnim = true;
			mAnimCurrentTime = AnimTime;
			transform.localScale = Vector3.one;
		}
	}
}
