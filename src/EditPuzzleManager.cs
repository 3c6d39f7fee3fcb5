/*
 * Runs an editable ring puzzle: a pool of up to twenty points and twenty fixed slots laid out
 * evenly on a circle, with a closed line drawn through the points. Each slot holds one point, and
 * swaps exchange both the slot references and the points' PosID values, so the point held by slot
 * k is kept carrying PosID k. GetPlacementData reads a layout out as a list of PosIDs walked from
 * the point in slot 0, SetPlacementData writes one back, and IsIslandClear compares the board
 * against a stored clear layout in either direction. Shuffle applies random swaps and reports
 * whether they land on that layout, while Update keeps the line following the points in the WAIT,
 * DRAG and CLEAR states.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace cynotor
{
    /// <summary>
    /// Board state lives in two parallel arrays, one indexed by point ID (mPointArray) and one by
    /// slot (mPosDataArray); only the first mCurrentPoint entries of each are laid out, and the
    /// rest stay parked at mDeadPos.
    /// </summary>
    public class EditPuzzleManager : IMonoSingleton<EditPuzzleManager>
    {
#region 定数
        private const     int     MIN_POINT           = 4;    //魔法陣点の最小数
        private const	  int	  MAX_POINT	          = 20;	//魔法陣点の最大数
        private const     int     MAX_GUIDE_LINE      = 4;    //一つの点につながるガイドの線の数
        private const     int     MAX_CHECK_TRI       = 3;    //ガイドの当たり判定の分割数
        /// <summary>
        /// Floor applied by GetRestDragCount, so a remaining count of -1100 is reported as -999.
        /// </summary>
        private const     int     MIN_REST_DRAG       = -999; //確認終了打ち切り
        private const     int     MAGIC_KIND_NUM      = 4;    //魔法の種類数
#endregion
#region パブリック変数
        //魔法陣ポイントのプレハブ
        [Header ( "魔法陣の点" )]
        public GameObject    MagicCirclePointPrefab;

        //魔法陣配置の目標位置プレハブ
        [Header ( "魔法陣の場所情報" )]
        public GameObject    PointPosPrefab;
        
        //魔法陣の線
        [Header ( "魔法陣の線" )]
        public GameObject    LinePrefab;

        //魔法陣の半径
        [Header ( "魔法陣の半径" )]
        public float         Radius = 1f;
        //魔法陣の初期配置数

        [Header ( "魔法陣の初期配置数" )]
        public int           StartPointNum = 5;

        //魔法陣の点の大きさ
        [Header ( "魔法陣の点の大きさ" )]
        public float         MagicCirclePointRate = 0.5f;

        [Header ( "出現ディレイ" )]
        public float         ApperaDelayTime = 0.2f;

        [Header ( "--MagicEffectDebug--" )]
        public bool          IsMagicEffectDebug = false;

        [Header ( "開始ディレイレイト" )]
        public eMagic        FixMagicEfffect;

        [Header ( "開始ディレイレイト" )]
        public float         StartDelayRate    =  4f;
#endregion
#region プライベート変数
        /// <summary>
        /// WAIT, DRAG and CLEAR refresh the line each frame in Update, END leaves it untouched, and
        /// any other value is logged as an error.
        /// </summary>
        enum eMagicCircleState
        {
            WAIT = 0,   //待機中
            DRAG,       //ドラッグ中
            CLEAR,      //クリア中
            END,        //終わり
            MAX,
        }

        private eMagicCircleState                   mState      = eMagicCircleState.WAIT;

        private eMagic                              mMagicKind;                             //魔法の属性

        private EditMagicCirclePoint[]              mPointArray;                            //魔法陣の各点
        private MeshStraightLineRender              mLine;                                  //導線
        private LineMaterialControl                 mLineControl;

        private EditPointPosData[]                  mPosDataArray;                          //魔法配置の目標位置

        /// <summary>
        /// Emptied by CleanSaveMagicPoint, which first clears each entry's DifArray.
        /// </summary>
        private List<SaveMagicCirclePoint>          mOldMagicCirclePoint
                                                                    = new List<SaveMagicCirclePoint>();


        /// <summary>
        /// Filled by InputLastQuestion with the point ID held by each slot, in slot order;
        /// CreateLastAnswer reads it back and needs at least mCurrentPoint entries.
        /// </summary>
        private List<int>                           mLastQuestionPoint
                                                                    = new List<int>();      //最終問題点位置
        //前回タッチした点
        private Vector2                             mOldChangePoint = Vector2.zero;   //前回入れ替えた点

        private PuzzlePlacementData                 mClearData;                             //クリア位置配置情報
        private PuzzlePlacementData                 mStartData;                             //初期配置情報

        /// <summary>
        /// Parking spot for pooled points and slots that are not part of the current puzzle.
        /// </summary>
        private Vector3                             mDeadPos        = new Vector3(0f, 20f, 0f);      //死んでいる位置
        /// <summary>
        /// Center of the circle used by CreateMagicCircle, CreateLastAnswer and GetAnimationEndPos.
        /// </summary>
        private Vector3                             mCenterPos      = new Vector3(0f, -1.45f, 0f);   //中心位置

        private Animator[]                          mMagicAnimArray;                        //魔法陣のエフェクト

        /// <summary>
        /// Set by CheckClear on a solved board and cleared by AllDeleteAnimation.
        /// </summary>
        private bool                                mIsNextStage = false;                   //ゲーム終了か
        /// <summary>
        /// Starts true so the first LineUpdate starts the line animation; AllDeleteAnimation raises
        /// it again and EndClear lowers it.
        /// </summary>
        private bool                                mIsLineClear = true;                    //ラインアニメーションが始まっているかどうか

        /// <summary>
        /// Counts every ChangePointInGame call; StartGame and NextStage keep it, and
        /// CreateLastAnswer sets it back to zero.
        /// </summary>
        private         int                         mDragCount = 0;                         //試行回数　リセットしない
        /// <summary>
        /// Swap limit of the level, set by StartGame and NextStage; GetRestDragCount subtracts
        /// mDragCount from it.
        /// </summary>
        private         int                         mLevelDragCount;                        //そのレベルでの最大試行回数
        private         int                         mScore = 0;                             //獲得スコア

        private         int                         mCurrentPoint = MIN_POINT;              //現在の魔法陣の点の数
#endregion

        /// <summary>
        /// Builds the pools once: MAX_POINT points and MAX_POINT slots, each parked at mDeadPos
        /// with its prefab scale multiplied by MagicCirclePointRate, point i getting ID and PosID i
        /// and slot i getting ID i.
        /// </summary>
        private void Awake()
        {
            mPointArray         = new EditMagicCirclePoint  [MAX_POINT];
            mPosDataArray       = new EditPointPosData      [MAX_POINT];
            mMagicAnimArray     = new Animator              [MAGIC_KIND_NUM];

            mCurrentPoint       = MIN_POINT;

            for ( int i = 0; i < MAX_POINT; i++ )
            {
                //中央プレハブのインスタンス作成
                GameObject go = Instantiate ( MagicCirclePointPrefab );
                go.transform.parent  = transform;
                go.transform.position = mDeadPos;
                go.transform.localScale *= MagicCirclePointRate;

                mPointArray[i]       = go.GetComponent<EditMagicCirclePoint> ();
				mPointArray[i].ID    = i;
                mPointArray[i].PosID = i;
                // Points start with their colliders off; CreateMagicCircle turns on the slot
                // colliders instead.
                mPointArray[i].IsCollider ( false );

                //移動用座標プレハブのインスタンス作成
                GameObject goPosData = Instantiate ( PointPosPrefab );
                goPosData.transform.parent  = transform;
                goPosData.transform.position = mDeadPos;
                goPosData.transform.localScale *= MagicCirclePointRate;

                mPosDataArray[i]    = goPosData.GetComponent<EditPointPosData> ();
                mPosDataArray[i].ID = i;
            }

            // The line must exist before StartGame below, because CreateMagicCircle writes its
            // vertices.
            GameObject goLine = Instantiate ( LinePrefab );
            goLine.transform.parent = transform;
            Vector3 pos  = Vector3.zero;
            pos.z        = 0;
            goLine.transform.position = pos;
            mLine        = goLine.GetComponent<MeshStraightLineRender> ();
            mLineControl = goLine.GetComponent<LineMaterialControl>    ();

            // Starts with StartPointNum points and a swap limit of 100.
            StartGame ( StartPointNum, 100);
        }

        // Use this for initialization
        void Start ()
        {

        }
#region アップデート
        private void Update ()
        {
            switch ( mState )
            {
            case eMagicCircleState.WAIT:

                LineUpdate ();

                break;

            case eMagicCircleState.DRAG:

                LineUpdate ();

                break;

            case eMagicCircleState.CLEAR:

                LineUpdate ();

                break;

            case eMagicCircleState.END:

                break;

            default:

                Debug.LogError ( "PuzzleManager:不適切な状態です。" );
                break;
            }
        }
#endregion
#region ライン

        /**
        *  ライン更新
        */
        private void LineUpdate ()
        {
            // Vertices follow the points in ID order, not slot order, so swapping two points
            // changes the shape of the drawn outline.
            for ( int i = 0; i < mCurrentPoint + 1; i++ )
            {
                if ( i < mCurrentPoint ) mLine.SetPosition ( i, mPointArray[i].transform.position, true ); 

                // At i == mCurrentPoint the last vertex is point 0, which closes the line.
                if ( i == mCurrentPoint )
                {
                    mLine.SetPosition ( i, mPointArray[0].transform.position, true );
                }
            }

            // The line animation runs once after the flag is raised, then the flag is cleared so
            // later frames only move vertices.
            if ( mIsLineClear )
            {
                mLineControl.SetAlpha ( 1.0f );
                mLineControl.StartAnimation ();
                mIsLineClear = false;
            }
        }
