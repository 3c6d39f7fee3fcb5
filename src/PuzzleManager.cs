/*
 * Lays out a ring of draggable balls on a circle, scrambles them, tracks the player's swaps and
 * decides when the drawn loop counts as solved. Two pooled arrays run side by side: mPointArray
 * holds balls by their fixed ID and mPosDataArray holds slots by position. Each ball's PosID names
 * its slot, and each slot's Point names its ball, so every swap must update both links. A round
 * runs in this order: SleepAllMagicCircle, then CreateMagicCircle, then either SetPlacementData or
 * Shuffle, and then InputLastQuestion, which saves the layout that Undo and ResetLastAnswer
 * restore. During play, ChangePointInGame swaps balls, CheckClear uses IsClear or IsIslandClear to
 * enter the CLEAR state, and Update redraws or fades the closed line each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cynotor
{
    /// <summary>
    /// 魔法陣パズルのマネージャ
    /// </summary>
    public class PuzzleManager : IMonoSingleton<PuzzleManager>
    {
        /// <summary>魔法陣点プレハブ</summary>
        [Header("魔法陣の点")]
        public GameObject MagicCirclePointPrefab;
        /// <summary>魔法陣場所情報プレハブ</summary>
        [Header("魔法陣の場所情報")]
        public GameObject PointPosPrefab;
        /// <summary>魔法陣線プレハブ</summary>
        [Header("魔法陣の線")]
        public GameObject LinePrefab;
        /// <summary>魔法陣のエフェクト</summary>
        [Header("魔法陣のエフェクト")]
        public GameObject[] MagicEffect;
        /// <summary>魔法陣の半径</summary>
        [Header("魔法陣の半径")]
        public float Radius = 1.0f;
        /// <summary>最初の点の数</summary>
        [Header("魔法陣の初期配置数")]
        public int StartPointNum = 5;
        /// <summary>MagicCirclePointの大きさの倍率</summary>
        [Header("魔法陣の点の大きさ")]
        public float MagicCirclePointRate = 0.5f;
        /// <summary>出現ディレイ</summary>
        [Header("出現ディレイ")]
        public float ApperaDelayTime = 0.2f;
        /// <summary>開始ディレイレイト</summary>
        [Header("開始ディレイレイト")]
        public float StartDelayRate = 4.0f;
        /// <summary>初めの配置</summary>
        [Header("エンドレス初めの形")]
        public PuzzlePlacementData StartPlacementData;
        /// <summary>MagicEffectを固定するため</summary>
        [Header("--MagicEffectDebug--")]
        public bool IsMagicEffectDebug;
        /// <summary>固定するMagicEffect</summary>
        [Header("開始ディレイレイト")]
        public eMagic FixMagicEfffect;

        /// <summary>MagicEffectの種類</summary>
        eMagic mMagicKind;
        /// <summary>最小生成数</summary>
        const int MIN_POINT = 4; // 最小の生成数
        /// <summary>最大生成数</summary>
        const int MAX_POINT = 15; // 最大の生成数
        /// <summary>移動できるGuideLineの最大値</summary>
        const int MAX_GUIDE_LINE = 4;
        /// <summary>成功の判定を見る頂点数</summary>
        const int MAX_CHECK_TRI = 3;
        /// <summary>リザルト時のDragCount</summary>
        const int MAX_REST_DRAG = 999;
        /// <summary>リザルト時のDragCount</summary>
        const int MIN_REST_DRAG = -999;
        /// <summary>リザルトでのオフセット</summary>
        const int PAGE_RESULT_OFFSET = -1;
        /// <summary>最大ページ</summary>
        const int MAX_PAGE = 1000;
        /// <summary>魔法陣の現在の状態</summary>
        private eMagicCircleState mState = eMagicCircleState.START; // 状態
        /// <summary>魔法陣の点</summary>
        private MagicCirclePoint[] mPointArray;
        /// <summary>魔法陣線</summary>
        private MeshStraightLineRender mLine;
        /// <summary>魔法陣線コントロール</summary>
        private LineMaterialControl mLineControl;
        /// <summary>魔法陣条数配置</summary>
        private PointPosData[] mPosDataArray;
        /// <summary>隠し場所</summary>
        private Vector3 mDeadPos = new Vector3(0.0f, 20.0f, 0.0f);// 画面上に現れるのを防ぐため
        /// <summary>魔法陣の中心</summary>
        private Vector3 mCenterPos = new Vector3(0.0f, -1.45f, 0.0f); // 魔法陣の中心
        /// <summary>過去のパターン入れ</summary>
        private List<SaveMagicCirclePoint> mOldMagicCirclePoint = new List<SaveMagicCirclePoint>();
        /// <summary>クリアデータ</summary>
        private PuzzlePlacementData mClearData; // クリアデータ
        /// <summary>バグ時に表示する前回の問題</summary>
        private List<int> mLastQuestionPoint = new List<int>();
        /// <summary>ステージ状況の管理マネージャ</summary>
        private StatePuzzle mStatePuzzle;
        /// <summary>バグ時の変更点</summary>
        private Vector2 mOldChangePoint = Vector2.zero;
        /// <summary>次のステージに進むフラグ</summary>
        private bool mIsNextStage;
        /// <summary>MagicEffectのAnimator</summary>
        private Animator[] mMagicAnimArray;
        /// <summary>線が消えるフラグ</summary>
        private bool mIsLineClear; // 線が消えるフラグ
        /// <summary>ドラッグ回数</summary>
        private int mDragCount; // ドラッグカウント
        /// <summary>レベルごとのドラッグ回数</summary>
        private int mLevelDragCount; // レベルごとのドラッグ回数
        /// <summary>現在のレベル</summary>
        private int mLevel; // 現在のレベル
        /// <summary>現在のスコア</summary>
        private int mScore; // 現在のスコア
        /// <summary>現在の頂点数</summary>
        private int mCurrentPoint; // 現在の頂点数
        /// <summary>フェアリーを消すかのフラグ</summary>
        private bool mIsDeleteFairy = true;
        /// <summary>線が消えた時の演出変数</summary>
        private float mLineClearCurrentTime;
        /// <summary>線が消えた時の演出変数</summary>
        private float mLineClearTime = 0.5f;

        /// <summary>
        /// Builds MAX_POINT balls and slots once and reuses them for every circle size from 4 to
        /// 15. Only the first mCurrentPoint entries of each array take part in a round.
        /// </summary>
        private void Awake()
        {
            mPointArray = new MagicCirclePoint[MAX_POINT];
            mPosDataArray = new PointPosData[MAX_POINT];
            mMagicAnimArray = new Animator[(int)eMagic.ENUM_MAX];

            // The scene's StatePuzzle is read later by Undo, to allow one more undo on the
            // last-answer result screen.
            mStatePuzzle = FindObjectOfType<StatePuzzle>();

            // Until CreateMagicCircle runs, loops bounded by mCurrentPoint cover 4 entries.
            mCurrentPoint = MIN_POINT;
            for (int i = 0; i < MAX_POINT; ++i)
            {
                // Instantiate
                GameObject point = Instantiate(MagicCirclePointPrefab); // Instantiate
                point.transform.parent = transform; // [Hierarchy] PuzzleManagerを親にする
                point.transform.position = mDeadPos; //　始まるまでは見えない位置
                point.transform.localScale *= MagicCirclePointRate; // 大きさを設定
                mPointArray[i] = point.GetComponent<MagicCirclePoint>(); //ポイントをセット
                // ID is the ball's fixed identity and its vertex index in the line. PosID starts
                // equal to it and changes as balls trade slots.
                mPointArray[i].ID = i;
                mPointArray[i].PosID = i;
                // Balls take no clicks; the slots' colliders are switched on in CreateMagicCircle.
                mPointArray[i].IsCollider(false);

                GameObject pointPos = Instantiate(PointPosPrefab); // Instantiate
                pointPos.transform.parent = transform; // [Hierarchy] PuzzleManagerを親にする
                pointPos.transform.position = mDeadPos; //　始まるまでは見えない位置
                pointPos.transform.localScale *= MagicCirclePointRate; // 大きさを設定
                mPosDataArray[i] = pointPos.GetComponent<PointPosData>();
                mPosDataArray[i].ID = i;
            }

            // Makes one effect instance per eMagic value, taken from MagicEffect[i], so
            // MagicEffect needs at least ENUM_MAX entries. PlayMagicEffect indexes the Animators
            // by enum value.
            for (int i = 0; i < (int)eMagic.ENUM_MAX; ++i)
            {
                GameObject magicEffect = Instantiate(MagicEffect[i]);
                magicEffect.transform.parent = transform;
                magicEffect.transform.position = mCenterPos;
                mMagicAnimArray[i] = magicEffect.GetComponent<Animator>();
            }

            // The line object sits at the world origin. Its vertices are filled in by
            // CreateMagicCircle and LineUpdate.
            GameObject line = Instantiate(LinePrefab); // Instantiate
            line.transform.parent = transform; // [Hierarchy] PuzzleManagerを親にする
            Vector3 lineCenterPos = Vector3.zero;
            lineCenterPos.z = 0.0f;
            line.transform.position = lineCenterPos; // 座標を設定
            mLine = line.GetComponent<MeshStraightLineRender>();
            mLineControl = line.GetComponent<LineMaterialControl>();
        }

        /// <summary>
        /// The line is redrawn only in WAIT, DRAG and CLEAR; START and END leave it alone. WAIT is
        /// the enum's zero value, so mState is explicitly initialised to START.
        /// </summary>
        private void Update()
        {
            switch (mState)
            {
                case eMagicCircleState.START:
                    break;
                case eMagicCircleState.WAIT:
                    LineUpdate();
                    break;
                case eMagicCircleState.DRAG:
                    LineUpdate();
                    break;
                case eMagicCircleState.CLEAR:
                    LineUpdate();
                    break;
                case eMagicCircleState.END:
                    break;
                default:
                    Debug.LogError("PuzzleManager:不適切な状態です。");
                    break;
            }
        }

        /// <summary>
        /// ラインの更新
        /// </summary>
        private void LineUpdate()
        {
            // Vertex i follows ball i in ID order, not slot order, and vertex N repeats ball 0 to
            // close the loop. With 5 balls, vertices 0 to 4 are balls 0 to 4 and vertex 5 is ball
            // 0 again. After swaps the loop crosses itself, and it is a plain polygon again only
            // when the balls sit in consecutive slots.
            for (int i = 0; i < mCurrentPoint + 1; ++i)
            {
                if (i < mCurrentPoint) mLine.SetPosition(i, mPointArray[i].transform.position, true);
                if (i == mCurrentPoint)
                {
                    mLine.SetPosition(i, mPointArray[0].transform.position, true);
                }
            }
            // Fades the line after AllDeleteAnimation. The countdown starts at mLineClearTime (0.5
            // s), and alpha is the share of time left: with 0.25 s left, alpha is 0.5. The value
            // is clamped so it never goes negative.
            if (mIsLineClear)
            {
                if (mLineClearCurrentTime > 0.0f)
                {
                    mLineClearCurrentTime -= Time.deltaTime;
                    float rate = mLineClearCurrentTime / mLineClearTime;
                    if (rate < 0.0f)
                    {
                        rate = 0.0f;
                    }
                    mLineControl.SetAlpha(rate);
                }
                else
                {
                    // After the fade ends, END stops later redraws and every vertex is parked at
                    // mDeadPos, off screen.
                    mState = eMagicCircleState.END;
                    mIsLineClear = false;
                    for (int i = 0; i < mCurrentPoint + 1; ++i)
                    {
                        mLine.SetPosition(i, mDeadPos, true);
                        if (i == mCurrentPoint)
                        {
                            mLine.SetPosition(i, mDeadPos, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 魔方陣生成
        /// </summary>
        private void CreateMagicCircle(int num = MIN_POINT)
        {
            // A count outside 4 to 15 logs an error and leaves the previous circle and state
            // untouched.
            if (num < MIN_POINT || num > MAX_POINT)
            {
                Debug.LogError("生成：頂点数が間違っています");
                return;
            }
            mCurrentPoint = num;
            DebugLogManager.I.AddLog(mCurrentPoint + "角形生成");

            // 座標計算
            mState = eMagicCircleState.WAIT;
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                Vector3 pos = Vector3.zero;
                float PI = Mathf.PI;
                // Starting at PI/2 puts slot 0 at the top, and later slots step counterclockwise
                // by 2π/N. With N=4, Radius 1 and center (0,-1.45), slots 0 to 3 land at
                // (0,-0.45), (-1,-1.45), (0,-2.45) and (1,-1.45).
                float startAngle = PI / 2.0f;

                pos.x = mCenterPos.x + Radius * Mathf.Cos(startAngle + (2.0f * PI / mCurrentPoint) * i);
                pos.y = mCenterPos.y + Radius * Mathf.Sin(startAngle + (2.0f * PI / mCurrentPoint) * i);

                //座標Set
                mPointArray[i].transform.position = pos;
                // Resets the links so ball i sits in slot i, which is the solved layout that
                // Shuffle scrambles from.
                mPointArray[i].PosID = i;
                mPointArray[i].IsCollider(false);

                //ポジション
                mPosDataArray[i].Pos = pos;
                mPosDataArray[i].transform.position = pos;
                mPosDataArray[i].Point = mPointArray[i];
                // Slots, not balls, receive input, and their hit radius is set from the point
                // count.
                mPosDataArray[i].IsCollider(true);
                mPosDataArray[i].ChangeColliderRadius(mCurrentPoint);
            }

            //Linerendererの開始
            mLine.SetVertexCount(mCurrentPoint + 1);
            for (int i = 0; i < mCurrentPoint + 1; ++i)
            {
                if (i < mCurrentPoint) mLine.SetPosition(i, mPointArray[i].transform.position, false);
                if (i >= mCurrentPoint)
                {
                    mLine.SetPosition(i, mPointArray[0].transform.position, false);
                }
            }
            mLine.RefreshAll();
            mLineControl.ResetColor();
        }

        /// <summary>
        /// 二つのポジションデータの入れ替え
        /// </summary>
        private void ChangePoint(int index1, int index2)
        {
            //番号を入れ替え
            int tmp = mPosDataArray[index1].Point.PosID;
            // Swaps the PosIDs of the balls in the two slots, then swaps which ball each slot
            // holds, so every ball's PosID still equals its slot's index. Transforms are not moved
            // here: ChangePointInGame animates them and AdjustPosition snaps them.
            mPosDataArray[index1].Point.PosID = mPosDataArray[index2].Point.PosID;
            mPosDataArray[index2].Point.PosID = tmp;

            //座標を入れ替え
            MagicCirclePoint magic = mPosDataArray[index1].Point;
            mPosDataArray[index1].Point = mPosDataArray[index2].Point;
            mPosDataArray[index2].Point = magic;
        }

        /// <summary>
        /// 二つの仮ポジションデータの入れ替え
        /// </summary>
        private void TmpChangePoint(int index1, int index2)
        {
            //番号を入れ替え
            int tmp = mPosDataArray[index1].Point.PosID;
            // Performs the same two-way swap as ChangePoint. Shuffle uses it for a trial layout
            // that CleanPoint later resets, and CheckOneShot uses it while probing the layout.
            mPosDataArray[index1].Point.PosID = mPosDataArray[index2].Point.PosID;
            mPosDataArray[index2].Point.PosID = tmp;

            //座標を入れ替え
            MagicCirclePoint magic = mPosDataArray[index1].Point;
            mPosDataArray[index1].Point = mPosDataArray[index2].Point;
            mPosDataArray[index2].Point = magic;
        }

        /// <summary>
        /// 前回の答えの格納
        /// </summary>
        private void InputLastQuestion()
        {
            // Stores the ball ID held by each slot. If slots 0 to 3 hold balls 0, 2, 1 and 3, the
            // list becomes [0,2,1,3], which CreateLastAnswer replays.
            mLastQuestionPoint.Clear();
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mLastQuestionPoint.Add(mPosDataArray[i].Point.ID);
            }
        }

        /// <summary>
        /// クリアしているか
        /// </summary>
        private bool IsClear()
        {
            // Walks balls in ID order and requires every step between consecutive balls' slots to
            // be the same +1 or -1, with wrap-around. With N=4, PosIDs [1,2,3,0] pass: each step
            // is +1, and slot 3 is shifted to -1 before the 3→0 step. PosIDs [0,3,2,1] pass with
            // steps of -1. PosIDs [0,2,1,3] fail at once because the first step is 2.
            int diff = 0;
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                // Ball 0 has no predecessor, so the loop starts comparing at ball 1.
                if (i == 0)
                {
                    continue;
                }
                else if (i == 1)
                {
                    // １つ前
                    int beforePos = mPointArray[i - 1].PosID;
                    // These two cases wrap the first step: 0→N-1 turns into a step of -1, and
                    // N-1→0 into a step of +1.
                    if (mPointArray[i].PosID == mCurrentPoint - 1)
                    {
                        if (beforePos == 0)
                        {
                            beforePos = mCurrentPoint;
                        }
                    }
                    else if (mPointArray[i].PosID == 0 && beforePos == mCurrentPoint - 1)
                    {
                        beforePos = -1;
                    }

                    diff = mPointArray[i].PosID - beforePos;
                    if (diff > 0)
                    {
                        if (beforePos == mCurrentPoint - 1)
                        {
                            beforePos = -1;
                        }
                    }
                    else
                    {
                        if (beforePos == 0)
                        {
                            beforePos = mCurrentPoint;
                        }
                    }

                    diff = mPointArray[i].PosID - beforePos;

                    // The first step fixes the direction in diff, and any jump of more than one
                    // slot fails the check.
                    if (diff > 1 || diff < -1)
                    {
                        return false;
                    }
                }
                else
                {
                    // １つ前
                    int beforePos = mPointArray[i - 1].PosID;
                    // Using the direction from ball 1, the previous slot is moved across the wrap,
                    // so a step such as N-1→0 measures +1.
                    if (diff > 0)
                    {
                        if (beforePos == mCurrentPoint - 1)
                        {
                            beforePos = -1;
                        }
                    }
                    else
                    {
                        if (beforePos == 0)
                        {
                            beforePos = mCurrentPoint;
                        }
                    }

                    // 現在の位置
                    int nowPos = mPointArray[i].PosID;

                    // 現在の－１との差
                    int nowDif = nowPos - beforePos;

                    if (nowDif != diff)
                    {
                        return false;
                    }
                }
            }

            // 全部同じならクリア
            return true;
        }

        /// <summary>
        /// Matches the board against mClearData, which SetClearData must set first. Reading starts
        /// at the ball in slot 0 and moves through ball IDs forwards and then backwards, so either
        /// direction can succeed. A count mismatch is only logged, and both loops still read
        /// PlaceList up to index mCurrentPoint-1.
        /// </summary>
        private bool IsIslandClear()
        {
            int zeroID = mPosDataArray[0].Point.ID;
            if (mCurrentPoint != mClearData.PlaceList.Count)
            {
                DebugLogManager.I.AddError("正解と頂点数が違います");
            }

            bool isMatch = false;
            bool isMismatch = false;
            // 順回転
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                // Example with N=4: if slot 0 holds ball 2, the forward pass checks balls 2, 3, 0
                // and 1 against PlaceList[0..3], and the backward pass checks balls 2, 1, 0 and 3.
                int ballID = zeroID + i;
                if (ballID > mCurrentPoint - 1)
                {
                    ballID -= mCurrentPoint;
                }

                if (mPointArray[ballID].PosID != mClearData.PlaceList[i])
                {
                    isMismatch = true;
                    break;
                }
            }

            if (!isMismatch)
            {
                isMatch = true;
            }

            isMismatch = false;
            // 左回転
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                int ballID = zeroID - i;
                if (ballID < 0)
                {
                    ballID += mCurrentPoint;
                }

                if (mPointArray[ballID].PosID != mClearData.PlaceList[i])
                {
                    isMismatch = true;
                    break;
                }
            }

            if (!isMismatch)
            {
                isMatch = true;
            }

            return isMatch;
        }

        /// <summary>
        /// 魔方陣の球体をいつものに戻す
        /// </summary>
        private void CleanPoint()
        {
            // Restores the links so ball i is in slot i without moving any transform. This undoes
            // the trial swaps in Shuffle.
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPointArray[i].PosID = i;
                mPosDataArray[i].Point = mPointArray[i];
            }
        }

        /// <summary>
        /// 方向の取得
        /// </summary>
        /// <returns>方向</returns>
        private float GetAngele(Vector3 pos1, Vector3 pos2)
        {
            // Atan2 is given (dx, dy), so the angle is measured from +Y toward +X, in the range -π
            // to π.
            return Mathf.Atan2(pos2.x - pos1.x, pos2.y - pos1.y);
        }

        //ゲーム中の変更処理
        /// <summary>
        /// ポイントの変化
        /// </summary>
        public void ChangePointInGame(int index1, int index2)
        {
            // Counts one move for GetRestDragCount and stops the sparkle on all balls.
            mDragCount++;
            AllPointEndLightAnimation();

            // Both SetMove calls read the slot links before ChangePoint swaps them, so each ball
            // glides over 0.2 toward the other slot's position.
            mPosDataArray[index1].Point.SetMove(mPosDataArray[index2].transform.position, 0.2f);
            mPosDataArray[index2].Point.SetMove(mPosDataArray[index1].transform.position, 0.2f);

            // 切り替えポイント
            mOldChangePoint.x = index1;
            mOldChangePoint.y = index2;

            ChangePoint(index1, index2);
            if (mIsDeleteFairy)
            {
                // Only when mIsDeleteFairy is set (the default) does each move remove one fairy.
                FairyManager.instance.DeleteFairy();
            }
        }

        /// <summary>
        /// 古いストアデータの初期化
        /// </summary>
        public void CleanSaveMagicPoint()
        {
            // Empties the shape history that Shuffle uses to avoid repeating a scrambled shape.
            for (int i = 0; i < mOldMagicCirclePoint.Count; ++i)
            {
                mOldMagicCirclePoint[i].DifArray.Clear();
            }
            mOldMagicCirclePoint.Clear();
        }

        /// <summary>
        /// ポールの位置をポジションデータによって動かす
        /// </summary>
        public void AdjustPosition(bool force = false)
        {
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                // Balls being dragged or already moving are left alone unless force is set, so
                // a snap does not cut off an animation in progress.
                if ((!mPosDataArray[i].Point.IsDrag && !mPosDataArray[i].Point.IsMove) || force)
                {
                    mPosDataArray[i].Point.transform.position = mPosDataArray[i].transform.position;
                }
            }

            // Redraws the line straight away so it matches the snapped balls, without waiting for
            // the next Update.
            LineUpdate();
            AllPointEndLightAnimation();
        }

        /// <summary>
        /// シャッフル
        /// </summary>
        public void Shuffle(int swapCount = 3)
        {
            // Zero swaps returns at once, leaving the solved layout from CreateMagicCircle in
            // place and mDragCount unchanged.
            if (swapCount == 0)
            {
                return;
            }

            // 方向Setの初期化
            List<float> chkSetAngle = new List<float>();
            chkSetAngle.Clear();

            // add選ぶ、先ほど選んだのは選ばない
            List<Vector2> swapPairs = new List<Vector2>();
            swapPairs.Clear();

            // 乱数の取得
            for (int i = 0; i < swapCount; ++i)
            {
                // ランダム
                int first = UnityEngine.Random.Range(0, mCurrentPoint);
                // Picks two distinct slots and orders them so first < second. If they are equal,
                // i-- makes this draw not count.
                int second = UnityEngine.Random.Range(0, mCurrentPoint);

                // 同じ時はやり直し
                if (first == second)
                {
                    i--;
                    continue;
                }

                // first 0番目
                if (first > second)
                {
                    int tmpID = first;
                    first = second;
                    second = tmpID;
                }

                // y, x
                float angle = GetAngele(mPosDataArray[first].transform.position, mPosDataArray[second].transform.position);
                // Adding π and taking the result modulo π folds the angle into 0 to π, so a chord
                // and its reverse, or two parallel chords, get the same value. For example, -π/2
                // and π/2 both become π/2.
                angle += Mathf.PI;
                angle %= Mathf.PI;

                // 同じ方向だった場合やり直し
                bool isSameAngle = false;
                for (int j = 0; j < chkSetAngle.Count; ++j)
                {
                    // A chord whose direction is within 0.1 rad of one already chosen is drawn
                    // again, so no two swaps in one shuffle are parallel.
                    if (chkSetAngle[j] > angle - 0.1f && chkSetAngle[j] < angle + 0.1f)
                    {
                        isSameAngle = true;
                    }
                }

                if (isSameAngle)
                {
                    i--;
                    continue;
                }

                // 向いてる方向を保存
                chkSetAngle.Add(angle);

                // 2つの要素を用意
                swapPairs.Add(new Vector2(first, second));
            }

            // 仮で交換後の座標妥当かを見て、二つ消えないかもチェック
            List<int> seenSlots = new List<int>();
            seenSlots.Clear();

            // 生存カウント用
            int repeatCount = 0;

            // ちゃんとランダムかのチェック
            for (int i = 0; i < swapPairs.Count; ++i)
            {
                bool isNew = true;
                int slot = (int)swapPairs[i].x;
                for (int j = 0; j < seenSlots.Count; ++j)
                {
                    if (seenSlots[j] == slot)
                    {
                        seenSlots.RemoveAt(j);
                        repeatCount++;
                        isNew = false;
                    }
                }
                if (isNew)
                {
                    seenSlots.Add(slot);
                }

                isNew = true;
                slot = (int)swapPairs[i].y;
                for (int j = 0; j < seenSlots.Count; ++j)
                {
                    if (seenSlots[j] == slot)
                    {
                        seenSlots.RemoveAt(j);
                        repeatCount++;
                        isNew = false;
                    }
                }
                if (isNew)
                {
                    seenSlots.Add(slot);
                }
            }

            // 二つ一致があったらかつ、3つ消失してない
            if (repeatCount >= 3)
            {
                Shuffle(swapCount);
                return;
            }
            else if (repeatCount >= 2)
            {
                // With exactly two shared slots, the draw is rejected if any swap joins slots that
                // are neighbours on the circle.
                bool hasNeighbourSwap = false;
                for (int i = 0; i < swapPairs.Count; ++i)
                {
                    int dif = DifMin((int)swapPairs[i].x, (int)swapPairs[i].y);
                    if (dif == 1)
                    {
                        hasNeighbourSwap = true;
                    }
                }
                if (hasNeighbourSwap)
                {
                    Shuffle(swapCount);
                    return;
                }
            }

            // Hexagon-only filter. A draw where every swap joins non-neighbouring slots is
            // rejected, and so is one where exactly two slots are repeated. Here repeats are
            // counted without removing them from seenSlots.
            if (mCurrentPoint == 6)
            {
                int counter = 0;
                for (int i = 0; i < swapPairs.Count; ++i)
                {
                    int dif = DifMin((int)swapPairs[i].x, (int)swapPairs[i].y);
                    if (dif >= 2)
                    {
                        counter++;
                    }
                }
                if (counter == swapPairs.Count)
                {
                    Shuffle(swapCount);
                    return;
                }

                // 6角形で専用処理
                seenSlots.Clear();
                repeatCount = 0;

                // ちゃんとランダムかのチェック
                for (int i = 0; i < swapPairs.Count; ++i)
                {
                    bool isNew = true;
                    int slot = (int)swapPairs[i].x;
                    for (int j = 0; j < seenSlots.Count; ++j)
                    {
                        if (seenSlots[j] == slot)
                        {
                            repeatCount++;
                            isNew = false;
                        }
                    }
                    if (isNew)
                    {
                        seenSlots.Add(slot);
                    }

                    isNew = true;
                    slot = (int)swapPairs[i].y;
                    for (int j = 0; j < seenSlots.Count; ++j)
                    {
                        if (seenSlots[j] == slot)
                        {
                            repeatCount++;
                            isNew = false;
                        }
                    }
                    if (isNew)
                    {
                        seenSlots.Add(slot);
                    }
                }
                if (repeatCount == 2)
                {
                    Shuffle(swapCount);
                    return;
                }
            }

            // 仮で座標を交換
            for (int i = 0; i < swapPairs.Count; ++i)
            {
                // Applies the swaps on a trial basis so the resulting shape can be measured before
                // it is committed.
                TmpChangePoint((int)swapPairs[i].x, (int)swapPairs[i].y);
            }

            // 同じ順序にならない様にする
            SaveMagicCirclePoint magicPoint = new SaveMagicCirclePoint();
            // For each ball, records the circular slot distance to the next ball by ID, wrapping
            // from the last ball back to ball 0, and sorts the list. The solved square gives
            // [1,1,1,1], and layouts that differ only by rotation or relabelling give the same
            // list.
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                int idNow = i + 1;
                if (i == mCurrentPoint - 1)
                {
                    idNow = 0;
                }
                int dif = DifMin(mPointArray[i].PosID, mPointArray[idNow].PosID);
                magicPoint.DifArray.Add(dif);
            }
            magicPoint.DifArray.Sort();

            bool isNewShape = true;
            for (int i = 0; i < mOldMagicCirclePoint.Count; ++i)
            {
                bool isDifferent = false;
                for (int j = 0; j < mOldMagicCirclePoint[i].DifArray.Count; ++j)
                {
                    // A stored shape that equals the new one at every index of the stored list
                    // marks the new shape as already used.
                    if (mOldMagicCirclePoint[i].DifArray[j] != magicPoint.DifArray[j])
                    {
                        isDifferent = true;
                    }
                }
                if (!isDifferent)
                {
                    isNewShape = false;
                }
            }

            // The first shuffle after the history is cleared, and every shuffle at level 0, is
            // accepted even if it repeats a shape.
            if (mOldMagicCirclePoint.Count == 0 || mLevel == 0)
            {
                isNewShape = true;
            }

            // 3以上の状態で、全部入れ替えた時入れ替わる場合
            if (mLevel > 2 && CheckOneShot())
            {
                Shuffle(3);
                return;
            }

            // 仮の交換を元に戻す
            CleanPoint();

            if (!isNewShape)
            {
                Shuffle(swapCount);
                return;
            }
            // The signature is stored only once the shape has been accepted.
            mOldMagicCirclePoint.Add(magicPoint);

            // 実際に交換する処理
            DebugLogManager.I.AddLog("Shuffle---------------------------");
            for (int i = 0; i < swapPairs.Count; ++i)
            {
                ChangePoint((int)swapPairs[i].x, (int)swapPairs[i].y);
                DebugLogManager.I.AddLog("Change:" + (int)swapPairs[i].x + "." + (int)swapPairs[i].y);
            }
            DebugLogManager.I.AddLog("ShuffleEnd----------------------");

            // A draw whose swaps cancel out into a solved board is drawn again.
            if (IsClear())
            {
                Shuffle(swapCount);
                return;
            }

            // ドラッグカウント0
            mDragCount = 0;
            AdjustPosition();

            // 座標記録
            InputLastQuestion();
        }


        /// <summary>
        /// 一筆書きできる状態かを総当りで見る
        /// </summary>
        private bool CheckOneShot()
        {
            // Since end is 1, this loop runs once, starting from ball 0. It walks each pair of
            // consecutive balls by ID, wrapping from the last ball to ball 0.
            for (int startID = 0, end = 1; startID < end; ++startID)
            {
                int badCounter = 0;
                bool isRight = true;
                for (int i = startID; i < mCurrentPoint + startID; ++i)
                {
                    int first = i;
                    if (first >= mCurrentPoint)
                    {
                        first -= mCurrentPoint;
                    }

                    int second = first + 1;
                    if (second >= mCurrentPoint)
                    {
                        second -= mCurrentPoint;
                    }

                    int firstID = mPointArray[first].PosID;
                    int secondID = mPointArray[second].PosID;

                    int dif = DifMin(firstID, secondID);

                    if (i == startID)
                    {
                        // The first pair sets the direction. It counts as backwards if the second
                        // slot is lower, or if it is higher by more than N/2 using integer
                        // division. With N=6 and slots 0→4, realDif is -4, which is below -3, so
                        // the walk goes backwards.
                        int realDif = firstID - secondID;
                        if (realDif > 0 || realDif < -(mCurrentPoint / 2))
                        {
                            isRight = false;
                        }
                    }

                    // For every pair more than one slot apart, this swaps, on a trial basis, the
                    // second ball's slot with the slot one step from the first ball in the walking
                    // direction, and counts it. The step is ±1, so sending N to 0 is the same as
                    // subtracting N.
                    if (dif > 1)
                    {
                        int step = 1;
                        if (!isRight)
                        {
                            step *= -1;
                        }
                        int replaceID = mPointArray[first].PosID + step;
                        if (replaceID >= mCurrentPoint)
                        {
                            replaceID = 0;
                        }
                        else if (replaceID < 0)
                        {
                            replaceID += mCurrentPoint;
                        }
                        TmpChangePoint(mPointArray[second].PosID, replaceID);
                        badCounter++;
                    }
                }

                // Exactly one such correction means the layout is reported as one move away from a
                // clean loop.
                if (badCounter == 1)
                {
                    return true;
                }
            }

            // 一筆書きできていない
            return false;
        }

        /// <summary>
        /// デバッグで何角形の生成時にも一緒にシャッフル、スリープする関数
        /// </summary>
        public void DebugShuffle()
        {
            // Hides any larger circle left over, builds a hexagon and scrambles it with the
            // default 3 swaps.
            SleepAllMagicCircle();
            CreateMagicCircle(6);
            Shuffle();
        }

        /// <summary>
        /// ２つの番号の間の最小差を求める
        /// </summary>
        /// <returns>最小差</returns>
        private int DifMin(int id1, int id2)
        {
            // 小さい方を前に
            if (id1 > id2)
            {
                // Returns the shorter way around the circle between two slots in 0..N-1. With N=6,
                // slots 1 and 5 are 4 apart directly but |5-7| = 2 apart across the wrap, so the
                // result is 2.
                int tmp = id1;
                id1 = id2;
                id2 = tmp;
            }

            int result;
            int first = Mathf.Abs(id2 - id1);
            int second = Mathf.Abs(id2 - (id1 + mCurrentPoint));
            result = first;
            if (first > second)
            {
                result = second;
            }
            return result;
        }

        /// <summary>
        /// クリアしているかの確認
        /// </summary>
        public void CheckClear()
        {
            // 離島の時の演出など
            if (GameManager.NowMode == GameManager.MODE.ISLAND)
            {
                if (!IsIslandClear())
                {
                    return;
                }
            }
            else
            {
                if (!IsClear())
                {
                    return;
                }
            }
            DebugLogManager.I.AddLog("ステージクリア");
            mState = eMagicCircleState.CLEAR;
            mIsNextStage = true;
        }

        /// <summary>
        /// 見えない位置に動かす
        /// </summary>
        public void SleepAllMagicCircle()
        {
            // Covers all MAX_POINT entries, not just mCurrentPoint, so balls from a larger earlier
            // circle are hidden too.
            for (int i = 0; i < MAX_POINT; ++i)
            {
                mPointArray[i].Sleep();
                mPointArray[i].transform.position = mDeadPos;
                mPosDataArray[i].Sleep();
                mPosDataArray[i].transform.position = mDeadPos;
            }
        }

        /// <summary>
        /// ゲームの終了
        /// </summary>
        public void EndGame()
        {
            // Only the slots of the current circle receive EndGame.
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].EndGame();
            }
        }

        /// <summary>
        /// それぞれのイベントのリセット
        /// </summary>
        public void EventReset()
        {
            // Resets each active slot's event, then snaps balls that are neither dragged nor
            // moving back into place.
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].EventReset();
            }
            AllPointEndLightAnimation();
            AdjustPosition();
        }

        /// <summary>
        /// 全てのMagicCirclePointをキラキラさせる
        /// </summary>
        public void AllPointAnimation()
        {
            // Sparkle runs on the first mCurrentPoint balls by ID; AllPointEndLightAnimation below
            // stops it for the same range.
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPointArray[i].StartLightAnimation();
            }
        }

        /// <summary>
        /// 全てのMagicCirclePointをキラキラしない様にする
        /// </summary>
        public void AllPointEndLightAnimation()
        {
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPointArray[i].EndLightAnimation();
            }
        }

        /// <summary>
        /// 全ての点を出現させる
        /// </summary>
        public void AllPointAppearAnimation(float rate = 1.0f)
        {
            // The gap between balls is the total delay divided by N and scaled by rate, and balls
            // appear in slot order. With 0.2, N=5 and rate 4 (StartDelayRate), the gap is 0.16, so
            // the last ball starts at 0.64.
            float delayTime = ApperaDelayTime / mCurrentPoint * rate;
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].Point.AppearAnimation(delayTime * i);
            }
        }

        /// <summary>
        /// 全ての点等を削除する
        /// </summary>
        public void AllDeleteAnimation()
        {
            // Starts the ball delete animations and the line fade that LineUpdate carries out.
            // Alpha is set to 1 first so the fade starts fully visible.
            mIsNextStage = false;
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].Point.DeleteAnimation(0.0f);
            }
            mIsLineClear = true;
            mLineClearCurrentTime = mLineClearTime;
            mLineControl.SetAlpha(1.0f);
        }

        /// <summary>
        /// 魔法陣の始まる時の回転を止める
        /// </summary>
        public void AllPointStopRotate()
        {
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].Point.StopRotate();
            }
        }

        /// <summary>
        /// 魔法陣のクリアの時のエフェクトを作る
        /// </summary>
        public void AllPointCreateEffect()
        {
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].Point.CreateEffect();
            }
        }

        /// <summary>
        /// 陣の線のアニメーションの開始
        /// </summary>
        public void StartLineAnimation()
        {
            mLineControl.SetAlpha(1.0f);
            mLineControl.StartAnimation();
        }

        /// <summary>
        /// アニメーションの終点を取る
        /// </summary>
        /// <param name="id">ポイントの仮ポジションのID</param>
        /// <returns>アニメーション終点</returns>
        public Vector3 GetAnimationEndPos(int id)
        {
            // Uses the same angle as slot id, at 1.5 × Radius. With N=4 and Radius 1, id 0 gives
            // (0, 0.05), straight above slot 0.
            Vector3 pos = Vector3.zero;
            float PI = Mathf.PI;
            float startAngle = PI / 2.0f;

            pos.x = mCenterPos.x + Radius * 1.5f * Mathf.Cos(startAngle + (2.0f * PI / mCurrentPoint) * id);
            pos.y = mCenterPos.y + Radius * 1.5f * Mathf.Sin(startAngle + (2.0f * PI / mCurrentPoint) * id);
            return pos;
        }

        /// <summary>
        /// MagicEffectのplay
        /// </summary>
        public void PlayMagicEffect(eMagic magic)
        {
            // Plays the "On" state of the Animator for that kind; the value must be below
            // ENUM_MAX.
            mMagicKind = magic;
            mMagicAnimArray[(int)mMagicKind].Play("On");
        }

        /// <summary>
        /// MagicEffectのランダム
        /// </summary>
        public eMagic ShuffleMagicEffect()
        {
            // Picks a kind without playing it; the caller passes it to PlayMagicEffect. The debug
            // flag forces the fixed kind.
            if (IsMagicEffectDebug)
            {
                mMagicKind = FixMagicEfffect;
            }
            else
            {
                // Random.Range with int arguments excludes the upper bound, so the result is 0 to
                // ENUM_MAX-1.
                mMagicKind = (eMagic)UnityEngine.Random.Range(0, (int)eMagic.ENUM_MAX);
            }

            return mMagicKind;
        }

        /// <summary>
        /// 前回の陣に戻す
        /// </summary>
        public void CreateLastAnswer()
        {
            // The line is hidden and its animation reset; StartLineAnimation brings it back.
            mState = eMagicCircleState.WAIT;
            mLineControl.SetAlpha(0.0f);
            mLineControl.ResetAnimation();

            // ドラッグカウント0
            mDragCount = 0;

            // 座標リセット
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                // Puts back the ball that each slot held when InputLastQuestion last ran, so
                // mLastQuestionPoint must have an entry for every current slot.
                mPosDataArray[i].Point = mPointArray[mLastQuestionPoint[i]];
            }
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                Vector3 pos = Vector3.zero;
                float PI = Mathf.PI;
                float startAngle = PI / 2.0f;

                pos.x = mCenterPos.x + Radius * Mathf.Cos(startAngle + (2.0f * PI / mCurrentPoint) * i);
                pos.y = mCenterPos.y + Radius * Mathf.Sin(startAngle + (2.0f * PI / mCurrentPoint) * i);

                //座標Set
                mPointArray[i].IsCollider(false);
                mPosDataArray[i].transform.position = pos;
                // The PosIDs are rewritten from the slots so the links agree in both directions
                // again.
                mPosDataArray[i].Point.PosID = i;
                mPosDataArray[i].IsCollider(true);
                mPosDataArray[i].ChangeColliderRadius(mCurrentPoint);
            }

            //Linerendererの開始
            for (int i = 0; i < mCurrentPoint + 1; ++i)
            {
                if (i < mCurrentPoint) mLine.SetPosition(i, mPointArray[i].transform.position, true);
                if (i == mCurrentPoint)
                {
                    mLine.SetPosition(i, mPointArray[0].transform.position, true);
                }
            }

            // キラキラ出現演出
            AllPointAppearAnimation();
            // Snaps every ball that is neither dragged nor moving onto its restored slot.
            AdjustPosition();
        }

        /// <summary>
        /// バグった時に、前の問題に戻す
        /// </summary>
        public void ResetLastAnswer()
        {
            // With no moves made there is nothing to restore. In time-attack mode the counts
            // passed to the fairy undo are one higher.
            if (mDragCount == 0)
            {
                return;
            }
            if (GameManager.NowMode != GameManager.MODE.ENDLESS_TIMEATTACK)
            {
                FairyManager.instance.DeleteFairyUndo(mLevelDragCount, GetRestDragCount());
            }
            else
            {
                FairyManager.instance.DeleteFairyUndo(mLevelDragCount + 1, GetRestDragCount() + 1);
            }

            EventReset();
            CreateLastAnswer();
            StartLineAnimation();
        }

        /// <summary>
        /// 戻すボタン
        /// </summary>
        public bool Undo()
        {
            // Undo goes back to the start of the puzzle, not back one move. It needs at least one
            // move, the WAIT or DRAG state, and an unsolved board.
            if (mDragCount == 0 || (mState != eMagicCircleState.WAIT && mState != eMagicCircleState.DRAG))
            {
                return false;
            }

            if (mIsNextStage)
            {
                return false;
            }

            // Once no moves are left, undo is allowed only while StatePuzzle is in
            // RESULT_LAST_ANSWER.
            if (GetRestDragCount() <= 0 && mStatePuzzle.State != eGAME_STATE.RESULT_LAST_ANSWER)
            {
                return false;
            }
            else
            {
                FairyManager.instance.DeleteFairyUndo(mLevelDragCount, GetRestDragCount());
            }

            // 点をリセット
            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPosDataArray[i].EventReset();
            }

            // 配置リセット
            CreateLastAnswer();
            StartLineAnimation();

            // ポジションを合わせる
            AdjustPosition(true);

            // Island mode resets the board but still returns false.
            if (GameManager.NowMode == GameManager.MODE.ISLAND)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ゲームを始める
        /// </summary>
        public void StartGame(int point, int drag)
        {
            // Endless starts from StartPlacementData instead of a shuffle. If point differs from
            // its PlaceList count, SetPlacementData logs and the solved layout stays.
            mLevel = 0;
            mScore = 1;
            mDragCount = 0;
            mLevelDragCount = drag;
            mState = eMagicCircleState.WAIT;
            mLineControl.ResetAnimation();

            FairyManager.instance.EnterFairy(drag, 0.2f);

            SleepAllMagicCircle();
            CreateMagicCircle(point);
            SetPlacementData(StartPlacementData);

            // 座標記録
            InputLastQuestion();

            AllPointAppearAnimation(StartDelayRate);
        }

        /// <summary>
        /// 次のステージへ
        /// </summary>
        public void NextStage(int point, int drag)
        {
            // The score is capped at MAX_PAGE. mDragCount is reset inside Shuffle, and the stage's
            // move limit is also used as the number of swaps.
            mScore++;
            if (mScore > MAX_PAGE)
            {
                mScore = MAX_PAGE;
            }
            mLevelDragCount = drag;
            mState = eMagicCircleState.WAIT;
            mLineControl.ResetAnimation();

            FairyManager.instance.EnterFairy(drag, 0.2f);

            SleepAllMagicCircle();
            CreateMagicCircle(point);
            Shuffle(drag);
            AdjustPosition();

            // キラキラ出現演出
            AllPointAppearAnimation();
        }

        /// <summary>
        /// 離島のゲームの始め
        /// </summary>
        /// <param name="place">初期配置</param>
        /// <param name="drag">波の制限手数</param>
        public void IslandStartGame(PuzzlePlacementData place, int drag)
        {
            // Unlike StartGame, the score is incremented here rather than reset, and the circle
            // size comes from the placement list.
            mLevel = 0;
            mScore++;
            mDragCount = 0;
            mLevelDragCount = drag;
            mState = eMagicCircleState.WAIT;
            mLineControl.ResetAnimation();

            FairyManager.instance.EnterFairy(drag, 0.2f);

            SleepAllMagicCircle();
            CreateMagicCircle(place.PlaceList.Count);
            SetPlacementData(place);

            // 座標記録
            InputLastQuestion();

            AllPointAppearAnimation(StartDelayRate);
        }

        /// <summary>
        /// 離島の次の波
        /// </summary>
        /// <param name="place">初期配置</param>
        /// <param name="drag">波の制限手数</param>
        public void IslandNextWave(PuzzlePlacementData place, int drag)
        {
            // Same as IslandStartGame except that level and score are kept, and the balls appear
            // without the longer start delay.
            mScore++;
            mDragCount = 0;
            mLevelDragCount = drag;
            mState = eMagicCircleState.WAIT;
            mLineControl.ResetAnimation();

            FairyManager.instance.EnterFairy(drag, 0.2f);

            SleepAllMagicCircle();
            CreateMagicCircle(place.PlaceList.Count);
            SetPlacementData(place);

            // 座標記録
            InputLastQuestion();

            AllPointAppearAnimation();
        }

        /// <summary>
        /// PlacementDataを指定の位置に置く
        /// </summary>
        public void SetPlacementData(PuzzlePlacementData place)
        {
            // PlaceList[i] is the slot for ball i: [2,0,1,3] puts ball 0 in slot 2 and ball 1 in
            // slot 0. A list that is not a permutation of 0..N-1 leaves some slot pointing at an
            // older ball, and with duplicates the later entry wins.
            if (mCurrentPoint != place.PlaceList.Count)
            {
                DebugLogManager.I.AddError("頂点数が違う");
                return;
            }

            for (int i = 0; i < mCurrentPoint; ++i)
            {
                mPointArray[i].PosID = place.PlaceList[i];

                mPosDataArray[place.PlaceList[i]].Point = mPointArray[i];
            }

            // 少しずれてるので
            AdjustPosition();
        }

        /// <summary>
        /// クリアデータのセット
        /// </summary>
        public void SetClearData(PuzzlePlacementData data)
        {
            // Must be set before CheckClear runs in island mode.
            mClearData = data;
        }

        /// <summary>
        /// レベルをセット
        /// </summary>
        public void SetLevel(int level)
        {
            mLevel = level;
        }

        /// <summary>
        /// ドラッグ中か
        /// </summary>
        public void StartDrag()
        {
            // DRAG, like WAIT, keeps the line following the balls each frame.
            mState = eMagicCircleState.DRAG;
        }

        /// <summary>
        /// ドラッグ中でないか
        /// </summary>
        public void EndDrag()
        {
            mState = eMagicCircleState.WAIT;
        }

        /// <summary>
        /// クリア中 演出中
        /// </summary>
        public void StartClear()
        {
            mState = eMagicCircleState.CLEAR;
        }

        /// <summary>
        /// クリア終了
        /// </summary>
        public void EndClear()
        {
            mState = eMagicCircleState.WAIT;
            // Also cancels a line fade that is still in progress.
            mIsLineClear = false;
        }

        /// <summary>
        /// 線の色の設定
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="time">変化量</param>
        public void SetLineColor(Color color, float time)
        {
            mLineControl.SetColor(color, time);
        }

        /// <summary>
        /// 次の問題かの取得
        /// </summary>
        /// <returns>次か</returns>
        public bool IsNextStage()
        {
            return mIsNextStage;
        }

        /// <summary>
        /// スコアの取得
        /// </summary>
        public int GetScore()
        {
            return mScore;
        }

        /// <summary>
        /// リザルトスコアの取得
        /// </summary>
        public int GetResultScore()
        {
            // StartGame sets the score to 1, so the result shows one less: a score of 5 is shown
            // as 4.
            return mScore + PAGE_RESULT_OFFSET;
        }

        /// <summary>
        /// スコアの設定
        /// </summary>
        /// <param name="score">指定したいスコア</param>
        public void SetScore(int score)
        {
            mScore = score;
            if (mScore > MAX_PAGE)
            {
                mScore = MAX_PAGE;
            }
        }

        /// <summary>
        /// ドラッグカウントの取得
        /// </summary>
        public int GetDragCount()
        {
            return mDragCount;
        }

        /// <summary>
        /// 手数の残りを計算する
        /// </summary>
        /// <returns>残り手数</returns>
        public int GetRestDragCount()
        {
            // The limit minus the moves made, floored at MIN_REST_DRAG; it can be negative. With a
            // limit of 3 and 5 moves, it returns -2.
            int result = mLevelDragCount - mDragCount;
            if (result < MIN_REST_DRAG)
            {
                result = MIN_REST_DRAG;
            }

            return result;
        }

        /// <summary>
        /// フェアリーを削除するかを設定する関数
        /// </summary>
        /// <param name="isDelete">true:消す、false:消さない</param>
        public void SetIsFairy(bool isDelete)
        {
            // Read by ChangePointInGame on each move.
            mIsDeleteFairy = isDelete;
        }

        /// <summary>
        /// 魔法陣の状態
        /// </summary>
        enum eMagicCircleState
        {
            /// <summary>
            /// MAX falls to the default branch of Update and logs an error.
            /// </summary>
            WAIT, // 待機
            START, // 開始前
            DRAG, // ドラッグ中
            CLEAR, // クリア演出
            END, // 終了
            MAX
        }
    }

    /// <summary>
    /// Holds one slot index per ball ID, in the form read by SetPlacementData and IsIslandClear.
    /// </summary>
    [System.Serializable]
    public class PuzzlePlacementData : MonoBehaviour
    {
        /// <summary>
        /// Every value must be a slot index from 0 to N-1, and the count sets N for the island
        /// modes.
        /// </summary>
        public List<int> PlaceList = new List<int>();
    }

    /// <summary>
    /// Pairs a move limit with start and clear layouts, the same types IslandStartGame,
    /// IslandNextWave and SetClearData take.
    /// </summary>
    [System.Serializable]
    public class PuzzleWaveData : MonoBehaviour
    {
        [Header("何手以内か")]
        public int DragCount;
        [Header("初期配置データ")]
        public PuzzlePlacementData StartPlacementData;
        [Header("クリア配置データ")]
        public PuzzlePlacementData CleartPlacementData;
    }

    /// <summary>
    /// 一筆書きが出来なくなった時に、情報を格納しておく
    /// </summary>
    public class SaveMagicCirclePoint
    {
        /// <summary>
        /// 隣り合う点の差の一覧
        /// </summary>
        public List<int> DifArray = new List<int>();           // 差が包含
    }
}
