/*
 * A slot that turns touches on its collider into drags of the vertex it holds. Update runs only in
 * the WAIT and RESULT_LAST_ANSWER states: a new touch inside the collider is locked to this slot
 * and calls Point.OnDrag, and the release of that same touch id calls Point.OffDrag.
 */
using UnityEngine;

namespace cynotor
{
    public class PointPosData : MonoBehaviour {

        [Header("この座標の座標")]
        public Vector3 Pos = Vector3.zero;

        [Header("この座標にいる頂点")]
        public MagicCirclePoint Point;

        [Header("この座標のID")]
        public int ID;
        
        CircleCollider2D mCollider;
        MagicCirclePoint mChangePoint;
        StatePuzzle mStatePuzzle;

        /// <summary>
        /// Touch id owned by this slot, or DISABLE_ID when it owns none.
        /// </summary>
        int mTouchId = InputManager.DISABLE_ID;
        Vector3 mDeadPos = new Vector3(0.0f, 20.0f, 0.0f);
        /// <summary>
        /// Collider radius read in Awake; ChangeColliderRadius always scales from this, never from
        /// the current radius.
        /// </summary>
        float mOrifinRadius;

        /// <summary>
        /// True from OnButtonDown to OnButtonUp; it stops a second touch from starting another
        /// drag.
        /// </summary>
        bool mIsPush;

        LayerMask mLayer;

        void Awake()
        {
            mCollider = GetComponent<CircleCollider2D>();
            mOrifinRadius = mCollider.radius;
            mStatePuzzle = FindObjectOfType<StatePuzzle>();
            // Mask holding only this object's layer, which is passed to the touch lookup.
            mLayer = 1 << this.gameObject.layer;
        }

        void Update()
        {
            if (mStatePuzzle.State != eGAME_STATE.WAIT && mStatePuzzle.State != eGAME_STATE.RESULT_LAST_ANSWER) return;

            if (InputManager.I.isTouchDown(false) && !mIsPush)
            {
                // Assigns the found touch id and tests it in one step, then locks that id through
                // InputManager before starting the drag.
                if(InputManager.DISABLE_ID != ( mTouchId = InputManager.I.getTouchInCollider( mCollider, mLayer, false ) ) )
                {
                    InputManager.I.setLock(mTouchId, true);
                    OnButtonDown();
                }
            }
            else if( mIsPush && InputManager.I.isUp(mTouchId) )
            {
                OnButtonUp();

                mTouchId = InputManager.DISABLE_ID;
            }
            
        }

        void OnButtonDown()
        {
            Point.OnDrag(mTouchId);
            // With its own collider off, the dragged vertex's trigger cannot register its home
            // slot.
            mCollider.enabled = false;

            mIsPush = true;
        }

        void OnButtonUp()
        {
            Point.OffDrag();
            mCollider.enabled = true;

            mIsPush = false;
        }

        public void IsCollider(bool flag)
        {
            mCollider.enabled = flag;
        }


        public void ChangeColliderRadius(float point)
        {
            // The radius scales inversely with point: 12 keeps the original, 24 halves it and 6
            // doubles it.
            mCollider.radius = mOrifinRadius * 12.0f / point;
        }

        /// <summary>
        /// Unlike EventReset, this also gives up the owned touch id.
        /// </summary>
        public void EndGame()
        {
            Point.EndGame();
            mCollider.enabled = true;
            mIsPush = false;
            mTouchId = InputManager.DISABLE_ID;
        }

        public void EventReset()
        {
            Point.Reset();
            mCollider.enabled = true;
            mIsPush = false;
        }

        public void Sleep()
        {
            transform.position = mDeadPos;
            IsCollider(false);
        }
    }
}