#endregion
#region 魔法陣生成、入れ替え

        /**
        *  魔法陣の生成
        */
        private void CreateMagicCircle ( int pointCount = MIN_POINT )
        {
            // Counts outside 4 to 20 are logged and ignored, leaving the previous layout and
            // mCurrentPoint unchanged.
            if ( pointCount < MIN_POINT || pointCount > MAX_POINT )
            {
                Debug.LogError ( "生成：頂点数が間違っています" );
                return;
            }

            mCurrentPoint = pointCount;
            // One extra vertex lets the outline return to point 0.
            mLine.SetVertexCount ( mCurrentPoint + 1 );

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                Vector3 pos = Vector3.zero;
                float rad  = Mathf.PI;
                float startAngle = rad / 2.0f;

                // Slot i sits at angle π/2 + 2π·i/n around mCenterPos, so slot 0 is at the top and
                // the slots advance counterclockwise. With n = 4 and Radius 1 the slots land at
                // (0, -0.45), (-1, -1.45), (0, -2.45) and (1, -1.45).
                pos.x = mCenterPos.x + Radius * Mathf.Cos ( startAngle + ( 2.0f * rad / mCurrentPoint * i ) );
                pos.y = mCenterPos.y + Radius * Mathf.Sin ( startAngle + ( 2.0f * rad / mCurrentPoint * i ) );

                // Resets to the identity layout: slot i holds point i and that point's PosID is i,
                // the relation every swap keeps.
                mPointArray[i].transform.position = pos;
                mPointArray[i].PosID = i;
                mPointArray[i].IsCollider ( false );

                mPosDataArray[i].Pos = pos;
                mPosDataArray[i].transform.position = pos;
                mPosDataArray[i].Point = mPointArray[i];
                // Only the slots take hits; each receives the point count through
                // ChangeColliderRadius.
                mPosDataArray[i].IsCollider ( true );
                mPosDataArray[i].ChangeColliderRadius ( mCurrentPoint );
            }

            // Vertices are written in ID order with the last one repeating point 0, and RefreshAll
            // is called once after all of them are set.
            for ( int i = 0; i < mCurrentPoint + 1; i++ )
            {
                if ( i < mCurrentPoint ) mLine.SetPosition ( i, mPointArray[i].transform.position, false );

                if ( i >= mCurrentPoint )
                {
                    mLine.SetPosition ( i, mPointArray[0].transform.position, false );
                }
            }

            mLine.RefreshAll ();
        }

        /**
        *  二つの場所の点を入れ替える
        */
        private void ChangePoint ( int index1, int index2 )
        {
            // PosIDs are swapped first, while each slot still references its own point, then the
            // references are swapped, so the point now in slot index1 carries PosID index1 and
            // vice versa. Only data changes here; no transform is moved.
            int tmpPosID = mPosDataArray[index1].Point.PosID;
            mPosDataArray[index1].Point.PosID = mPosDataArray[index2].Point.PosID;
            mPosDataArray[index2].Point.PosID = tmpPosID;

            EditMagicCirclePoint tmpPoint = mPosDataArray[index1].Point;
            mPosDataArray[index1].Point   = mPosDataArray[index2].Point;
            mPosDataArray[index2].Point   = tmpPoint;
        }

        /**
        *  二つの場所の点を仮に入れ替える
        */
        private void TmpChangePoint ( int index1, int index2 )
        {
            // Performs the same exchange as ChangePoint.
            int tmpPosID = mPosDataArray[index1].Point.PosID;
            mPosDataArray[index1].Point.PosID = mPosDataArray[index2].Point.PosID;
            mPosDataArray[index2].Point.PosID = tmpPosID;

            EditMagicCirclePoint tmpPoint = mPosDataArray[index1].Point;
            mPosDataArray[index1].Point   = mPosDataArray[index2].Point;
            mPosDataArray[index2].Point   = tmpPoint;
        }

        /**
        *  現在の配置を最終問題として記録
        */
        private void InputLastQuestion ()
        {
            // Each call replaces the previous record.
            mLastQuestionPoint.Clear ();

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mLastQuestionPoint.Add ( mPosDataArray[i].Point.ID );
            }
        }

        /**
        *  点が順番に並んでいるか判定
        */
        private bool IsClear ()
        {
            int dir = 0;    //並びの向き

            // Points are walked in ID order and the slot each occupies is read; the board is
            // solved when consecutive IDs sit in neighbouring slots, all in the same direction
            // around the ring. With 4 points, PosIDs 2, 3, 0, 1 pass with dir +1, and 1, 0, 3, 2
            // pass with dir -1.
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                if ( i == 0 ) continue;

                // For the first pair the wrap between slot n-1 and slot 0 is unfolded by moving
                // prev to n or -1, so a neighbour across the wrap gives a step of ±1; any larger
                // step means point 1 is not next to point 0.
                if ( i == 1 )
                {
                    int prev = mPointArray[i - 1].PosID;

                    if ( mPointArray[i].PosID == mCurrentPoint - 1 )
                    {
                        if ( prev == 0 )
                        {
                            prev = mCurrentPoint;
                        }
                    }
                    else if ( mPointArray[i].PosID == 0 && prev == mCurrentPoint - 1 )
                    {
                        prev = -1;
                    }

                    dir = mPointArray[i].PosID - prev;

                    if ( dir > 0 )
                    {
                        if ( prev == mCurrentPoint - 1 )
                        {
                            prev = -1;
                        }
                    }
                    else if ( prev == 0 )
                    {
                        prev = mCurrentPoint;
                    }

                    dir = mPointArray[i].PosID - prev;

                    if ( dir > 1 || dir < -1 )
                    {
                        return false;
                    }
                }
                else
                {
                    // From the third point on, prev is unfolded in the direction already chosen:
                    // going up, slot n-1 becomes -1 so that slot 0 follows it; going down, slot 0
                    // becomes n so that slot n-1 follows it. With n = 4 and dir +1, prev 3 becomes
                    // -1 and a current PosID of 0 gives a step of 1.
                    int prev = mPointArray[i - 1].PosID;

                    if ( dir > 0 )
                    {
                        if ( prev == mCurrentPoint - 1 )
                        {
                            prev = -1;
                        }
                    }
                    else if ( prev == 0 )
                    {
                        prev = mCurrentPoint;
                    }

                    int dif = mPointArray[i].PosID - prev;

                    if ( dif != dir )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /**
        *  点の配置を初期状態に戻す
        */
        private void CleanPoint ()
        {
            // Restores the identity layout in data only; transforms are not moved here.
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPointArray[i].PosID   = i;
                mPosDataArray[i].Point = mPointArray[i];
            }
        }

        /**
        *  二点間の角度取得
        */
        private float GetAngele ( Vector3 pos1, Vector3 pos2 )
        {
            // Arguments are passed as (dx, dy), so the angle is measured from the +y axis toward
            // +x rather than from +x.
            return Mathf.Atan2 ( pos2.x - pos1.x, pos2.y - pos1.y );
        }
#endregion
#region ゲーム中の入れ替え


        /**
        *  ゲーム中の点の入れ替え
        */
        public void ChangePointInGame ( int index1, int index2 )
        {
            // Each call counts as one attempt toward the level's limit.
            mDragCount++;                                       //コマンドを選んだ回数を記録

            AllPointEndLightAnimation ();                       //点の緑の光を終了

            // Move targets are read from the slot references before ChangePoint swaps them: the
            // point in slot index1 heads to slot index2's position and ends up referenced by that
            // slot. Calling ChangePoint first would send each point toward the slot it already
            // occupies.
            mPosDataArray[index1].Point.SetMove ( 
                            mPosDataArray[index2].transform.position, 0.2f );
            mPosDataArray[index2].Point.SetMove ( 
                            mPosDataArray[index1].transform.position, 0.2f );

            mOldChangePoint.x = index1;      //前回入れ替え場所を更新
            mOldChangePoint.y = index2;

            DebugLogManager.I.AddLog ( "Change(" + index1 + "," + index2
                                      + ")" );
            ChangePoint ( index1, index2 );
        }

        /**
        *  魔法陣の初期シャッフルのデータ消去
        */
        public void CleanSaveMagicPoint ()
        {
            for ( int i = 0; i < mOldMagicCirclePoint.Count; i++ )
            {
                mOldMagicCirclePoint[i].DifArray.Clear ();
            }

            mOldMagicCirclePoint.Clear ();
        }

        /**
        *  魔法陣位置合わせ
        */
        public void AdjustPosition ()
        {
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                // Points being dragged or still moving are left alone so their motion is not cut
                // short; the rest snap onto their slot.
                if ( !mPosDataArray[i].Point.IsDrag && !mPosDataArray[i].Point.IsMove )
                {
                    mPosDataArray[i].Point.transform.position = mPosDataArray[i].transform.position;
                }
            }

            LineUpdate ();
            AllPointEndLightAnimation ();
        }    
