/*
 * Tracks up to MAX_INPUT touch fingers as a singleton that survives scene loads. It turns raw
 * Input.touches into per-finger states, flicks, a two-finger pinch and direction-letter gestures
 * that other scripts poll. Each Update runs a fixed pipeline. ResetValues moves last frame's
 * position into a three-slot history and clears it. UpdateTouch writes this frame's positions, and
 * UpdateStatus derives down, stay, up or disable by comparing them with the previous status.
 * UpdateFlick, UpdatePinch and UpdateGesture then read those states in that order. All per-finger
 * data sits in mTap, keyed 0 to MAX_INPUT-1, with DEFAULT_POSITION as the "no position" marker.
 * The controlLock flag is shared: pinch and setLock set it, gestures and most default queries skip
 * locked fingers, and it clears when a finger falls back to disable or starts a new down.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cynotor
{
    /// <summary>
    /// 入力イベント管理クラス.
    /// シングルトンで定義されている
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// 入力情報が詳細に無い場合の返却値
        /// </summary>
        public static readonly Vector2 DEFAULT_POSITION = -Vector2.one;

        /// <summary>
        /// Dictionaryにおける入力情報の場所が無い場合の返却値
        /// </summary>
        public static readonly int DISABLE_ID = -1;

        /// <summary>
        /// このInputManagerが操作可能状態ならtrue,操作不能状態ならfalse
        /// </summary>
        public bool isEnabled
        {
            get
            {
                return mIsEnable;
            }
            set
            {
                // Disabling resets every finger to disable with DEFAULT_POSITION, so nothing reads
                // as down or stay while input is off. Initialize leaves startPosition untouched.
                // Enabling does no reset; fingers simply resume from disable on the next touch.
                if (value == false)
                {
                    // 入力不能状態への移行なので情報をリセットする
                    for (int i = 0; i < MAX_INPUT; i++)
                    {
                        mTap[i].Initialize();
                    }
                }

                mIsEnable = value;
            }
        }

        /// <summary>
        /// インプットに変更があるか監視し、情報を登録しておくTapStatusクラス
        /// </summary>
        protected class TapStatus
        {
            /// <summary>
            /// 入力の始点
            /// タッチパネルの場合、触れた瞬間の座標
            /// </summary>
            public Vector2 startPosition;

            /// <summary>
            /// ここ最近（数指定？）のインプットタップの場所
            /// </summary>
            public Vector2[] oldPosition;

            /// <summary>
            /// 現在のタップ座標
            /// </summary>
            public Vector2 position;

            /// <summary>
            /// フレーム間の移動量
            /// </summary>
            public Vector2 swipe;

            /// <summary>
            /// Direction found on this finger's release frame; UpdateFlick sets it back to none on
            /// every other frame, so it is visible for one frame only.
            /// </summary>
            public FlickStatus flickStatus;

            /// <summary>
            /// Copied from status in ResetValues before UpdateStatus overwrites status; the pair of
            /// values drives the down, stay, up and disable transitions.
            /// </summary>
            public InputStatus oldStatus;

            /// <summary>
            /// down on the first frame with a position, stay while it persists, up for the single
            /// frame after it disappears, then disable.
            /// </summary>
            public InputStatus status;

            /// <summary>
            /// While true, pinch selection, gesture tracking and every query called without
            /// useLockedFinger skip this finger; UpdateStatus clears it on reaching disable or on a
            /// new down.
            /// </summary>
            public bool controlLock;

            /// <summary>
            /// startPosition is set neither here nor in Initialize; UpdateTouch assigns it when a
            /// touch lands on a finger whose status is still disable.
            /// </summary>
            public TapStatus()
            {
                position = DEFAULT_POSITION;
                // Index 0 holds the previous frame's position. UpdateFlick compares against the
                // last index, so this length decides how many frames a flick is measured over.
                oldPosition = new Vector2[3];
                for (int i = 0; i < oldPosition.Length; i++)
                {
                    oldPosition[i] = DEFAULT_POSITION;
                }
                swipe = DEFAULT_POSITION;
                flickStatus = FlickStatus.none;
                oldStatus = InputStatus.disable;
                status = InputStatus.disable;
                controlLock = false;
            }

            /// <summary>
            /// 情報をnoneに初期化する
            /// </summary>
            public void Initialize()
            {
                // Mirrors the constructor so a reset finger behaves like a new one, except that
                // startPosition keeps its last value.
                position = DEFAULT_POSITION;
                for (int i = 0; i < oldPosition.Length; i++)
                {
                    oldPosition[i] = DEFAULT_POSITION;
                }
                swipe = DEFAULT_POSITION;
                flickStatus = FlickStatus.none;
                oldStatus = InputStatus.disable;
                status = InputStatus.disable;
                controlLock = false;
            }
        }

        /// <summary>
        /// このInputMangerが入力可能状態ならtrue, 入力不可な時にfalseのフラグ
        /// </summary>
        private bool mIsEnable = true;        

        // 以下フィールド、プロパティ

        /// <summary>
        /// プレイヤーの接触情報をプレイヤーごとに保存している
        /// </summary>
        protected Dictionary<int, TapStatus> mTap = new Dictionary<int, TapStatus>();

        /// <summary>
        /// 入力を受け付ける最大の数
        /// </summary>
        public int MAX_INPUT = 3;

        /// <summary>
        /// フリックの大きさのしきい値。これ以上の移動でフリックとみなす。
        /// </summary>
        [SerializeField]
        protected float FlickThreshold = 30;

        /// <summary>
        /// フリック状態
        /// </summary>
        protected bool mIsFlicked;

        /// <summary>
        /// ピンチ中の距離
        /// </summary>
        protected float mPinchDistance;

        /// <summary>
        /// ピンチ中か否か
        /// </summary>
        protected bool mIsPinched;

        /// <summary>
        /// ピンチで利用しているプレイヤーの一人のID
        /// </summary>
        protected int mPinchFingerA = DISABLE_ID;
        
        /// <summary>
        /// ピンチで利用しているプレイヤーの一人のID
        /// </summary>
        protected int mPinchFingerB = DISABLE_ID;

        /// <summary>
        /// ジェスチャーで利用しているプレイヤーの一人のID
        /// </summary>
        protected int mGestureFinger = DISABLE_ID;

        /// <summary>
        /// ジェスチャーの軌跡の記録
        /// </summary>
        protected string mGestureCommand = string.Empty;

        /// <summary>
        /// 過去ジェスチャー成功時の記録
        /// </summary>
        protected string mActiveGestureCommand = string.Empty;

        /// <summary>
        /// ジェスチャー時、次の判定の基盤となるジェスチャー開始地点
        /// </summary>
        protected Vector2 mGestureStartPosition = DEFAULT_POSITION;

        /// <summary>
        /// Direction of the last letter appended to mGestureCommand; a stroke in the same direction
        /// is not appended again, so a long straight drag gives one letter.
        /// </summary>
        protected GestureStatus mLastGesture = GestureStatus.none;

        /// <summary>
        /// ジェスチャー条件となる移動量のしきい値
        /// </summary>
        protected float mGestureThreshold = 20;

        /// <summary>
        /// ジェスチャー状態
        /// </summary>
        protected bool mIsGesture;

        /// <summary>
        /// ジェスチャー
        /// </summary>
        protected bool mIsGestureActivated;

        /// <summary>
        /// デバッグ用フラグ
        /// </summary>
        [SerializeField]
        private bool mIsDebug;

        /// <summary>
        /// 座標変換に利用するカメラ
        /// </summary>
        private Camera mTargetCamera;

        /// <summary>
        /// インスタンス変数
        /// </summary>
        private static InputManager instance;

        /// <summary>
        /// このスクリプトのインスタンスを返す
        /// </summary>
        public static InputManager I
        {
            // Found lazily with FindObjectOfType and cached. If no InputManager is active it logs
            // an error naming the loaded scene and returns null, so callers must cope with null.
            get
            {
                if (instance == null)
                {
                    instance = (InputManager)FindObjectOfType(typeof(InputManager));

                    if (instance == null)
                    {
                        Debug.LogError("InputManager.cs I : InputManager doesn't exist in Scene:" + Application.loadedLevelName + ".");
                    }
                }

                return instance;
            }
        }

        private void Awake()
        {
            // もし他にInputManagerがあった場合には、この特異物は誤った動きのため、破壊してしまう
            if (this != I)
            {
                Debug.Log("InputManager.cs Awake() : InputManager is already instantiated.");
                Destroy(this.gameObject);
                return;
            }

            // 変数インスタンスの保存
            DontDestroyOnLoad(this.gameObject);

            // 入力の数と同じだけインスタンスを作る
            for (int i = 0; i < this.MAX_INPUT; i++)
            {
                // Keys 0 to MAX_INPUT-1 are created only here, and every loop indexes mTap[i]
                // directly. MAX_INPUT must therefore keep this value for the object's lifetime;
                // raising it later makes mTap[i] throw KeyNotFoundException for the new indexes.
                mTap.Add(i, new TapStatus());
            }
        }

        void Start()
        {
            Init();
        }

        /// <summary>
        /// InputManager機能初期化
        /// </summary>
        private void Init()
        {
            // Camera.main is read in Start, after all Awake calls. ResetValues reads it again
            // whenever the stored reference is null, for example after the camera is destroyed.
            mTargetCamera = Camera.main;
        }

        // Update is called once per frame
        void Update()
        {
            // 値のリセット
            ResetValues();

            // 機能可能な時のみ稼働
            if (mIsEnable)
            {
                // Only position writing is gated. The later steps still run while disabled, but
                // with no positions written and all fingers reset by isEnabled, every finger stays
                // at disable.
                UpdateTouch();
            }

            // The order matters. UpdateStatus needs this frame's positions, and UpdateFlick needs
            // the up status. UpdatePinch locks its fingers before UpdateGesture checks locks, so a
            // finger that joins a pinch leaves its gesture in the same frame.
            UpdateStatus();
            UpdateFlick();
            UpdatePinch();
            UpdateGesture();
        }

        /// <summary>
        /// 操作に関連する変数をリセット
        /// </summary>
        private void ResetValues()
        {
            if (mTargetCamera == null)
            {
                mTargetCamera = Camera.main;
            }

            // This runs before new touches are read, so position still holds last frame's value
            // and swipe measures the move between the two frames before this one. With a finger at
            // (100,200) and then at (110,200), the frame after that gets a swipe of (10,0).
            for (int i = 0; i < MAX_INPUT; i++)
            {
                // 入力の移動量を計算する(現在位置-直前の位置)
                mTap[i].swipe = mTap[i].position - mTap[i].oldPosition[0];

                // 履歴配列を右へずらす
                for (int u = mTap[i].oldPosition.Length - 1; u > 0; u--)
                {
                    // After the shift and the assignment below, index 0 is last frame's position,
                    // index 1 the frame before, and index 2 the one before that; the oldest entry
                    // is dropped.
                    mTap[i].oldPosition[u] = mTap[i].oldPosition[u - 1];
                }
                // 現在の位置を、直前の位置に保存しておく
                mTap[i].oldPosition[0] = mTap[i].position;

                // 現在の位置はデフォルトに戻しておく
                mTap[i].position = DEFAULT_POSITION;

                // 画面の状態も保存しておく
                mTap[i].oldStatus = mTap[i].status;
            }

            // Cleared at the start of every frame; only UpdateFlick sets it, on a finger's release
            // frame, so it is true for that one frame.
            mIsFlicked = false;
        }

        /// <summary>
        /// Reads Input.touches only, so mouse input produces no taps. A touch whose fingerId is
        /// MAX_INPUT or more is dropped rather than remapped; with the default of three, ids 3 and
        /// up are ignored.
        /// </summary>
        private void UpdateTouch()
        {
             // タッチで行う場合
            if (Input.touches.Length > 0)
            {
                // Input.touchは常時入力情報が入ってくる。最近入ってた入力情報を検索して…
                foreach (Touch t in Input.touches)
                {
                    if (t.fingerId >= MAX_INPUT)
                    {
                        continue;
                    }

                    // 入力の場所を入力配列へ代入させる
                    mTap[t.fingerId].position = t.position;

                    // status here is still last frame's value, since UpdateStatus has not run yet.
                    // disable therefore marks the first frame of contact, and the landing point
                    // becomes startPosition, which getSwipe and isFlickedInRect use.
                    if (mTap[t.fingerId].status == InputStatus.disable)
                    {
                        mTap[t.fingerId].startPosition = t.position;
                    }
                }
            }
        }

        /// <summary>
        /// Derives the state from whether UpdateTouch wrote a position this frame, together with
        /// oldStatus. No position after down or stay gives up; no position otherwise gives disable.
        /// A position after down or stay gives stay, and a position after disable or up gives down.
        /// </summary>
        private void UpdateStatus()
        {
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (mTap[i].position == DEFAULT_POSITION)
                {
                    if (mTap[i].oldStatus == InputStatus.down || mTap[i].oldStatus == InputStatus.stay)
                    {
                        mTap[i].status = InputStatus.up;
                        // The release frame borrows the last touched point, so getSwipe, flick
                        // detection and the up-filtered collider and rect queries can still see
                        // where the finger left.
                        mTap[i].position = mTap[i].oldPosition[0];
                    }
                    else
                    {
                        mTap[i].status = InputStatus.disable;
                        // The lock is released only once the finger is fully gone, so a lock from
                        // setLock or a pinch still holds during the up frame.
                        mTap[i].controlLock = false;
                    }
                }
                else if (mTap[i].oldStatus == InputStatus.down || mTap[i].oldStatus == InputStatus.stay)
                {
                    mTap[i].status = InputStatus.stay;
                }
                else
                {
                    mTap[i].status = InputStatus.down;

                    // スワイプが突然飛ばないようオールクリアしておく
                    for (int p = 0; p < mTap[i].oldPosition.Length; p++)
                    {
                        // Filling the whole history with the landing point makes next frame's
                        // swipe, and a flick released at once, compare against this point instead
                        // of DEFAULT_POSITION.
                        mTap[i].oldPosition[p] = mTap[i].position;
                    }
                    // A new contact always starts unlocked, even if the previous press on this id
                    // was locked.
                    mTap[i].controlLock = false;
                }
            }
        }

        /// <summary>
        /// A flick is judged only on the release frame. It uses position, which holds the last
        /// touched point, minus the oldest history slot, so it measures travel over the final two
        /// frame intervals in screen pixels against FlickThreshold.
        /// </summary>
        private void UpdateFlick()
        {
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (mTap[i].status == InputStatus.up)
                {
                    // 過去位置配列を見て、過去位置が存在するか
                    if (mTap[i].oldPosition[mTap[i].oldPosition.Length-1] == DEFAULT_POSITION)
                    {
                        continue;
                    }
                    // 現在位置が存在するか
                    if (mTap[i].position == DEFAULT_POSITION)
                    {
                        continue;
                    }

                    // 移動量を演算する
                    Vector2 movement = mTap[i].position - mTap[i].oldPosition[mTap[i].oldPosition.Length-1];

                    // しきい値以上で判定
                    if (movement.magnitude >= FlickThreshold)
                    {
                        mIsFlicked = true;
                        // The dominant axis picks the direction, and ties go horizontal. A move of
                        // (10,40) has length about 41.2, which is at least 30; |y| is larger and y
                        // is positive, so with screen y increasing upward the flick is up.
                        if (Mathf.Abs(movement.y) > Mathf.Abs(movement.x))
                        {
                            if (movement.y > 0)
                            {
                                mTap[i].flickStatus = FlickStatus.up;
                            }
                            else
                            {
                                mTap[i].flickStatus = FlickStatus.down;
                            }
                        }
                        else
                        {
                            if (movement.x > 0)
                            {
                                mTap[i].flickStatus = FlickStatus.right;
                            }
                            else
                            {
                                mTap[i].flickStatus = FlickStatus.left;
                            }
                        }
                    }

                    // フリックで無い場合
                    else
                    {
                        mTap[i].flickStatus = FlickStatus.none;
                    }
                }

                // 離していない場合
                else
                {
                    mTap[i].flickStatus = FlickStatus.none;
                }
            }
        }

        /// <summary>
        /// 指定したIDを除く2本目の指を探して返す
        /// </summary>
        private int getPinchFinger(int used)
        {
            // Returns the lowest index other than used that is unlocked and in stay. A finger on
            // its down frame is not eligible yet, so a pinch can start no earlier than a finger's
            // second frame. Passing DISABLE_ID excludes nothing.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (i == used)
                {
                    continue;
                }

                if (mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status == InputStatus.stay)
                {
                    return i;
                }
            }

            return DISABLE_ID;
        }

        /// <summary>
        /// Keeps a pair of finger ids across frames. While pinched, a finger that leaves stay is
        /// dropped and the pinch ends. Otherwise empty slots are filled through getPinchFinger, A
        /// first, and a locked slot is emptied. Once both slots hold fingers, they are locked and
        /// the pinch begins.
        /// </summary>
        private void UpdatePinch()
        {
            // ピンチ状態で、2本の指が動いていなければリセット
            if (mIsPinched)
            {
                if (mPinchFingerA != DISABLE_ID &&
                    mTap[mPinchFingerA].status != InputStatus.stay)
                {
                    mPinchFingerA = DISABLE_ID;
                    mIsPinched = false;
                }
                if (mPinchFingerB != DISABLE_ID &&
                    mTap[mPinchFingerB].status != InputStatus.stay)
                {
                    mPinchFingerB = DISABLE_ID;
                    mIsPinched = false;
                }
            }

            // ピンチ状態では無い場合
            if (mIsPinched == false)
            {
                // 左の指が決まっていない場合
                if (mPinchFingerA == DISABLE_ID)
                {
                    // 空いた側の指を入る
                    mPinchFingerA = getPinchFinger(mPinchFingerB);

                    // ピンチ用の指が無ければ抜ける
                    if (mPinchFingerA == DISABLE_ID)
                    {
                        // Each early return zeroes mPinchDistance, so getPinch reads 0 on every
                        // frame without an active pinch.
                        mPinchDistance = 0;
                        mIsPinched = false;
                        return;
                    }
                }
                // 控えの指が決まっていて、かつブロックがかかっている場合
                else if (mTap[mPinchFingerA].controlLock)
                {
                    // This also catches the surviving finger of an ended pinch, which the pinch
                    // left locked. That finger stays locked, and so is ignored by pinch, gestures
                    // and the default queries, until it is lifted.
                    mPinchFingerA = DISABLE_ID;
                    mIsPinched = false;
                    mPinchDistance = 0;
                    return;
                }

                // 右側の指が無い場合
                if (mPinchFingerB == DISABLE_ID)
                {
                    // 空いた側の指を入る
                    mPinchFingerB = getPinchFinger(mPinchFingerA);

                    // ピンチ用の指が無ければ抜ける
                    if (mPinchFingerB == DISABLE_ID)
                    {
                        mPinchDistance = 0;
                        mIsPinched = false;
                        return;
                    }
                }
                // 右側の指があってかつブロック状態
                else if (mTap[mPinchFingerB].controlLock)
                {
                    mPinchFingerB = DISABLE_ID;
                    mIsPinched = false;
                    mPinchDistance = 0;
                    return;
                }
            }


            if (mIsPinched == false)
            {
                // Locking claims both fingers. Gestures and the default queries skip them from now
                // on, and after the pinch ends the lock makes the not-pinched branch drop them.
                mTap[mPinchFingerA].controlLock = true;
                mTap[mPinchFingerB].controlLock = true;

                mIsPinched = true;
            }

            // ピンチはdistance、つまり操作される。過去と現在で比較することで距離の変化を測る
            float lastDist = (mTap[mPinchFingerA].oldPosition[0] - mTap[mPinchFingerB].oldPosition[0]).magnitude;
            float distance = (mTap[mPinchFingerA].position - mTap[mPinchFingerB].position).magnitude;
            // Positive when the fingers spread and negative when they close, as a change per frame
            // rather than a running total. A gap of 100 last frame and 120 now gives 20.
            mPinchDistance = distance - lastDist;
        }

        /// <summary>
        /// Clears only the stroke in progress. mActiveGestureCommand and mIsGestureActivated are
        /// kept, so a result published just before this call survives it.
        /// </summary>
        private void ResetGesture()
        {
            mGestureFinger = DISABLE_ID;
            mIsGesture = false;
            mGestureCommand = string.Empty;
            mGestureStartPosition = DEFAULT_POSITION;
            mLastGesture = GestureStatus.none;
        }

        /// <summary>
        /// Follows one finger at a time. A stroke is counted each time the finger gets at least
        /// mGestureThreshold away from the anchor; the anchor then moves to the current point, and
        /// the dominant axis appends l, r, d or u. Releasing publishes the collected letters for
        /// one frame.
        /// </summary>
        private void UpdateGesture()
        {
            if (mIsGestureActivated)
            {
                // 1回ジェスチャー成功記録したら即座にジェスチャー成功を終了する
                mIsGestureActivated = false;
                // Because this clearing happens at the start of the following UpdateGesture,
                // isGestured and getGesturedCommand report a result only during the frame in which
                // the finger was released.
                mActiveGestureCommand = string.Empty;
            }

            if (mGestureFinger == DISABLE_ID)
            {
                // The first unlocked finger in stay becomes the gesture finger. Fingers claimed by
                // a pinch are skipped through their lock, and a finger on its down frame is not
                // picked yet.
                for (int i = 0; i < MAX_INPUT; i++)
                {
                    if (mTap[i].controlLock)
                    {
                        continue;
                    }

                    // ジェスチャーの始点か
                    if (mTap[i].status == InputStatus.stay)
                    {
                        ResetGesture();

                        mGestureFinger = i;
                        mGestureStartPosition = mTap[i].position;
                        mIsGesture = true;
                        break;
                    }
                }
            }
            else if (mGestureFinger != DISABLE_ID)
            {
                // Locking the tracked finger, through setLock or a pinch, cancels the gesture in
                // progress without publishing anything.
                if (mTap[mGestureFinger].controlLock)
                {
                    // タップ状態ならリセットする
                    ResetGesture();
                    return;
                }

                // ピンチと判定されているフィンガーであれば除外
                if (mIsPinched)
                {
                    if (mPinchFingerA == mGestureFinger ||
                        mPinchFingerB == mGestureFinger)
                    {
                        ResetGesture();
                        return;
                    }
                }

                // 指を離した場合
                if (mTap[mGestureFinger].status == InputStatus.up)
                {
                    // Every release of the tracked finger counts as a success, even one with no
                    // strokes; getGesturedCommand then returns an empty string.
                    mIsGestureActivated = true;
                    mActiveGestureCommand = mGestureCommand;
                    ResetGesture();
                    return;
                }

                Vector2 movement = mTap[mGestureFinger].position - mGestureStartPosition;

                if (movement.magnitude >= mGestureThreshold)
                {
                    // The anchor moves even when the stroke repeats the last direction and is
                    // discarded. A steady drag right of 60 with a threshold of 20 therefore gives
                    // one r, not three.
                    mGestureStartPosition = mTap[mGestureFinger].position;

                    // Ties between |x| and |y| go vertical here, the opposite of the flick test.
                    // Moving right 25, then down 30, then right 22 gives r, d and r, so the
                    // command becomes rdr.
                    if (Mathf.Abs(movement.x) > Mathf.Abs(movement.y))
                    {
                        // 左方向
                        if (movement.x < 0)
                        {
                            if (mLastGesture == GestureStatus.left)
                            {
                                return;
                            }

                            mLastGesture = GestureStatus.left;
                            mGestureCommand = mGestureCommand + "l";
                        }
                        // 右方向
                        else
                        {
                            if (mLastGesture == GestureStatus.right)
                            {
                                return;
                            }

                            mLastGesture = GestureStatus.right;
                            mGestureCommand = mGestureCommand + "r";
                        }
                    }
                    else
                    {
                        // 下方向
                        if (movement.y < 0)
                        {
                            if (mLastGesture == GestureStatus.down)
                            {
                                return;
                            }

                            mLastGesture = GestureStatus.down;
                            mGestureCommand = mGestureCommand + "d";
                        }
                        // 上方向
                        else
                        {
                            if (mLastGesture == GestureStatus.up)
                            {
                                return;
                            }

                            mLastGesture = GestureStatus.up;
                            mGestureCommand = mGestureCommand + "u";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// タッチがあったらtrueを返す
        /// </summary>
        /// <param name="useLockedFinger">ver2.0, Lockがかかっている指でもtrueを返すか否か</param>
        public bool isTouch(bool useLockedFinger = false)
        {
            // True if any counted finger is in down or stay; up does not count, so the release
            // frame already reads as no touch. Locked fingers count only when useLockedFinger is
            // true.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status != InputStatus.disable && mTap[i].status != InputStatus.up)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// フレーム中タッチが行われた状態があったならばtrue
        /// （ボタンに対してアクションするならこっち）
        /// </summary>
        public bool isTouchDown(bool useLockedFinger = false)
        {
            // Only a finger on its first frame of contact qualifies, so this is true for a single
            // frame per press.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status == InputStatus.down)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// インプットタップ情報の配列。操作している自分以外の情報を含まない配列となる
        /// </summary>
        public TapInfo[] getTouches(bool useLockedFinger = false)
        {
            // Adds a TapInfo for each finger in down or stay, in index order, and returns an empty
            // array when there are none.
            List<TapInfo> taps = new List<TapInfo>();

            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status != InputStatus.disable && mTap[i].status != InputStatus.up)
                {
                    TapInfo tap = new TapInfo();
                    tap.position = mTap[i].position;
                    tap.fingerID = i;
                    taps.Add(tap);
                }
            }
            return taps.ToArray();
        }

        
        /// <summary>
        /// 指定したステータスのタッチ情報の配列を返す
        /// </summary>
        public TapInfo[] getTouches(InputStatus stat, bool useLockedFinger = false)
        {
            // Matches the status exactly, so passing up lists fingers on their release frame
            // together with their last touched point.
            List<TapInfo> taps = new List<TapInfo>();

            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status == stat)
                {
                    TapInfo tap = new TapInfo();
                    tap.position = mTap[i].position;
                    tap.fingerID = i;
                    taps.Add(tap);
                }
            }
            return taps.ToArray();

        }

        /// <summary>
        /// 指定したプレイヤーのIDの入力情報(座標)を返す
        /// </summary>
        public Vector2 getTouch(int fingerID)
        {
            // Unknown ids get DEFAULT_POSITION, and so does a known finger in disable, since its
            // position is cleared every frame. On the up frame oldPosition[0] equals position,
            // because UpdateStatus has already copied it there.
            if (!mTap.ContainsKey(fingerID))
            {
                return DEFAULT_POSITION;
            }

            return mTap[fingerID].status == InputStatus.up ?
                    mTap[fingerID].oldPosition[0] : mTap[fingerID].position;
        }

        /// <summary>
        /// 指定したプレイヤーのIDの入力情報(タッチステータス)を返す
        /// </summary>
        public InputStatus getStatus(int fingerID)
        {
            // Ids outside 0 to MAX_INPUT-1 report disable rather than throwing.
            if (!mTap.ContainsKey(fingerID))
            {
                return InputStatus.disable;
            }

            return mTap[fingerID].status;
        }

        /// <summary>
        /// 指定したプレイヤーのIDの入力情報がtrueか否か(タッチ開始情報か)
        /// </summary>
        public bool isDown(int fingerID)
        {
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            return mTap[fingerID].status == InputStatus.down ? true : false;
        }

        /// <summary>
        /// 指定したプレイヤーのIDの入力情報がtrueか否か(タッチ後、指が離れたか)
        /// </summary>
        public bool isUp(int fingerID)
        {
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            return mTap[fingerID].status == InputStatus.up ? true : false;
        }

        /// <summary>
        /// 指定したプレイヤーのIDの入力情報がtrueか否か(タッチ中のステータスか)
        /// </summary>
        public bool isStay(int fingerID)
        {
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            // Counts down as well as stay, so it is true from the first frame of contact until
            // release, but false on the up frame.
            return mTap[fingerID].status == InputStatus.down ||
                mTap[fingerID].status == InputStatus.stay ? true : false;
        }


        /// <summary>
        /// 当たり判定内を指定している指があれば、その指番号を返す
        /// </summary>
        public int getTouchInCollider(Collider2D buttonCollider, LayerMask mask, bool useLockedFinger=false)
        {
            // The touch is converted at the collider's own depth. WorldToScreenPoint puts the
            // collider's distance from the camera in z, and reusing that z places the converted
            // point on the collider's plane, which matters for a perspective camera. OverlapPoint
            // reports one collider at that point, so the match needs that collider to be
            // buttonCollider itself. Returns the lowest matching index.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status != InputStatus.disable &&
                    mTap[i].status != InputStatus.up)
                {
                    Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                    Vector3 tap = mTap[i].position;

                    tap.z = pos.z;
                    tap = mTargetCamera.ScreenToWorldPoint(tap);

                    Vector2 crd;
                    crd.x = tap.x;
                    crd.y = tap.y;

                    Collider2D hit = Physics2D.OverlapPoint(crd, mask);

                    if (object.Equals(hit, buttonCollider))
                    {
                        return i;
                    }
                }
            }

            return DISABLE_ID;
        }

        /// <summary>
        /// ver2.0.0.1, マスクレイヤー指定なしのバージョン
        /// </summary>
        public int getTouchInCollider(Collider2D buttonCollider, bool useLockedFinger = false)
        {
            // Same test as the masked overload, except that OverlapPoint runs without a
            // caller-supplied layer mask.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status != InputStatus.disable &&
                    mTap[i].status != InputStatus.up)
                {
                    Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                    Vector3 tap = mTap[i].position;

                    tap.z = pos.z;
                    tap = mTargetCamera.ScreenToWorldPoint(tap);

                    Vector2 crd;
                    crd.x = tap.x;
                    crd.y = tap.y;

                    Collider2D hit = Physics2D.OverlapPoint(crd);

                    if (object.Equals(hit, buttonCollider))
                    {
                        return i;
                    }
                }
            }

            return DISABLE_ID;
        }

        /// <summary>
        /// 指定したステータスで、当たり判定内を指しているプレイヤーがいるならその番号を返す
        /// </summary>
        public int getTouchInCollider(InputStatus status, Collider2D buttonCollider, LayerMask mask, bool useLockedFinger = false)
        {
            // Filters on an exact status instead of down or stay, so passing up checks the spot
            // where a finger was released. Like every collider and rect query, this needs
            // mTargetCamera to be set.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status == status)
                {
                    Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                    Vector3 tap = mTap[i].position;

                    tap.z = pos.z;
                    tap = mTargetCamera.ScreenToWorldPoint(tap);

                    Vector2 crd;
                    crd.x = tap.x;
                    crd.y = tap.y;

                    Collider2D hit = Physics2D.OverlapPoint(crd, mask);

                    if (object.Equals(hit, buttonCollider))
                    {
                        return i;
                    }
                }
            }

            return DISABLE_ID;

        }

        /// <summary>
        /// Unmasked form of the status overload above; it returns the lowest matching index or
        /// DISABLE_ID.
        /// </summary>
        public int getTouchInCollider(InputStatus status, Collider2D buttonCollider, bool useLockedFinger = false)
        {
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status == status)
                {
                    Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                    Vector3 tap = mTap[i].position;

                    tap.z = pos.z;
                    tap = mTargetCamera.ScreenToWorldPoint(tap);

                    Vector2 crd;
                    crd.x = tap.x;
                    crd.y = tap.y;

                    Collider2D hit = Physics2D.OverlapPoint(crd);

                    if (object.Equals(hit, buttonCollider))
                    {
                        return i;
                    }
                }
            }

            return DISABLE_ID;

        }

        /// <summary>
        /// 指定したプレイヤーに当たり判定内をタッチ判定されているか
        /// </summary>
        public bool isTouchInCollider(int fingerID, Collider2D buttonCollider, LayerMask mask)
        {
            // Per-finger form of getTouchInCollider. It has no useLockedFinger parameter and tests
            // locked fingers too.
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].status != InputStatus.disable &&
                    mTap[fingerID].status != InputStatus.up)
            {
                Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                Vector3 tap = mTap[fingerID].position;

                tap.z = pos.z;
                tap = mTargetCamera.ScreenToWorldPoint(tap);

                Vector2 crd;
                crd.x = tap.x;
                crd.y = tap.y;

                Collider2D hit = Physics2D.OverlapPoint(crd, mask);

                if (object.Equals(hit, buttonCollider))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したプレイヤーに当たり判定内をタッチ判定されているか(レイヤーマスク指定なし)
        /// </summary>
        public bool isTouchInCollider(int fingerID, Collider2D buttonCollider)
        {
            // Same as the masked per-finger test, but OverlapPoint runs without a caller-supplied
            // mask.
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].status != InputStatus.disable &&
                    mTap[fingerID].status != InputStatus.up)
            {
                Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                Vector3 tap = mTap[fingerID].position;

                tap.z = pos.z;
                tap = mTargetCamera.ScreenToWorldPoint(tap);

                Vector2 crd;
                crd.x = tap.x;
                crd.y = tap.y;

                Collider2D hit = Physics2D.OverlapPoint(crd);

                if (object.Equals(hit, buttonCollider))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したステータスで、指定したプレイヤーに当たり判定内をタッチ判定されているか
        /// </summary>
        public bool isTouchInCollider(int fingerID, InputStatus status, Collider2D buttonCollider, LayerMask mask)
        {
            // Requires the exact status, so down catches only the frame of contact and up only the
            // frame of release.
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].status == status)
            {
                Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                Vector3 tap = mTap[fingerID].position;

                tap.z = pos.z;
                tap = mTargetCamera.ScreenToWorldPoint(tap);

                Vector2 crd;
                crd.x = tap.x;
                crd.y = tap.y;

                Collider2D hit = Physics2D.OverlapPoint(crd, mask);

                if (object.Equals(hit, buttonCollider))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したステータスで、指定したプレイヤーに当たり判定内をタッチ判定されているか(レイヤーマスク指定なし)
        /// </summary>
        public bool isTouchInCollider(int fingerID, InputStatus status, Collider2D buttonCollider)
        {
            // Exact-status test without a caller-supplied layer mask; locked fingers are tested as
            // well.
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].status == status)
            {
                Vector3 pos = mTargetCamera.WorldToScreenPoint(buttonCollider.transform.position);
                Vector3 tap = mTap[fingerID].position;

                tap.z = pos.z;
                tap = mTargetCamera.ScreenToWorldPoint(tap);

                Vector2 crd;
                crd.x = tap.x;
                crd.y = tap.y;

                Collider2D hit = Physics2D.OverlapPoint(crd);

                if (object.Equals(hit, buttonCollider))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定した範囲内を指しているプレイヤーがいるならその番号を返す
        /// </summary>
        public int getTouchInRect(Rect field, bool useLockedFinger = false)
        {
            // field is in world units and is tested on x and y only. isTouchInRect converts the
            // touch with ScreenToWorldPoint at z zero, unlike the collider queries, which use the
            // collider's depth.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status != InputStatus.disable &&
                    mTap[i].status != InputStatus.up &&
                    isTouchInRect(i,field))
                {
                    return i;
                }
            }

            return DISABLE_ID;

        }

        /// <summary>
        /// 指定したステータスで指定した範囲内を指しているプレイヤーがいるならその番号を返す
        /// </summary>
        public int getTouchInRect(Rect field, InputStatus status, bool useLockedFinger = false)
        {
            // The status check is repeated inside isTouchInRect, so the result depends only on the
            // status and the area, with locked fingers filtered here.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (!useLockedFinger && mTap[i].controlLock)
                {
                    continue;
                }

                if (mTap[i].status == status &&
                    isTouchInRect(i, status, field))
                {
                    return i;
                }
            }

            return DISABLE_ID;
        }

        /// <summary>
        /// 指定したプレイヤーが指定した範囲をタッチしているか
        /// </summary>
        public bool isTouchInRect(int fingerID, Rect field)
        {
            // Ignores controlLock; only the getTouchInRect overloads filter locked fingers.
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].status == InputStatus.disable || mTap[fingerID].status == InputStatus.up)
            {
                return false;
            }

            if (!field.Contains(
                mTargetCamera.ScreenToWorldPoint(mTap[fingerID].position)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定したプレイヤーが、指定した範囲とステータスでタッチしているか
        /// </summary>
        public bool isTouchInRect(int fingerID, InputStatus status, Rect field)
        {
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].status != status)
            {
                return false;
            }

            if (!field.Contains(
                mTargetCamera.ScreenToWorldPoint(mTap[fingerID].position)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フレーム中でフリック判定があればTrueを返す
        /// </summary>
        public bool isFlicked()
        {
            // True only in the frame in which some finger was released fast enough, because
            // ResetValues clears it first thing each frame.
            return mIsFlicked;
        }

        /// <summary>
        /// 指定したプレイヤーがフリック情報を持っていれば返す
        /// </summary>
        public bool isFlicked(int fingerID)
        {
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].flickStatus != FlickStatus.none)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定した範囲にフリックしている指があればTrueを返す
        /// </summary>
        public bool isFlickedInRect(Rect field, bool intersectAtStart = true, bool intersectAtEnd = false)
        {
            // Delegates to the per-finger overload for each index and stops at the first match;
            // locks are not considered.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (isFlickedInRect(field, i, intersectAtStart, intersectAtEnd))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したプレイヤーが指定した範囲でフリックしていればtrue
        /// </summary>
        public bool isFlickedInRect(Rect field, int fingerID, bool intersectAtStart = true, bool intersectAtEnd = false)
        {
            // By default a flick must have started inside field, judged by startPosition, and may
            // end anywhere. With both flags false, any flick passes. Both points are converted at
            // z zero, like the other rect queries.
            if (!mTap.ContainsKey(fingerID))
            {
                return false;
            }

            if (mTap[fingerID].flickStatus == FlickStatus.none)
            {
                return false;
            }

            if (intersectAtStart && !field.Contains(
                mTargetCamera.ScreenToWorldPoint(mTap[fingerID].startPosition)))
            {
                return false;
            }

            if (intersectAtEnd && !field.Contains(
                mTargetCamera.ScreenToWorldPoint(mTap[fingerID].position)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フレーム中にフリックしている場合、フリックの状態を返す
        /// </summary>
        public FlickStatus getFlick()
        {
            // When several fingers flick in the same frame, the lowest index wins.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (mTap[i].flickStatus != FlickStatus.none)
                {
                    return mTap[i].flickStatus;
                }
            }

            return FlickStatus.none;
        }

        /// <summary>
        /// 指定したプレイヤーがフリックしている場合、フリックの状態を返す
        /// </summary>
        public FlickStatus getFlick(int fingerID)
        {
            if (!mTap.ContainsKey(fingerID))
            {
                return FlickStatus.none;
            }

            return mTap[fingerID].flickStatus;
        }

        /// <summary>
        /// 指定した範囲で、フリックしているプレイヤーがいればそのID
        /// </summary>
        public int getFlickedInRect(Rect field, bool intersectAtStart = true, bool intersectAtEnd = false)
        {
            // Same search as isFlickedInRect without a finger id, but it returns the first
            // matching index, or DISABLE_ID.
            for (int i = 0; i < MAX_INPUT; i++)
            {
                if (isFlickedInRect(field, i, intersectAtStart, intersectAtEnd))
                {
                    return i;
                }
            }

            return DISABLE_ID;
        }

        /// <summary>
        /// 指定したプレイヤーのスワイプ情報を返す
        /// </summary>
        public Vector2 getFrameSwipe(int fingerID)
        {
            // Returns zero for disable and down, so the first frame of contact never reports
            // movement. Otherwise it returns the swipe computed in ResetValues, which trails the
            // touch by one frame.
            if (!mTap.ContainsKey(fingerID))
            {
                return Vector2.zero;
            }

            if (mTap[fingerID].status == InputStatus.disable ||
                mTap[fingerID].status == InputStatus.down)
            {
                return Vector2.zero;
            }
            return mTap[fingerID].swipe;
        }

        /// <summary>
        /// 指定したプレイヤーの移動情報を返す
        /// </summary>
        public Vector2 getSwipe(int fingerID)
        {
            // Total displacement since first contact. On the up frame position holds the last
            // touched point, so the whole drag is still available at release.
            if (!mTap.ContainsKey(fingerID))
            {
                return Vector2.zero;
            }

            if (mTap[fingerID].status == InputStatus.disable ||
                mTap[fingerID].status == InputStatus.down)
            {
                return Vector2.zero;
            }

            return mTap[fingerID].position - mTap[fingerID].startPosition;
        }

        /// <summary>
        /// ver2.0, ボタンタッチ時タッチをロックする
        /// </summary>
        /// <param name="fingerID">ロックをかけるプレイヤー</param>
        /// <param name="flag">かけるならTrue,解除するならfalse</param>
        public void setLock(int fingerID, bool flag)
        {
            // Unknown ids are ignored. A lock set here clears by itself when the finger reaches
            // disable or starts a new down, so it need not be undone after release.
            if (!mTap.ContainsKey(fingerID))
            {
                return;
            }

            mTap[fingerID].controlLock = flag;
        }

        /// <summary>
        /// 現在ピンチしている場合、その値を返す
        /// </summary>
        public float getPinch()
        {
            // Change in the gap between the pinching fingers for this frame, in screen pixels.
            return mPinchDistance;
        }

        /// <summary>
        /// フレーム中にジェスチャーが成功した場合、trueを返す
        /// </summary>
        public bool isGestured()
        {
            // Set on the release frame of a tracked finger and cleared at the start of the next
            // UpdateGesture.
            return mIsGestureActivated;
        }

        /// <summary>
        /// ジェスチャー中
        /// </summary>
        public bool isGesturing()
        {
            // True from the moment a finger is picked until its gesture ends through release, a
            // lock or a pinch.
            return mIsGesture;
        }

        /// <summary>
        /// ジェスチャーの結果を返す
        /// </summary>
        public string getGesturedCommand()
        {
            // Letters published on the last release; empty on every other frame.
            return mActiveGestureCommand;
        }

        /// <summary>
        /// 現在ジェスチャー中の結果を返す
        /// </summary>
        public string getGesturingCommand()
        {
            // Letters gathered so far by the finger being tracked; ResetGesture empties them.
            return mGestureCommand;
        }

        /// <summary>
        /// カメラを変更する
        /// </summary>
        /// <returns>成功したらTrue,失敗したらFalse</returns>
        public bool setTargetCamera(Camera target)
        {
            // null is rejected and the current camera is kept. ResetValues still falls back to
            // Camera.main whenever the stored reference becomes null.
            if (target != null)
            {
                mTargetCamera = target;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 変更しているカメラを返す
        /// </summary>
        public Camera getTargetCamera()
        {
            return mTargetCamera;
        }
    }
}
