/*
 * Plays a scale-only curve animation on a RectTransform, driven by a GameTimer, with no image
 * handling. Start captures the current localScale and resets. Nothing plays until Play is called,
 * because Reset always clears mIsPlay. On each playing frame the curve values are written to the
 * scale. When a non-looping run ends, Fix applies the final or captured scale, and mEndType then
 * stops, deactivates or destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
	public class RestTransformScaleAnim : MonoBehaviour
	{
		public enum OnEndType
		{
			// アニメーションが終わった時どうするか
			DoNothing,  // 何もしない
			Inactivate, // 非アクティブにする
			Destroy     // 消す
		};

		[SerializeField]
		[Header("繰り返すかどうか")]
		private bool mIsLoop = false;											// 繰り返すかどうか

		[SerializeField]
		[Header("アニメーションが終わった時の処理")]
		private OnEndType mEndType = OnEndType.Inactivate;						// アニメーションが終わった時どうするか

		[SerializeField]
		[Header("時間")]
		private float mAnimationTime = 1.0f;									// アニメーションの時間

		[Header("拡縮を相対指定にする")]
		[SerializeField]
		private bool mRelativeScale = true;										// 現在値にプラス(true)、絶対値(false)

		[SerializeField]
		[Header("アニメーション終了時に初期化するかどうか")]
		private bool mIsInitializeOnEnd = false;								// アニメーション終了時に初期化するかどうか

		public float ScaleRate = 1f;

		[Header("X拡縮アニメーション")]
		[SerializeField]
		private float mXScaleWeight = 1f;									// X拡縮用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mXScaleCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));		// X軸の拡縮用カーブ
		/// <summary>
		/// X拡縮用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationX_Scale(float weight, AnimationCurve curve)
		{
			mXScaleWeight = weight;
			mXScaleCurve = curve;
		}

		[SerializeField]
		[Header("Y拡縮アニメーション")]
		private float mYScaleWeight = 1f;										// Y拡縮用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mYScaleCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));		// Y軸の拡縮用カーブ
		/// <summary>
		/// Y拡縮用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationY_Scale(float weight, AnimationCurve curve)
		{
			mYScaleWeight = weight;
			mYScaleCurve = curve;
		}

		[SerializeField]
		[Header("Z拡縮アニメーション")]
		private float mZScaleWeight = 1f;										// Z拡縮用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mZScaleCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));		// Z軸の拡縮用カーブ
		/// <summary>
		/// Z拡縮用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationZ_Scale(float weight, AnimationCurve curve)
		{
			mZScaleWeight = weight;
			mZScaleCurve = curve;
		}

		private GameTimer mTimer = new GameTimer();
		private Vector3 mDefaultScale;

		private bool mIsPlay = false;

		private RectTransform T;

		/// <summary>
		/// Setup runs in Start, so the RectTransform and the base scale are read before the first
		/// Update, and mTimeLimit is fixed here from mAnimationTime.
		/// </summary>
		void Start()
		{
			T = GetComponent<RectTransform>();

			// Timer初期化
			mTimer.mTimeLimit = mAnimationTime;

			// 現在値（相対指定の基準、終了時の初期化先）
			mDefaultScale = T.localScale;

			// リセット（初期設定）
			Reset();
		}

		private void Update()
		{
			// 再生中以外はリターン
			if (mIsPlay == false) return;

			// タイマーを進めて終了したら終わる処理
			if (mTimer.update(mIsLoop) && mIsLoop == false)
			{
				// Fix runs before the end action, so the final scale is written before the object
				// is stopped, deactivated or destroyed.
				Fix();

				// アニメーション終了時の処理
				switch (mEndType)
				{
					case OnEndType.DoNothing:
						// The final scale written by Fix stays in place.
						Stop();
						break;

					case OnEndType.Inactivate:
						// Reset rewinds the count, writes the scale at the timer's current rate
						// and leaves mIsPlay false, so a reactivated object waits for Play.
						Reset();
						gameObject.SetActive(false);
						break;

					case OnEndType.Destroy:
						Destroy(this.gameObject);
						break;
				}

				return;
			}

			updateTransform();
		}

		private void updateTransform()
		{
			
			// 拡縮の更新
			Vector3 wScale;
			// Relative mode multiplies the captured scale: a captured (2,2,1) with curves at 1.5
			// and weight 1 gives (3,3,1.5), where absolute mode would give (1.5,1.5,1.5).
			if (mRelativeScale)
			{
				// 相対指定
				wScale = Vector3.Scale(
					mDefaultScale, new Vector3(mXScaleCurve.Evaluate(mTimer.mTimeRate) * mXScaleWeight,
						mYScaleCurve.Evaluate(mTimer.mTimeRate) * mYScaleWeight,
						mZScaleCurve.Evaluate(mTimer.mTimeRate) * mZScaleWeight));
			}
			else
			{
				// localScaleを代入
				wScale = new Vector3(mXScaleCurve.Evaluate(mTimer.mTimeRate) * mXScaleWeight,
									mYScaleCurve.Evaluate(mTimer.mTimeRate) * mYScaleWeight,
									mZScaleCurve.Evaluate(mTimer.mTimeRate) * mZScaleWeight);
			}

			// 適用
			T.localScale = wScale;
		}

		/// <summary>
		/// 最終フレーム調整
		/// </summary>
		private void Fix()
		{
			// アニメーション終了でデフォルト値へ戻す
			if (mIsInitializeOnEnd)
			{
				// Returns to the scale captured in Start instead of the last curve value.
				T.localScale = mDefaultScale;
			}
			else
			{
				// A rate of 1 samples each curve at its end, so the run finishes on the final
				// keys.
				mTimer.mTimeRate = 1.0f;
				updateTransform();
			}
		}

		public void Reset()
		{
			mTimer.mTimeCnt = 0;
			mIsPlay = false;
			updateTransform();
		}

		public void Play(bool isNoLoading = false)
		{
			Reset();
			mIsPlay = true;
		}

		public void Stop()
		{
			mIsPlay = false;
		}

		/// <summary>
		/// 再生中かどうか
		/// </summary>
		/// <returns>再生中ならtrue</returns>
		public bool IsPlay() { return mIsPlay; }
	}
}