#endregion
#region 正解以外のデータ崩し
        /**
        *  正解以外のシャッフル
        */
        public bool Shuffle ( int swapCount = 3, bool keepLayout = false )
        {
            // With keepLayout false the board is rebuilt to the identity layout first, so each
            // call shuffles from the solved order; with keepLayout true the swaps stack on the
            // current layout.
            if ( !keepLayout ) CreateMagicCircle ( mCurrentPoint );

            List<Vector2> saveData  = new List<Vector2> ();

            saveData.Clear ();

            for ( int i = 0; i < swapCount; i++ )
            {
                int index1 = UnityEngine.Random.Range ( 0, mCurrentPoint );
                int index2 = UnityEngine.Random.Range ( 0, mCurrentPoint );

                // Picks that land on the same slot are redrawn and do not count, so exactly swapCount
                // real swaps are always made. This requires mCurrentPoint to be at least 2.
                if ( index1 == index2)
                {
                    i--;
                    continue;
                }

                // Pairs are stored smaller index first; ChangePoint is symmetric, so this only
                // normalises the logged text.
                if ( index1 > index2 )
                {
                    int tmp = index1;
                    index1  = index2;
                    index2  = tmp;
                }

                saveData.Add ( new Vector2 ( index1, index2 ) );    
            }


            // Swaps are drawn first and applied afterwards, so the full list is available for the
            // log on a match.
            for ( int i = 0; i < saveData.Count; i++ )
            {
                ChangePoint ( (int)saveData[i].x, (int)saveData[i].y );
            }

            // On a match, the swap sequence that produced it is logged. Either way the points are
            // snapped to their slots, so the board shows the shuffled data.
            if ( IsIslandClear ( ) )
            {
                DebugLogManager.I.ClearMessage ();
                for ( int i = 0; i < saveData.Count; i++ )
                {
                   DebugLogManager.I.AddLog ( "Change:"+ (int)saveData[i].x + "." + (int)saveData[i].y );
                }

                AdjustPosition ();
                return true;
            }

            AdjustPosition ();
            return false;
        }

        
        /**
        *  クリア判定  
        *  頂点を結ぶ線をたどって確認
        */
        private bool IsIslandClear ()
        {
            // The point in slot 0 carries PosID 0, so both walks begin by comparing 0 with
            // PlaceList[0] and then follow point IDs from there.
            int start = mPosDataArray[0].Point.ID;
            // A count mismatch is logged and ends the check.
            if ( mCurrentPoint != mClearData.PlaceList.Count )
            {
                DebugLogManager.I.AddError ( "正解と頂点数が違います" );        
                return false;
            }

            bool isClear = false;
            bool isError = false;

            //正順
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                int check = start + i;

                if ( check > mCurrentPoint - 1 )
                {
                    check -= mCurrentPoint;
                }

                if (mPointArray [check].PosID != mClearData.PlaceList[i])
                {
                    isError = true;
                    break;
                }                
            }

            if ( !isError)
            {
                isClear = true;
            }

            isError = false;

            //逆順
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                int check = start - i;
                if ( check < 0 )
                {
                    check += mCurrentPoint;
                }

                if (mPointArray [check].PosID != mClearData.PlaceList[i])
                {
                    isError = true;
                    break;
                }
            }
            if ( !isError )
            {
                isClear = true;
            }

            return isClear;
        }


        /**
        *  魔法陣初期シャッフルバグ取り用
        */
        public void DebugShuffle ()
        {
            // Everything is parked before a 6-point circle is built, so points beyond six from a
            // larger board are hidden.
            SleepAllMagicCircle ();
            CreateMagicCircle ( 6 );
            Shuffle ( 3, false);
        }
