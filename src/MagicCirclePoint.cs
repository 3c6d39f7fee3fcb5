/*
 * A puzzle vertex that spins, glides along a curve and follows a touch while it is dragged.
 * PointPosData calls OnDrag with a touch id and OffDrag on release. Between those calls the
 * collider is enabled, so the trigger callbacks can record which other vertex's slot it is over,
 * and OffDrag hands that pair to PuzzleManager.ChangePointInGame before asking for a clear check.
 * Each frame Update drives three separate things: the spin or its slow-down after StopRotate, a
 * timed move started by SetMove, and drag-following, which runs only in the WAIT and
 * RESULT_LAST_ANSWER states. Reset, EndGame and Sleep each end a drag and disable the collider.
 */
using UnityEngine;

namespace cynotor
{
    public class MagicCirclePoint : MonoBehaviour {

        /// <summary>
        /// Sentinel held in mChangePoint when no slot is overlapped; OffDrag skips the swap when it
        /// sees it.
        /// </summary>
        private const int NOT_CHANGE = -1;

        Vector3 mStartPos = Vector3.zero;
        Vector3 mGoalPos = Vector3.zero;
        /// <summary>
        /// Fixed position that Sleep parks the vertex at.
        /// </summary>
        Vector3 mDeadPos = new Vector3(0.0f, 20.0f, 0.0f);
        /// <summary>
        /// SetMove overwrites this with its time argument, which defaults to 0.2 s, so 0.5 only
        /// lasts until the first call.
        /// </summary>
        float mMoveTime = 0.5f;
        /// <summary>
        /// Length of the slow-down after StopRotate, and also the divisor that scales each frame's
        /// turn into the range 1 to 0 degrees.
        /// </summary>
        float mRotateTime = 0.5f;

        [Header("ID")]
        public int ID;

        [Header("座標のID")]
        public int PosID;

        [Header("今ドラッグされているかどうか")]
        public bool IsDrag;

        [Header("移動中かどうか")]
        public bool IsMove;

        [Header("移動アニメーションカーブ")]
        public AnimationCurve MoveCurve;

        /// <summary>
        /// Only the z (screen depth) of this is reused, so touch points are unprojected onto the
        /// vertex's own depth.
        /// </summary>
        Vector3 mScreenPoint;
        /// <summary>
        /// World distance from the touch point to the vertex centre at drag start, so the vertex
        /// keeps its grab point instead of jumping under the finger.
        /// </summary>
        Vector3 mOffset;
        CircleCollider2D mCollider;
        ScaleAnimation mScaleAnimation;
        GradationAnimation mGradationAnimation;
        AppearAnimation mAppearAnimation;
        StatePuzzle mStatePuzzle;

        float mMoveCurrentTime;
        float mRotateCurrentTime;
        float mSoundDelay;
        int mTouchID;
        /// <summary>
        /// Set when the slow-down finishes and cleared by AppearAnimation; while set, the constant
        /// spin stays off.
        /// </summary>
        bool mIsStop;

        /// <summary>
        /// PosID of the slot currently overlapped, or NOT_CHANGE when there is none.
        /// OnTriggerExit2D clears it only on leaving that slot, so leaving one slot for another still
        /// ends with the last slot entered.
        /// </summary>
        int mChangePoint = NOT_CHANGE;

        void Awake()
        {
            mCollider = GetComponent<CircleCollider2D>();
            mScaleAnimation = GetComponentInChildren<ScaleAnimation>();
            mGradationAnimation = GetComponentInChildren<GradationAnimation>();
            mAppearAnimation = GetComponentInChildren<AppearAnimation>();
            mStatePuzzle = FindObjectOfType<StatePuzzle>();
        }

        void Update()
        {
            // The remaining time over mRotateTime gives this frame's angle, for example 0.25 s
            // left of 0.5 turns 0.5 degrees. Once the time passes zero it is clamped, the last
            // frame turns 0 degrees, and mIsStop keeps the spin below from resuming.
            if (mRotateCurrentTime > 0.0f)
            {
                mRotateCurrentTime -= Time.deltaTime;

                if (mRotateCurrentTime < 0.0f)
                {
                    mIsStop = true;
                    mRotateCurrentTime = 0.0f;
                }

                float move = mRotateCurrentTime / mRotateTime;
                transform.Rotate(Vector3.forward, move);
            }
            else if (!mIsStop)
            {
                // Degrees per frame, not scaled by deltaTime, so the spin speed follows the frame
                // rate.
                transform.Rotate(Vector3.forward, 2.0f);
            }

            if (mSoundDelay > 0.0f)
            {
                mSoundDelay -= Time.deltaTime;
            }

            if (IsMove)
            {
                if (mMoveCurrentTime > 0.0f)
                {
                    mMoveCurrentTime -= Time.deltaTime;

                    if (mMoveCurrentTime < 0.0f)
                    {
                        mMoveCurrentTime = 0.0f;
                    }

                    // The fraction of the move still left, with 1 - move fed to the curve as
                    // progress. Example: a 0.2 s move after 0.05 s gives move 0.75, so the curve
                    // is sampled at 0.25.
                    float move = mMoveCurrentTime / mMoveTime;

                    // Only x and y are interpolated, and z starts from Vector3.zero, so a moving
                    // vertex always sits at z 0.
                    Vector3 pos = Vector3.zero;
                    pos.x = mStartPos.x + (mGoalPos.x - mStartPos.x) * MoveCurve.Evaluate(1.0f - move);
                    pos.y = mStartPos.y + (mGoalPos.y - mStartPos.y) * MoveCurve.Evaluate(1.0f - move);

                    transform.position = pos;
                }
                else
                {
                    // The frame where the time reached zero already placed the vertex at the curve
                    // value for 1, so stopping here leaves it there.
                    IsMove = false;
                }
            }

            // Dragging only follows the touch during WAIT and RESULT_LAST_ANSWER. Rotation and
            // moves above still run in every state.
            if (mStatePuzzle.State != eGAME_STATE.WAIT && mStatePuzzle.State != eGAME_STATE.RESULT_LAST_ANSWER) return;

            if (IsDrag)
            {
                Vector3 touch = InputManager.I.getTouch(mTouchID);
                Vector3 curScreenPoint = new Vector3(touch.x, touch.y, mScreenPoint.z);

                Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + mOffset;
                // Kept at z 0, matching the positions the glide produces.
                curPosition.z = 0.0f;
                transform.position = curPosition;
            }
        }

