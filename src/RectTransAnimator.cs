/*
 * Animates a RectTransform's position, rotation and scale, and an optional Image's color, using
 * curves sampled at the timer's rate on each frame while playing. Awake captures the base values
 * and hides the image. Play resets the timer, marks the animation as playing and shows the image.
 * Update advances the GameTimer and calls updateTransform and updateImage until the timer reports
 * the end of a non-looping run. At that end, Fix writes the final or base pose, then mEndType
 * decides whether to stop, deactivate or destroy the object. The Set methods swap curves, weights
 * and the gradient at any time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
	public class RectTransAnimator : MonoBehaviour
	{
		/// <summary>
		/// These actions are chosen only when the timer ends with looping off, so a looping
		/// animation never reaches them.
		/// </summary>
		public enum OnEndType
		{
			// アニメーションが終わった時どうするか
			DoNothing,  // 何もしない
			Inactivate, // 非アクティブにする
			Destroy     // 消す
		};

		[SerializeField]
		[Header("繰り返すかどうか")]
		private bool mIsLoop = true;											// 繰り返すかどうか

		[SerializeField]
		[Header("アニメーションが終わった時の処理")]
		private OnEndType mEndType = OnEndType.Inactivate;						// アニメーションが終わった時どうするか

		[SerializeField]
		[Header("アニメーション終了時に初期化するかどうか")]
		private bool mIsInitializeOnEnd = false;								// アニメーション終了時に初期化するかどうか

		[SerializeField]
		[Header("生成された時点でアニメーションを開始する")]
		private bool mIsPlayOnAwake = true;										// 生成された時点でアニメーションを開始するかどうか

		[SerializeField]
		[Header("時間")]
		private float mAnimationTime = 1.0f;									// アニメーションの時間

		/// <summary>
		/// When false, the base position is zero, so the curves give the world position directly.
		/// </summary>
		[SerializeField]
		[Header("座標を相対指定にする")]
		private bool mRelativePosition = true;									// 現在値にプラス(true)、絶対値(false)

		[SerializeField]
		[Header("回転を相対指定にする")]
		private bool mRelativeRotation = true;									// 現在値にプラス(true)、絶対値(false)

		[SerializeField]
		[Header("拡縮を相対指定にする")]
		private bool mRelativeScale = true;										// 現在値にプラス(true)、絶対値(false)

		[SerializeField]
		[Header("X座標アニメーション")]
		private float mXPositionWeight = 1.0f;									// X座標用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mXPositionCurve;									// X軸の座標用カーブ
		/// <summary>
		/// X座標用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationX_Position(float weight, AnimationCurve curve)
		{
			mXPositionWeight = weight;
			mXPositionCurve = curve;
		}

		[SerializeField]
		[Header("Y座標アニメーション")]
		private float mYPositionWeight = 1.0f;									// Y座標用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mYPositionCurve;									// Y軸の座標用カーブ
		/// <summary>
		/// Y座標用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationY_Position(float weight, AnimationCurve curve)
		{
			mYPositionWeight = weight;
			mYPositionCurve = curve;
		}

		[SerializeField]
		[Header("Z座標アニメーション")]
		private float mZPositionWeight = 1.0f;									// Z座標用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mZPositionCurve;									// Z軸の座標用カーブ
		/// <summary>
		/// Z座標用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationZ_Position(float weight, AnimationCurve curve)
		{
			mZPositionWeight = weight;
			mZPositionCurve = curve;
		}

		/// <summary>
		/// A weight of 360 lets a curve running from 0 to 1 turn one full revolution on that axis.
		/// </summary>
		[SerializeField]
		[Header("X回転アニメーション")]
		private float mXRotationWeight = 360f;									// X回転用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mXRotationCurve;									// X軸の回転用カーブ
		/// <summary>
		/// X回転用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationX_Rotation(float weight, AnimationCurve curve)
		{
			mXRotationWeight = weight;
			mXRotationCurve = curve;
		}

		[SerializeField]
		[Header("Y回転アニメーション")]
		private float mYRotationWeight = 360f;									// Y回転用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mYRotationCurve;									// Y軸の回転用カーブ
		/// <summary>
		/// Y回転用カーブを設定する
		/// </summary>
		/// <param name="weight">影響度合い</param>
		/// <param name="curve">カーブ</param>
		public void SetAnimationY_Rotation(float weight, AnimationCurve curve)
		{
			mYRotationWeight = weight;
			mYRotationCurve = curve;
		}

		[SerializeField]
		[Header("Z回転アニメーション")]
		private float mZRotationWeight = 360f;									// Z回転用カーブの影響度合い
		[SerializeField]
		private AnimationCurve mZRotationCurve;									// Z軸の回転用カーブ
		public void SetAnimationZ_Rotation(float weight, AnimationCurve curve)
		{
			mZRotationWeight = weight;
			mZRotationCurve = curve;
		}

		[SerializeField]
		[Header("X拡縮アニメーション")]
		private float mXScaleWeight = 1f;									// X拡縮用カーブの影響度合い
		/// <summary>
		/// The default curve holds 1 across the run, so with weight 1 the relative scale stays at
		/// the captured localScale.
		/// </summary>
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

		[SerializeField]
		[Header("グラデーションアニメーション")]
		private Gradient mGradation;									// 色のグラデーション
		public void SetGradient(Gradient gradient)
		{
			mGradation = gradient;
		}

		/// <summary>
		/// mTimeLimit is set only once, in Awake, so later changes to mAnimationTime do not reach
		/// the timer.
		/// </summary>
		private GameTimer mTimer = new GameTimer();
		private Vector3 mDefaultPosition;
		private Vector3 mDefaultRotation;
		private Vector3 mDefaultScale;

		private bool mIsPlay = false;

		private RectTransform T;
		private Image mImage;
		/// <summary>
		/// Set by Play; when true, the image is drawn fully transparent for the whole run.
		/// </summary>
		private bool mIsNoLoading;

		private void Awake()
		{
			// The object must carry a RectTransform; the Image is optional, and each use of it
			// checks for null.
			T = GetComponent<RectTransform>();
			mImage = GetComponent<Image>();

			// Timer初期化
			mTimer.mTimeLimit = mAnimationTime;

			// 相対指定なら現在値
			mDefaultPosition = T.position * (mRelativePosition ? 1 : 0);
			// Rotation is captured as Euler angles, and the curves add degrees to them.
			mDefaultRotation = T.eulerAngles * (mRelativeRotation ? 1 : 0);
			// In relative mode, scale multiplies the current localScale by the curve values
			// instead of adding to it. It is kept in either mode, as the scale to restore on end.
			mDefaultScale = T.localScale;
			
			// 最初画像無し
			if(mImage!=null)mImage.enabled = false;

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
				// Fix runs before the end action, so the final pose is written even if the object
				// is then deactivated or destroyed.
				Fix();

				// アニメーション終了時の処理
				switch (mEndType)
				{
					case OnEndType.DoNothing:
						// Undoes the final position that Fix wrote and returns to the captured
						// base position, while rotation and scale keep the values Fix left.
						T.position = mDefaultPosition;
						Stop();
						break;

					case OnEndType.Inactivate:
						// Reset rewinds the count, re-applies the pose and sets mIsPlay back to
						// mIsPlayOnAwake, so with that flag set the animation resumes once the
						// object is reactivated.
						Reset();
						if(mImage!=null)mImage.enabled = false;
						gameObject.SetActive(false);
						break;

					case OnEndType.Destroy:
						Destroy(gameObject);
						break;
				}

				return;
			}

			updateTransform();

			updateImage();
		}

		/// <summary>
		/// Position and rotation are always the base value plus curve times weight; only scale has
		/// a separate absolute mode.
		/// </summary>
		private void updateTransform()
		{
			// 座標の更新
			Vector3 wPosition	= mDefaultPosition + new Vector3(
				mXPositionCurve.Evaluate(mTimer.mTimeRate) * mXPositionWeight,
				mYPositionCurve.Evaluate(mTimer.mTimeRate) * mYPositionWeight,
				mZPositionCurve.Evaluate(mTimer.mTimeRate) * mZPositionWeight);

			// 回転の更新
			Vector3 wRotation	= mDefaultRotation + new Vector3(
				mXRotationCurve.Evaluate(mTimer.mTimeRate) * mXRotationWeight,
				mYRotationCurve.Evaluate(mTimer.mTimeRate) * mYRotationWeight,
				mZRotationCurve.Evaluate(mTimer.mTimeRate) * mZRotationWeight);

			// 拡縮の更新
			Vector3 wScale;
			// Example: a captured scale of (2,2,1) with all curves at 0.5 and weight 1 gives
			// (1,1,0.5) here, or (0.5,0.5,0.5) in absolute mode.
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
			T.position = wPosition;
			T.eulerAngles = wRotation;
			T.localScale = wScale;
		}

		private void updateImage()
		{
			// 画像がないなら何もしない
			if (mImage == null) return;

			// Black with zero alpha hides the image while leaving it enabled.
			if (mIsNoLoading)
			{
				mImage.color = new Color(0, 0, 0, 0);
			}
			else
			{
				// The gradient is sampled at the same rate as the transform curves, so color and
				// motion stay in step.
				mImage.color = mGradation.Evaluate(mTimer.mTimeRate);
			}
		}

		/// <summary>
		/// 最終フレーム調整
		/// </summary>
		private void Fix()
		{
			// アニメーション終了でデフォルト値へ戻す
			if (mIsInitializeOnEnd)
			{
				// Restores the values captured in Awake, so an animation with absolute position
				// ends at the world origin.
				T.position		= mDefaultPosition;
				T.eulerAngles	= mDefaultRotation;
				T.localScale	= mDefaultScale;
			}
			else
			{
				// Forcing the rate to 1 makes the last pose written equal to the curves' values at
				// time 1.
				mTimer.mTimeRate = 1.0f;
				updateTransform();
				updateImage();
			}
		}

		/// <summary>
		/// リセット（初期値に戻し、最初から再生できるように）
		/// </summary>
		public void Reset()
		{
			// Zeroing the count rewinds the run; the pose and color are then applied again at the
			// timer's current rate.
			mTimer.mTimeCnt = 0;
			// After a reset, playback follows mIsPlayOnAwake; Play sets it to true straight
			// afterwards.
			mIsPlay = mIsPlayOnAwake;
			updateTransform();
			updateImage();
		}

		/// <summary>
		/// 再生開始
		/// </summary>
		public void Play(bool isNoLoading = false)
		{
			// Stored before Reset, so the color that Reset writes already honors this setting.
			mIsNoLoading = isNoLoading;

			Reset();
			mIsPlay = true;
			// The image is shown only here, because Awake and the Inactivate end both hide it.
			if(mImage!=null)mImage.enabled = true;
		}

		/// <summary>
		/// 再生をやめる
		/// </summary>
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
