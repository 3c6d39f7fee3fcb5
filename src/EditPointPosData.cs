/*
 * A touch target for one vertex slot: it detects a new touch inside its own collider, locks that
 * touch and hands it to the EditMagicCirclePoint in Point. When that same touch is released, it
 * ends the drag. Its collider is off while the drag lasts and back on afterwards. Sleep parks the
 * slot at mDeadPos with the collider off.
 */
using UnityEngine;

namespace cynotor {
    public class EditPointPosData : MonoBehaviour {

        [Header("この座標の座標")]
        public Vector3 Pos = Vector3.zero;
        [Header("この座標のID")]
        public int ID;
        [Header("この座標にいる頂点")]
        public EditMagicCirclePoint Point;
        CircleCollider2D mCollider;
        MagicCirclePoint mChangePoint;

        float mOrifinRadius;

        bool mIsPush = false;
        int mTouchId = InputManager.DISABLE_ID;
        LayerMask mLayer;

        Vector3 mDeadPos = new Vector3(0, 20, 0);// "使われていないポイント"のスリープ座標

        void Awake()
        {
            mCollider = GetComponent<CircleCollider2D>();
            mOrifinRadius = mCollider.radius;
            // Bit mask of this object's own layer; layer 8, for example, gives 256.
            mLayer = (LayerMask)(1 << gameObject.layer);
        }

        void Update()
        {
            if (InputManager.I.isTouchDown(false) && !mIsPush)// 座標用コライダーにタッチ判定が入った
            {
                // mTouchId is overwritten by every search, but mIsPush is set only when a touch
                // inside the collider is found.
                if ((mTouchId = InputManager.I.getTouchInCollider(mCollider, mLayer, false)) != InputManager.DISABLE_ID)
                {
                    InputManager.I.setLock(mTouchId, true);
                    OnButtonDown();
                }
            }
            else if (mIsPush && InputManager.I.isUp(mTouchId))// 座標用コライダーがタッチ状態だった時に、タッチが離された
            {
                OnButtonUp();
                mTouchId = InputManager.DISABLE_ID;
            }
        }

        // 長押ししたときの処理 座標用コライダーにタッチ判定が入りだした時に呼ばれる。
        void OnButtonDown()
        {
            Point.OnDrag(mTouchId);
            mCollider.enabled = false;
            mIsPush = true;
        }

        // 長押しを開放した時の処理 座標用コライダーにタッチ判定が外れた時に呼ばれる。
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

        public void ChangeColliderRadius( float point )
        {
            // Scales inversely with point: 12 keeps the original radius, 24 halves it and 6
            // doubles it.
            mCollider.radius = mOrifinRadius * 12.0f / point;
        }

        // ゲーム終了時処理
        public void EndGame()
        {
            Point.EndGame();
            mCollider.enabled = true;
            mIsPush = false;
            mTouchId = InputManager.DISABLE_ID;
        }

        // イベント初期化時処理
        public void EventReset()
        {
            Point.Reset();
            mCollider.enabled = true;
            // Unlike EndGame, this leaves mTouchId unchanged.
            mIsPush = false;
        }

        // スリープ処理（ほとんどの場面ではIsActiveをOFFにするだけで十分だが、システム的に使っていない座標をIsActiveを使わず、位置と
        //               "当たり判定だけ"をOFFにする必要があったため、新たにスリープ処理を作成
        public void Sleep()
        {
            transform.position = mDeadPos;
            IsCollider(false);
        }
    }
}
