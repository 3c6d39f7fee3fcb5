/*
 * Plays keyframed position, rotation and scale curves on its object over a timed run. Awake
 * captures the base pose, zeroing the position and rotation bases when they are set to absolute,
 * and Reset rewinds the timer. Each Update while playing evaluates all nine curves at the timer's
 * rate, multiplies them by per-axis weights and writes the result. When a non-looping run ends,
 * Fix lands on the final or base pose, and then the end action stops, deactivates or destroys the
 * object.
 */
using UnityEngine;

namespace cynotor{
public class TransformAnimator : MonoBehaviour {
    // アニメーションが終わった時の処理を決める列挙型
    public enum OnEndType{
        DoNothing,      // 何もしない
        Inactivate,     // 非アクティブにする
        Destroy,        // 削除する
    };

    [SerializeField] [Header("繰り返すかどうか")]
    private bool mIsLoop = true;
    [SerializeField] [Header("アニメーションが終わった時の処理")]
    private OnEndType mEndType = OnEndType.Inactivate;
    [SerializeField] [Header("アニメーション終了時に初期化するかどうか")]
    private bool mIsInitializeOnEnd = false;
    [SerializeField] [Header("生成された時点でアニメーションを開始する")]
    private bool mIsPlayOnAwake = true;

    [SerializeField] [Header("アニメーションの時間")]
    private float mAnimationTime = 1f;

    [SerializeField] [Header("座標を相対指定にする")]
    private bool mRelativePosition = true;
    [SerializeField] [Header("回転を相対指定にする")]
    private bool mRelativeRotation = true;
    [SerializeField] [Header("拡縮を相対指定にする")]
    private bool mRelativeScale = true;