#endregion
#region 魔法陣初期化、配置、確認等
        /*
        *  二つのIDの最小距離を求める
        */
        private int DifMin ( int id1, int id2 )
        {			
            // Returns the distance between two positions on a ring of mCurrentPoint steps, taken
            // the shorter way round. With 6 points and IDs 1 and 5, the direct gap is 4 and the
            // wrapped gap |5 - 7| is 2, so 2 is returned.
            if ( id1 > id2 )
            {
                int tmp = id1;
                id1     = id2;
                id2     = tmp;
            }

            int dif1 = Mathf.Abs ( id2 - id1 );
            int dif2 = Mathf.Abs ( id2 - (id1 + mCurrentPoint) );

            int last = dif1;

            if ( dif1 > dif2 ) 
            { 
                last = dif2; 
            }

            return  last;
        }

        /**
        *  クリア確認
        */
        public void CheckClear ()
        {
            // Only IsClear decides here; the stored clear data plays no part.
            if ( !IsClear () ) return;

            DebugLogManager.I.AddLog ( "ステージクリア" );
            mState = eMagicCircleState.CLEAR;

            mIsNextStage = true;
        }


        /**
        *  魔法陣の消去
        */
        public void SleepAllMagicCircle ()
        {
            // Covers all MAX_POINT entries, not only the current count, so leftovers from a larger
            // previous puzzle are parked too.
            for ( int i = 0; i < MAX_POINT; i++ )
            {
                mPointArray[i].Sleep ();
                mPointArray[i].transform.position = mDeadPos;

                mPosDataArray[i].Sleep ();
                mPosDataArray[i].transform.position = mDeadPos;
            }
        }

        /**
        *  ゲームを終了させます
        */
        public void EndGame ()
        {
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPosDataArray[i].EndGame();
            }
        }

        /**
        *   全点の演出リセットをします
        */
        public void EventReset ()
        {
            // Slot effects are reset before the points' light ends and the points are snapped back
            // onto their slots.
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPosDataArray[i].EventReset ();
            }

            AllPointEndLightAnimation ();

            AdjustPosition ();
        }

        /**
        *   全点の光演出を開始します
        */
        public void AllPointAnimation()
        {
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPointArray[i].StartLightAnimation ();
            }
        }

        /**
        *   全点の光終了演出を開始します
        */
        public void AllPointEndLightAnimation ()
        {
            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPointArray[i].EndLightAnimation ();
            }
        }

        /**
        *  出現演出の開始
        */
        public void AllPointAppearAnimation ( float rate = 1.0f )
        {
            // Appear delays are staggered by slot: with ApperaDelayTime 0.2, five points and rate
            // 1, slot i's point waits 0.04·i, from 0 to 0.16. StartGame passes rate 0, so all
            // points appear together.
            float delay = ApperaDelayTime / mCurrentPoint * rate;

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPosDataArray[i].Point.AppearAnimation ( delay  * i ); 
            }
        }

        /**
        *  消去演出の開始
        */
        public void AllDeleteAnimation ()
        {
            mIsNextStage = false;

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPosDataArray[i].Point.DeleteAnimation ( 0f ); 
            }

            // Raising the flag makes the next LineUpdate restart the line animation.
            mIsLineClear = true;
            mLineControl.SetAlpha ( 1.0f );
        }

        public void StartLineAnimation ()
        {
            mLineControl.SetAlpha ( 1.0f );
            mLineControl.StartAnimation ();
        }

        /**
        *  アニメーション終了位置の取得  
        */
        public Vector3 GetAnimationEndPos ( int id )
        {
            // Uses the same angle as slot id in CreateMagicCircle but 1.5 times Radius, so the
            // position lies outward from that slot.
            Vector3 pos = Vector3.zero;   
            float rad  = Mathf.PI;
            float startAngle = rad / 2.0f;

            pos.x = mCenterPos.x + Radius * 1.5f * Mathf.Cos ( startAngle + ( 2.0f * rad / mCurrentPoint * id ) );
            pos.y = mCenterPos.y + Radius * 1.5f * Mathf.Sin ( startAngle + ( 2.0f * rad / mCurrentPoint * id ) );

            return pos;
        }

        /**
        *  魔法陣の出現エフェクトの開始
        */
        public eMagic PlayMagicEffect ()
        {
            // The animator played is the one for the kind stored before this call; the newly
            // chosen kind is returned and is the one played on the next call.
            mMagicAnimArray[(int)mMagicKind].Play ( "On" );

            if ( IsMagicEffectDebug )
            {
                mMagicKind = FixMagicEfffect;
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound, giving kinds 0 to 3.
                mMagicKind = (eMagic)UnityEngine.Random.Range ( 0, MAGIC_KIND_NUM );
            }

            return mMagicKind;
        }

        /**
        *  ファイナルソリューションの設置
        */
        public void CreateLastAnswer ()
        {
            // Restores the layout recorded by InputLastQuestion and resets the attempt count, so
            // the player restarts the recorded problem.
            mState = eMagicCircleState.WAIT;

            mLineControl.SetAlpha ( 0.0f );

            mDragCount = 0;

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                // Slot i takes back the point it held when the layout was recorded.
                mPosDataArray[i].Point = mPointArray[mLastQuestionPoint[i]];
            }

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                Vector3 pos = Vector3.zero;   
                float rad  = Mathf.PI;
                float startAngle = rad / 2.0f;

                pos.x = mCenterPos.x + Radius * Mathf.Cos ( startAngle + ( 2.0f * rad / mCurrentPoint * i ) );
                pos.y = mCenterPos.y + Radius * Mathf.Sin ( startAngle + ( 2.0f * rad / mCurrentPoint * i ) );

                mPointArray[i].IsCollider ( false );

                mPosDataArray[i].transform.position = pos;
                // PosIDs are rewritten from the slots so the slot relation holds again after the
                // references were replaced.
                mPosDataArray[i].Point.PosID = i;
                mPosDataArray[i].IsCollider ( true );
                mPosDataArray[i].ChangeColliderRadius( mCurrentPoint );
            }

            // Line vertices are set from the points' current transforms; AdjustPosition below then
            // snaps the points onto their slots and redraws the line.
            for ( int i = 0; i < mCurrentPoint + 1; i++ )
            {
                if ( i < mCurrentPoint ) mLine.SetPosition ( i, mPointArray[i].transform.position, true );                 

                if ( i == mCurrentPoint )
                {
                    mLine.SetPosition ( i, mPointArray[0].transform.position, true );
                }
            }

            AllPointAppearAnimation ();
            AdjustPosition ();
        }
