/*
 * Moves, rotates and rescales its object at constant per-second rates for a timed run. Start
 * records the starting world position, Euler angles and local scale, then Reset puts the object
 * back there. Each Update while playing adds each rate times the frame time. When the timer
 * finishes and looping is off, the chosen end action stops, deactivates or destroys the object;
 * with looping on, the motion simply continues.
 */
using UnityEngine;

namespace cynotor{
public class TransformAccelerator : MonoBehaviour {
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
    [SerializeField] [Header("生成された時点でアニメーションを開始する")]
    private bool mIsPlayOnAwake = true;
    [SerializeField] [Header("ゼロ以下のスケールを許可する")]
    private bool mIsAllowMinusScale = false;

    [Header("アニメーションの時間")]
    [SerializeField]
    private float mAnimationTime = 1f;

    [SerializeField] [Header("加算する座標ベクトル")]
    private Vector3 mAcceleratePosition = Vector3.zero;
    [SerializeField] [Header("加算する回転ベクトル")]
    private Vector3 mAccelerateRotation = Vector3.zero;
    [Header("加算するスケールベクトル")] [SerializeField]
    private Vector3 mAccelerateScale = Vector3.zero;

    /// <summary>
    /// Times the run; its limit is copied from mAnimationTime once in Start, so later edits to that
    /// field have no effect.
    /// </summary>
    private GameTimer mTimer = new GameTimer();
    private Vector3 mDefaultPosition;
    private Vector3 mDefaultRotation;
    private Vector3 mDefaultScale;
    private bool mIsPlay = false;
    
    private Transform T;

    /**
     * 初期化
     */
	void Start () {
        // T must be set before the Reset call below, which writes through it.
        T = transform;

        // イージングタイマーの初期化
        mTimer.mTimeLimit = mAnimationTime;

        // 初期Transformの保存
        mDefaultPosition = T.position;
        mDefaultRotation = T.eulerAngles;
        mDefaultScale = T.localScale;

        Reset();
	}
	
	/**
     * Transformイージング更新
     */
	void Update () {
        if (!mIsPlay) return;

        // タイマーの更新
        if (mTimer.update(mIsLoop)){
            if (!mIsLoop){
                switch (mEndType){
                    case OnEndType.DoNothing:
                        Stop();
                        break;
                    case OnEndType.Inactivate:
                        // Restores the recorded pose before deactivating, so the object starts
                        // from that pose when it is reused.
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

    private void updateTransform()
    {
        // 加速度ベクトルを適応し、座標・回転・スケールを更新する
        var deltaT = Time.deltaTime;
        // Each vector is a rate per second: a position rate of (0, 2, 0) with a 0.02 s frame adds
        // 0.04 to y, about 2 units per second.
        Vector3 pos = this.T.position + mAcceleratePosition*deltaT;
        Vector3 eul = this.T.eulerAngles + mAccelerateRotation*deltaT;
        Vector3 scale = this.T.localScale += mAccelerateScale * deltaT;

        // マイナススケールを許可しない場合、最小値を0に制限する
        if (!mIsAllowMinusScale){
            // Each axis is floored separately; for example, x at 0.01 with rate -1 and a 0.02 s
            // frame would reach -0.01 and is set to 0.
            if (scale.x < 0f) scale.x = 0f;
            if (scale.y < 0f) scale.y = 0f;
            if (scale.z < 0f) scale.z = 0f;
        }

        // 算出した座標、回転、スケールをセットする。
        T.position = pos;
        T.eulerAngles = eul;
        T.localScale = scale;
    }

    /**
     * リセット
     */
    public void Reset()
    {
        mTimer.mTimeCnt = 0f;
        // Playback resumes only if play-on-awake is set; otherwise Play must be called.
        mIsPlay = mIsPlayOnAwake;

        T.position = mDefaultPosition;
        T.eulerAngles = mDefaultRotation;
        T.localScale = mDefaultScale;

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
        mIsPlay = true;
    }

    /**
     * 停止
     */
    public void Stop()
    {
        mIsPlay = false;
    }

    /** 加算する座標ベクトルの変更 */ 
    public void SetAccelaratePosition(Vector3 accel) { mAcceleratePosition = accel; }
    /** 加算する回転ベクトルの変更 */
    public void SetAccelarateRotation(Vector3 accel) { mAccelerateRotation = accel; }
    /** 加算するスケールベクトルの変更 */
    public void SetAccelarateScale(Vector3 accel) { mAccelerateScale = accel; }
}

} // namespace
