/*
 * Turns a sprite with a 2D collider into a touch button read through InputManager. A touch that
 * starts inside the collider claims its touch id and shows the pressed look. When that touch lifts
 * without a flick and still over the collider, OnTap is sent to this object's components, and the
 * normal look returns. A static list of every live button lets ResetButton release all pressed
 * ones. The static isButtonEnable switches all buttons at once, while isEnabled pauses a single
 * button.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cynotor
{
    [RequireComponent(typeof(Collider2D))]
    public class GUIButton : MonoBehaviour
    {
        SpriteRenderer sRenderer;

        public enum TYPE
        {
            SCALE = 0,
            SPRITE = 1,
            NONE,
        }

        //SCALE : ボタンが押されたときのスケール
        //SPRITE：ボタンが押されたときのスプライト
        //NONE  : 何もなし
		[SerializeField]
		[Header("押されたときの挙動")]
        private TYPE type;

        //ボタンが押されたときのスライトの差し替え
		[SerializeField]
		[Header("（TYPE : SPRITE時）押されているときのスプライト")]
        private Sprite pushOnSprite;
        private Sprite mPushWait;
        private Collider2D mButton;

		private bool mIsPush;
		private LayerMask mLayer;

		public bool isEnabled = true;

        //ボタンが押されたときのスケール変化
		[Header("（TYPE : SCALE時）押されているときのスケール")]
		[SerializeField]
        private Vector3 pushScale = Vector3.one * 0.15f;
		[SerializeField]
		[Header("（TYPE : SCALE時）押されているときの不透明度")]
        private float pushAlpha = 0.6f;

        //リセット用のボタン
        private static List<GUIButton> mTargets = new List<GUIButton>();

        private int mTouchId = InputManager.DISABLE_ID;
        public static bool isButtonEnable = true;

        /// <summary>
        /// 初期化処理.
        /// </summary>
        void Awake()
        {
            // The sprite present at Awake becomes the normal sprite that is restored on release.
            mPushWait = gameObject.GetComponent<SpriteRenderer>().sprite;
			// The mask holds only this object's layer; for layer 5 it is 32.
			mLayer = 1 << gameObject.layer;

            mTargets.Add(this);
			isEnabled = true;
            mButton = transform.GetComponent<Collider2D>();
            sRenderer = transform.GetComponent<SpriteRenderer>();
        }

        void OnDestroy()
        {
            mTargets.Remove(this);
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        void Update()
        {
			// When isEnabled is false, the reset check in UpdateStatus is skipped too, so a held
			// button stays pressed.
			if (!isEnabled) return;
            UpdateStatus();
        }

        /// <summary>
        /// ボタンの状態を更新します.
        /// </summary>
        void UpdateStatus()
        {
            //ボタンをタップした場合.
            if (InputManager.I.isTouchDown(false) && !mIsPush && isButtonEnable) 
            {
                // getTouchInCollider returns DISABLE_ID when no touch hits the collider, and the
                // button then stays unpressed.
                if ((mTouchId = InputManager.I.getTouchInCollider(mButton, mLayer, false)) != InputManager.DISABLE_ID)
                {
                    // The lock taken here is released in OnReset.
                    InputManager.I.setLock(mTouchId, true);
                    OnButtonDown();
                }
            }
            //押している間の処理.
            else if (mIsPush && InputManager.I.isUp(mTouchId) && isButtonEnable)
            {
                //ボタンの上で離したら.
                if (!InputManager.I.isFlicked(mTouchId) && InputManager.I.isTouchInCollider(mTouchId, InputStatus.up, mButton, mLayer))
                {
                    // SendMessage calls OnTap on every component of this object that defines it.
                    SendMessage("OnTap");
                }

                OnButtonUp();
                mTouchId = InputManager.DISABLE_ID;
            }

            //ボタンの処理が押されている状態でボタンが無効化されていた時処理をリセット
            if (mIsPush && !isButtonEnable)
            {
                // Disabling all buttons mid-press restores the normal look and drops the touch
                // without sending OnTap.
                OnReset();
            }
        }

        /// <summary>
        /// ボタンを押したとき.
        /// </summary>
        void OnButtonDown()
        {
            // ボタンの押されたときのスケールに合わせて、押された時の挙動.
            switch (type)
            {
                case TYPE.SCALE:
                    // The scale drops by pushScale and OnButtonUp adds it back; with the default
                    // 0.15, each axis goes from 1 to 0.85 and back.
                    mButton.transform.localScale -= pushScale;
				//色を変更
				 Color pressedColor =  mButton.gameObject.GetComponent<SpriteRenderer>().color;
				 pressedColor.a = pushAlpha;
				 sRenderer.color = pressedColor;
                     break;
                case TYPE.SPRITE:
                    sRenderer.sprite = pushOnSprite;
                    break;
            }
            mIsPush = true;
        }

        /// <summary>
        /// ボタンを離したとき.
        /// </summary>
        void OnButtonUp()
        {
            switch (type)
            {
                case TYPE.SCALE:
                    mButton.transform.localScale += pushScale;
                    // Release sets the colour to white, not to the colour read on press.
                    sRenderer.color = Color.white;
                    break;
                case TYPE.SPRITE:
                    sRenderer.sprite = mPushWait;
                    break;
            }
            mIsPush = false;
        }

        /// <summary>
        /// ボタンの状態をリセットする.
        /// </summary>
        void OnReset()
        {
            OnButtonUp();
            InputManager.I.setLock(mTouchId, false);
            mTouchId = InputManager.DISABLE_ID;
        }

        /// <summary>
        /// ボタンを無効化する.
        /// </summary>
        public static void DisableButton()
        {
            isButtonEnable = false;
        }

        /// <summary>
        /// ボタンを有効化する.
        /// </summary>
        public static void EnableButton()
        {
            isButtonEnable = true;
        }

        /// <summary>
        /// ボタンの状態をリセットする.
        /// </summary>
        public static void ResetButton()
        {
            // Only buttons with mIsPush set are reset, and each goes through OnReset, which
            // unlocks its touch id.
            foreach (GUIButton target in mTargets)
            {
                if (target.mIsPush) target.OnReset();
            }
        }

        /// <summary>
        /// 通常・押された際のスプライトの変更
        /// </summary>
        /// <param name="wait">通常時のスプライト</param>
        /// <param name="push">押された際のスプライト</param>
        public void SetSprite(Sprite wait, Sprite push)
        {
            // Neither overload changes the sprite on screen; in SPRITE mode a new normal sprite
            // appears at the next release.
            pushOnSprite = push;
            mPushWait = wait;
        }

		/// <summary>
		/// 通常のスプライトの変更を行う
		/// </summary>
		/// <param name="wait">通常時のスプライト</param>
		public void SetSprite(Sprite wait)
		{
			mPushWait = wait;
		}

	}
}