        /// <summary>
        /// Cancels any glide, turns the collider on so slots can be detected, and clears the
        /// previous choice. It then captures the grab offset for Update before notifying
        /// PuzzleManager.
        /// </summary>
        public void OnDrag(int touch)
        {
            IsMove = false;

            IMonoSingleton<PuzzleManager>.instance.AdjustPosition(false);
            IsDrag = true;
            mTouchID = touch;

            mCollider.enabled = true;
            mChangePoint = NOT_CHANGE;

            Vector3 touchPos = InputManager.I.getTouch(mTouchID);
            mScreenPoint = Camera.main.WorldToScreenPoint(transform.position);
            mOffset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, mScreenPoint.z));

            IMonoSingleton<PuzzleManager>.instance.StartDrag();
            Sound.Play(SEList.InGameNodeSelect);
        }

        /// <summary>
        /// The swap passes this vertex's PosID and the overlapped vertex's PosID, and it is skipped
        /// while GameManager reports a pause. The clear check runs even when nothing was swapped,
        /// except in RESULT_LAST_ANSWER. Turning the collider off stops further trigger events from
        /// changing mChangePoint.
        /// </summary>
        public void OffDrag()
        {
            if (mChangePoint != NOT_CHANGE)
            {
                if( false == IMonoSingleton<GameManager>.instance.IsPause() )
                {
                    IMonoSingleton<PuzzleManager>.instance.ChangePointInGame(PosID, mChangePoint);
                }
            }

            if (mStatePuzzle.State !=  eGAME_STATE.RESULT_LAST_ANSWER) {
                IMonoSingleton<PuzzleManager>.instance.CheckClear();
            }

            IsDrag = false;
            mCollider.enabled = false;

            IMonoSingleton<PuzzleManager>.instance.AdjustPosition( false );
            IMonoSingleton<PuzzleManager>.instance.EndDrag();
        }

        /// <summary>
        /// Like OffDrag without the swap or clear check; the choice is discarded and position is
        /// left as is.
        /// </summary>
        public void Reset()
        {
            IsDrag = false;
            IsMove = false;
            mCollider.enabled = false;

            mChangePoint = NOT_CHANGE;
            IMonoSingleton<PuzzleManager>.instance.EndDrag();
        }

        /// <summary>
        /// Fires only while mCollider is enabled, which is during a drag. It reads the PosID of the
        /// vertex that occupies the entered slot and highlights that vertex.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Point")
            {
                PointPosData point = other.GetComponent<PointPosData>();
                mChangePoint = point.Point.PosID;

                point.Point.StartLightAnimation();
                Sound.Play(SEList.InGameNodeOverlap);
            }
        }

        /// <summary>
        /// Any slot that is left loses its highlight, but the choice is cleared only when that slot
        /// was the last one entered.
        /// </summary>
        public void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Point")
            {
                PointPosData point = other.GetComponent<PointPosData>();
                point.Point.EndLightAnimation();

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

        public void AppearAnimation(float delay = 0.0f)
        {
            // Update counts this down.
            mSoundDelay = delay;
            mAppearAnimation.Play(delay);
            mIsStop = false;
        }

        /// <summary>
        /// Plays the appear animation in reverse while moving from the current local position to
        /// the end position PuzzleManager gives for this PosID.
        /// </summary>
        public void DeleteAnimation(float delay = 0.0f)
        {
            mAppearAnimation.PlayReverse(delay);
            Vector3 goalPosition = IMonoSingleton<PuzzleManager>.instance.GetAnimationEndPos(PosID);
            mAppearAnimation.PlayPos(transform.localPosition, goalPosition);
        }

        public void StopRotate()
        {
            // Calling this again restarts the slow-down at the full time, with the turn back at 1
            // degree per frame.
            mRotateCurrentTime = mRotateTime;
        }

        public void CreateEffect()
        {
            GameObject effect = Instantiate(Resources.Load("cynotor/Prefabs/Particle/FairyDeadParticle"), transform.position, Quaternion.identity) as GameObject;
            // The spawned effect is destroyed 2 seconds after creation.
            Destroy(effect, 2.0f);
        }

        /// <summary>
        /// The start is taken from the current position. With a time of 0, Update skips the
        /// interpolation and clears IsMove on the next frame without moving the vertex.
        /// </summary>
        public void SetMove(Vector3 goal, float time = 0.2f)
        {
            IsMove = true;
            mStartPos = transform.position;
            mGoalPos = goal;

            mMoveTime = time;
            mMoveCurrentTime = mMoveTime;
        }

        /// <summary>
        /// Unlike Sleep, this leaves IsMove and the position untouched, so a running glide
        /// finishes.
        /// </summary>
        public void EndGame()
        {
            IsDrag = false;
            mCollider.enabled = false;
            EndLightAnimation();

            IMonoSingleton<PuzzleManager>.instance.AdjustPosition(false);
        }

        public void Sleep()
        {
            IsDrag = false;
            IsMove = false;
            mCollider.enabled = false;
            transform.position = mDeadPos;
            EndLightAnimation();
        }
    }
}