#endregion
#region アンドゥ
        /**
        *  最終問題の配置に戻す
        */
        public bool Undo ()
        {
           // Returns false without changes when nothing has been swapped since the last reset, or
           // when the board is in CLEAR or END.
           if ( mDragCount == 0 || (mState != eMagicCircleState.WAIT && mState != eMagicCircleState.DRAG ) ) return false;

            CreateLastAnswer ();
            StartLineAnimation ();
            // Fairies are removed and entered again with the level's full swap limit, matching the
            // attempt count that CreateLastAnswer just reset.
            FairyManager.instance.AllDeleteFairy ();
            FairyManager.instance.EnterFairy ( mLevelDragCount, 0.2f );

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPosDataArray[i].EventReset ();
            }

            AdjustPosition ();

            return true;
        }
#endregion        
#region ゲーム進行
        /**
        *  ゲーム初期化
        */
        public void StartGame (int point, int drag)
        {
            // mDragCount is not reset here.
            mScore            = 0;
            mCurrentPoint     = point;
            mLevelDragCount   = drag;
            mState            = eMagicCircleState.WAIT;

            // Everything is parked first, so pooled items beyond the new point count stay hidden.
            SleepAllMagicCircle ();
            CreateMagicCircle ( point );
            AllPointAppearAnimation ( 0.0f );
        }
  
        /**
        *  ネクストステージへの移行
        */
        public void NextStage (int point, int drag)
        {
            // The score counts stages advanced.
            mScore++; 
            mLevelDragCount   = drag;
            mState            = eMagicCircleState.WAIT;

            SleepAllMagicCircle ();

            // CreateMagicCircle is what sets mCurrentPoint here; NextStage does not assign it
            // directly.
            CreateMagicCircle ( point );
            AdjustPosition ();
            AllPointAppearAnimation ();
        }
    
        /**
        *  レベルの設定
        */
        public void SetLevel ( int level )
        {
        }
