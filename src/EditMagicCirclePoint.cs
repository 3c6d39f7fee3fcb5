/*
 * A puzzle-editor vertex that spins every frame, follows a touch while dragged, and glides to a
 * goal along MoveCurve after SetMove. EditPointPosData starts and ends each drag through OnDrag
 * and OffDrag. While the drag lasts the collider is on, so trigger events record in mChangePoint
 * which other vertex it is over. On release that position ID goes to
 * EditPuzzleManager.ChangePointInGame before the manager realigns positions, and Sleep parks the
 * object at mDeadPos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cynotor {
    public class EditMagicCirclePoint : MonoBehaviour {

        /// <summary>
        /// Sentinel stored in mChangePoint when the dragged vertex is not over another vertex;
        /// OffDrag asks for a swap only when the value differs from it.
        /// </summary>
        private const int NOT_CHANGE = -1;

        [Header("ID")]
        public int ID;
        [Header("座標のID")]
        public int PosID;

        [Header("今ドラッグされているかどうか")]
        public bool IsDrag = false;
        [Header("移動中かどうか")]
        public bool IsMove = false;

        /// <summary>
        /// Screen-space depth of the vertex and the world offset from touch to vertex, both
        /// captured in OnDrag and reused in each Update while dragging.
        /// </summary>
        Vector3 mScreenPoint;
        Vector3 mOffset;
        CircleCollider2D mCollider;

        ScaleAnimation mScaleAnimation;
        GradationAnimation mGradationAnimation;
        AppearAnimation mAppearAnimation;

        Vector3 mStartPos = Vector3.zero; //初期位置
        Vector3 mGoalPos = Vector3.zero;  //終着位置
        [Header("移動アニメーションカーブ")]
        public AnimationCurve MoveCurve;

        float mMoveCurrentTime = 0.0f;//残り時間
        float mMoveTime = 0.5f;//どの時間でゴールへつくか

        Vector3 mDeadPos = new Vector3(0, 20, 0);// 死亡位置

        int mTouchID = 0;
        int mChangePoint = NOT_CHANGE;

        void Awake()
        {
            mCollider = GetComponent<CircleCollider2D>();
            mScaleAnimation = GetComponentInChildren<ScaleAnimation>();
            mGradationAnimation = GetComponentInChildren<GradationAnimation>();
            mAppearAnimation = GetComponentInChildren<AppearAnimation>();
        }

        void Update()
        {
            transform.Rotate(Vector3.forward, 2.0f);

            if (IsMove)
            {
                if (mMoveCurrentTime > 0)
                {
                    mMoveCurrentTime -= Time.deltaTime;
                    if (mMoveCurrentTime < 0) //小さくなって止まるときのため
                    {
                        mMoveCurrentTime = 0;
                    }

                    // rate falls from 1 to 0, so the curve is sampled from 0 to 1; with mMoveTime
                    // 0.2 and 0.05 s elapsed, mMoveCurrentTime is 0.15, rate is 0.75 and the curve
                    // is read at 0.25. The clamp above makes the last step sample the curve at
                    // exactly 1. Only x and y are interpolated, so z becomes 0.
                    float rate = mMoveCurrentTime / mMoveTime;

                    Vector3 pos = Vector3.zero;
                    pos.x = mStartPos.x + ( mGoalPos.x - mStartPos.x) * MoveCurve.Evaluate(1-rate);
                    pos.y = mStartPos.y + ( mGoalPos.y - mStartPos.y) * MoveCurve.Evaluate(1-rate);

                    transform.position = pos;
                }
                else
                { //時間
                    IsMove = false;
                }
            }


            if (IsDrag)
            {
                Vector3 touchPos = InputManager.I.getTouch(mTouchID);
                Vector3 pos = new Vector3(touchPos.x, touchPos.y, mScreenPoint.z);
                // Adding mOffset keeps the grab point under the finger instead of snapping the
                // centre to it; z is then flattened to 0.
                Vector3 targetPos = Camera.main.ScreenToWorldPoint(pos) + mOffset;

                targetPos.z = 0.0f;
                transform.position = targetPos;
            }
        }

        public void OnDrag(int touch)
        {
            IsDrag = true;
            mTouchID = touch;
            mCollider.enabled = true;
            mChangePoint = NOT_CHANGE;

            Vector3 touchPos = InputManager.I.getTouch(mTouchID);
            mScreenPoint = Camera.main.WorldToScreenPoint(transform.position);
            // The offset is the vertex position minus the world point of the touch at the vertex's
            // own screen depth, so Update can reproduce the same relative placement.
            mOffset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, mScreenPoint.z));

            EditPuzzleManager.instance.StartDrag();
        }

        public void OffDrag()
        {
            // The swap is requested before AdjustPosition and EndDrag are called; a release over
            // no vertex skips it and only realigns.
            if (mChangePoint != NOT_CHANGE)
            {
                EditPuzzleManager.instance.ChangePointInGame(PosID, mChangePoint);
            }

            IsDrag = false;
            mCollider.enabled = false;

            EditPuzzleManager.instance.AdjustPosition();
            EditPuzzleManager.instance.EndDrag();
        }

        public void Reset()
        {
            IsDrag = false;
            mCollider.enabled = false;
            mChangePoint = NOT_CHANGE;
            EditPuzzleManager.instance.EndDrag();
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Point")
            {
                EditPointPosData point = other.GetComponent<EditPointPosData>();
                mChangePoint = point.Point.PosID;
                point.Point.StartLightAnimation();
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Point")
            {
                EditPointPosData point = other.GetComponent<EditPointPosData>();
                point.Point.EndLightAnimation();
                // Leaving a vertex clears the target only if it is the current one, so moving out
                // of an older overlap does not drop a newer one.
                if (mChangePoint == point.Point.PosID)
                    mChangePoint = NOT_CHANGE;
            }
        }

        public void IsCollider(bool flag)
        {
            mCollider.enabled = flag;
        }

        public void StartLightAnimation()
        {
            mScaleAnimation.StartAnimation();
            mGradationAnimation.StartAnimation();
        }

        public void EndLightAnimation()
        {
            mScaleAnimation.EndAnimation();
            mGradationAnimation.EndAnimation();
        }

        public void AppearAnimation(float delay = 0)
        {
            mAppearAnimation.Play(delay);
        }

        public void DeleteAnimation(float delay = 0)
        {
            mAppearAnimation.PlayReverse(delay);
            Vector3 pos = EditPuzzleManager.instance.GetAnimationEndPos(PosID);
            mAppearAnimation.PlayPos(transform.localPosition, pos);
        }

        public void SetMove(Vector3 goal, float time = 0.2f)
        {
            IsMove = true;
            // Starts from the current world position, so calling it mid-move restarts the glide
            // from wherever the vertex is now.
            mStartPos = transform.position;
            mGoalPos = goal;
            mMoveTime = time;
            mMoveCurrentTime = mMoveTime;
        }

        public void EndGame()
        {
            IsDrag = false;
            mCollider.enabled = false;
            EndLightAnimation();

            EditPuzzleManager.instance.AdjustPosition();
        }

        public void Sleep()
        {
            IsDrag = false;
            IsMove = false;
            mCollider.enabled = false;
            // Parking at mDeadPos with IsMove false keeps Update from moving it back; only the
            // spin continues.
            transform.position = mDeadPos;
            EndLightAnimation();
        }

    }
}