    [SerializeField]
    private AnimationCurve mXPositionCurve;
    [SerializeField] [Header("X座標アニメーション")]
    private float mXPositionWeight = 1f;
    [SerializeField]
    private AnimationCurve mYPositionCurve;
    [SerializeField] [Header("Y座標アニメーション")]
    private float mYPositionWeight = 1f;
    [SerializeField]
    private AnimationCurve mZPositionCurve;
    [SerializeField] [Header("Z座標アニメーション")]
    private float mZPositionWeight = 1f;
    [SerializeField]
    private AnimationCurve mXRotationCurve;
    /// <summary>
    /// Rotation weights default to 360, so a curve value of 0.25 adds 90 degrees to the base angle.
    /// </summary>
    [SerializeField] [Header("X回転アニメーション")]
    private float mXRotationWeight = 360f;
    [SerializeField]
    private AnimationCurve mYRotationCurve;
    [SerializeField] [Header("Y回転アニメーション")]
    private float mYRotationWeight = 360f;
    [SerializeField]
    private AnimationCurve mZRotationCurve;
    [SerializeField] [Header("Z回転アニメーション")]
    private float mZRotationWeight = 360f;
    /// <summary>
    /// Scale curves default to a flat 1 from time 0 to 1, so relative scaling leaves the original
    /// scale untouched until the curves are edited.
    /// </summary>
    [SerializeField]
    private AnimationCurve mXScaleCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 1f), new Keyframe(1f, 1f) });
    [SerializeField] [Header("X拡縮アニメーション")]
    private float mXScaleWeight = 1f;
    [SerializeField]
    private AnimationCurve mYScaleCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 1f), new Keyframe(1f, 1f) });
    [SerializeField] [Header("Y拡縮アニメーション")]
    private float mYScaleWeight = 1f;
    [SerializeField]
    private AnimationCurve mZScaleCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 1f), new Keyframe(1f, 1f) });
    [SerializeField] [Header("Z拡縮アニメーション")]
    private float mZScaleWeight = 1f;
    
    
    private GameTimer mTimer = new GameTimer();
    private Vector3 mDefaultPosition;
    private Vector3 mDefaultRotation;
    private Vector3 mDefaultScale;
    private bool mIsPlay = false;
    
    private Transform T;

    /**
     * 初期化処理
     */     
	void Awake () {
        T = transform;

        // イージングタイマーの初期化
        mTimer.mTimeLimit = mAnimationTime;

        // 初期Transformの保存
        // アニメーションの基準値はここで生成したTransformになる
        mDefaultPosition = T.position * (mRelativePosition ? 1f : 0f);
        // As with position, multiplying by zero makes the base zero in absolute mode, so curve
        // values become world coordinates and angles directly; in relative mode, a start at x = 2
        // with curve value 0.5 and weight 1 gives x = 2.5.
        mDefaultRotation = T.eulerAngles * (mRelativeRotation ? 1f : 0f);
        // Scale is always recorded, because the absolute branch of updateTransform ignores it and
        // the relative branch multiplies by it.
        mDefaultScale = T.localScale;

        Reset();
	}

	/**
     * Transformアニメーション更新
     */
	void Update () {
        // 再生中にしか動作しない
        if (!mIsPlay) return;

        // With looping off, the end branch runs once and returns, so no curve frame is applied
        // that frame besides the one Fix may apply.
        if (mTimer.update(mIsLoop)) 
        {
            if (!mIsLoop)
            {
                Fix();
                switch (mEndType)
                {
                    case OnEndType.DoNothing:
                        // Overwrites only the position after Fix, so rotation and scale keep
                        // whatever Fix set.
                        T.position = mDefaultPosition;
                        Stop();
                        break;
                    case OnEndType.Inactivate:
                        Reset();
                        gameObject.SetActive(false);
                        break;
                    case OnEndType.Destroy:
                        Destroy(gameObject);
                        break;
                }
                return;
            }
        }
        updateTransform();
	}

    /**
     * 各Transformのアニメーション
     */
    private void updateTransform()
    {
        // ベクトルを算出
        Vector3 pos = mDefaultPosition + new Vector3(
            mXPositionCurve.Evaluate(mTimer.mTimeRate) * mXPositionWeight,
            mYPositionCurve.Evaluate(mTimer.mTimeRate) * mYPositionWeight,
            mZPositionCurve.Evaluate(mTimer.mTimeRate) * mZPositionWeight);

        Vector3 eul = mDefaultRotation + new Vector3(
            mXRotationCurve.Evaluate(mTimer.mTimeRate) * mXRotationWeight,
            mYRotationCurve.Evaluate(mTimer.mTimeRate) * mYRotationWeight,
            mZRotationCurve.Evaluate(mTimer.mTimeRate) * mZRotationWeight);

        Vector3 scale;

        // 相対スケーリングの場合、デフォルトスケールとアニメーションスケールを掛け合わせて算出
        // 絶対スケーリングの場合、アニメーションスケールそのものを算出値とする
        if (mRelativeScale){

            // Component-wise product: base scale (2, 2, 2) with curve values 0.5 and weight 1
            // gives (1, 1, 1).
            scale = Vector3.Scale(mDefaultScale, new Vector3(
                mXScaleCurve.Evaluate(mTimer.mTimeRate) * mXScaleWeight,
                mYScaleCurve.Evaluate(mTimer.mTimeRate) * mYScaleWeight,
                mZScaleCurve.Evaluate(mTimer.mTimeRate) * mZScaleWeight));
        }
        else{

            scale = new Vector3(
                mXScaleCurve.Evaluate(mTimer.mTimeRate) * mXScaleWeight,
                mYScaleCurve.Evaluate(mTimer.mTimeRate) * mYScaleWeight,
                mZScaleCurve.Evaluate(mTimer.mTimeRate) * mZScaleWeight);
        }

        // 算出した座標、回転、スケールをセットする。
        T.position = pos;
        T.eulerAngles = eul;
        T.localScale = scale;
    }

    /**
     * アニメーション終了時の処理をする
     */
    private void Fix()
    {
        // The base pose here is the recorded one, which for absolute position or rotation is the
        // origin and zero angles.
        if (mIsInitializeOnEnd){
            T.position = mDefaultPosition;
            T.eulerAngles = mDefaultRotation;
            T.localScale = mDefaultScale;
        }
        else{
            // Forcing the rate to 1 makes updateTransform evaluate every curve at rate 1, leaving
            // the object on that frame.
            mTimer.mTimeRate = 1f;
            updateTransform();
        }
    }

    /**
     * リセット
     */
    public void Reset()
    {
        // Rewinds the count only; the pose is written again only when play-on-awake is set.
        mTimer.mTimeCnt = 0f;
        mIsPlay = mIsPlayOnAwake;

        if (mIsPlayOnAwake)
        {
            updateTransform();
        }
    }

    /**
     * 再生
     */
    public void Play()
    {
        // Reset runs first so the run restarts; then playing is forced on even when play-on-awake
        // is off.
        Reset();
        mIsPlay = true;
    }

    /**
     * 停止
     */
    public void Stop()
    {
        mIsPlay = false;
    }

    public bool IsPlay() { return mIsPlay; }
}

} // namespace