#endregion        
#region ステータス
        /**
        *  プレイヤーのドラッグ開始
        */
        public void StartDrag ()
        {
            mState = eMagicCircleState.DRAG;
        }

        /**
        *  プレイヤーのドラッグ終了
        */
        public void EndDrag ()
        {
            mState = eMagicCircleState.WAIT;
        }

        /**
        *  魔法陣のクリア開始
        */
        public void StartClear ()
        {
            mState = eMagicCircleState.CLEAR;
        }

        /**
        *  魔法陣のクリア終了
        */
        public void EndClear ()
        {
            mState = eMagicCircleState.WAIT;
            mIsLineClear = false;
        }
#endregion        //ステータス
#region ゲッターセッター
        public bool IsNextStage ()
        {
            return mIsNextStage;
        }

        public int GetScore ()
        {
            return mScore;
        }

        /**
        *  魔法陣のドラッグ回数取得
        */
        public int GetDragCount ()
        {
            return mDragCount;
        }
        
        /**
        *  残りドラック回数取得
        */
        public int GetRestDragCount ()
        {
            // Positive while swaps remain, negative once the limit is exceeded, and clamped at
            // MIN_REST_DRAG.
            int rest = mLevelDragCount - mDragCount;

            if ( rest < MIN_REST_DRAG ) rest = MIN_REST_DRAG;
                                    
            return rest;
        }
#endregion
#region 配置データ
        public PuzzlePlacementData GetPlacementData ( PuzzlePlacementData place )
        {
            // Walks point IDs upward from the one in slot 0, wrapping at mCurrentPoint, and
            // appends each point's PosID. Entries are added to whatever the list already holds, so
            // callers clear it first when reusing data.
            int start = mPosDataArray[0].Point.ID;

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                int id = i + start;

                if ( id >= mCurrentPoint ) 
                {
                    id -= mCurrentPoint;
                }

                place.PlaceList.Add ( mPointArray[id].PosID );
            }

            return place;
        }

        /// <summary>
        /// PlaceList[i] is read as the slot for point i, and both sides of the slot link are
        /// rebuilt; a list of the wrong length is logged and ignored.
        /// </summary>
        internal void SetPlacementData(PuzzlePlacementData p)
        {
            if ( mCurrentPoint != p.PlaceList.Count )
            {
                DebugLogManager.I.AddError ( "頂点数が違う" );
                return;
            }

            for ( int i = 0; i < mCurrentPoint; i++ )
            {
                mPointArray[i].PosID = p.PlaceList[i];
                mPosDataArray[p.PlaceList[i]].Point = mPointArray[i];
            }

            AdjustPosition ();
        }

        internal void SetClear(PuzzlePlacementData place)
        {
            // Only the reference is stored; IsIslandClear reads its PlaceList at check time, so
            // later changes to that list change the target.
            mClearData = place;
        }
#endregion

    }
}
