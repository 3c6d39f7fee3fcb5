/*
 * Fades every child Image and Text of the title panel in or out with one alpha taken from an
 * AnimationCurve. SetAppear and SetDisappear reset the shared timer and raise one of two flags.
 * Update then advances the timer and applies the curve's value at mTimer.mTimeRate to every cached
 * graphic. Buttons are disabled as soon as a fade-out starts and re-enabled only when a fade-in
 * completes. In island mode the panel starts fully transparent with buttons disabled.
 */
namespace cynotor
{
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

 public class TitleDock : MonoBehaviour
    {
        
        [SerializeField]
        [Header("遷移時の透明度アニメーション")]
        AnimationCurve mTitleDisappearAnimation;
        [SerializeField]
        AnimationCurve mTitleAppearAnimation;
        [SerializeField]
        [Header("アニメーション時間")]
        float mAnimationTime = 1.0f;

        //すべてのテキスト、イメージ
        Image[] mImages;
        Text[] mTexts;

        /// <summary>
        /// mIsDisappear and mIsAppear mark a running fade. The setters clear the other flag, so at
        /// most one runs.
        /// </summary>
        bool mIsDisappear = false;
        bool mIsAppear = false;
        /// <summary>
        /// Records the target state, set at the start of a fade and not at its end. The bool
        /// overloads compare against it.
        /// </summary>
        bool mIsVisible = true;

        GameTimer mTimer = new GameTimer();

        void Start()
        {
            // Cached once in Start. Images and Texts added later are not faded, while buttons are
            // looked up afresh each time.
            mImages = transform.GetComponentsInChildren<Image>();
            mTexts = transform.GetComponentsInChildren<Text>();

            // The timer's limit is copied once here. Changing mAnimationTime after Start does not
            // change the fade length.
            mTimer.mTimeLimit = mAnimationTime;

            //アイランドモードの時は透明な状態で表示
            if (GameManager.NowMode == GameManager.MODE.ISLAND)
            {
                // Marked hidden so that a later SetAppear(false) still fades the panel in.
                mIsVisible = false;

                foreach (var value in mImages)
                {
                    var color = value.color;
                    color.a = 0.0f;
                    value.color = color;
                }
                var buttons = GetComponentsInChildren<Button>();
                foreach (var value in buttons)
                {
                    value.enabled = false;
                }

                foreach(var value in mTexts)
                {
                    var color = value.color;
                    color.a = 0.0f;
                    value.color = color;
                }
            }
        }

        void Update()
        {
            if (mIsDisappear)
            {
                // When update() returns true the flag clears, but the alpha below is still applied
                // once more for this frame.
                if (mTimer.update())
                {
                    mIsDisappear = false;
                }

                float alpha =  mTitleDisappearAnimation.Evaluate(mTimer.mTimeRate);

                foreach (var value in mImages)
                { 
                    var color = value.color;
                    color.a = alpha;
                    value.color = color;
                }

                foreach (var value in mTexts)
                {
                    var color = value.color;
                    color.a = alpha;
                    value.color = color;
                }

            }
            else if (mIsAppear)
            {
                if (mTimer.update())
                {
                    mIsAppear = false;

                    // Buttons come back only after a fade-in ends, so clicks cannot land on a
                    // half-visible title.
                    var buttons = GetComponentsInChildren<Button>();
                    foreach (var value in buttons)
                    {
                        value.enabled = true;
                    }
                }

                float alpha = mTitleAppearAnimation.Evaluate(mTimer.mTimeRate);

                foreach (var value in mImages)
                {
                    var color = value.color;
                    color.a = alpha;
                    value.color = color;
                }

                foreach (var value in mTexts)
                {
                    var color = value.color;
                    color.a = alpha;
                    value.color = color;
                }
            }

        }

        /// <summary>
        /// タイトル消すアニメーション開始
        /// </summary>
        public void SetDisappear()
        {
            mIsVisible = false;
            mTimer.mTimeCnt = 0.0f;
            mIsAppear = false;
            mIsDisappear = true;

            // Disabled at once, so the title cannot be clicked while it fades out.
            var buttons = GetComponentsInChildren<Button>();
            foreach (var value in buttons)
            {
                value.enabled = false;
            }
        }

        /// <summary>
        /// タイトル消すアニメーション開始
        /// </summary>
        /// <param name="restart">すでに今の状態になっていても再度開始するか？</param>
        public void SetDisappear(bool restart)
        {
            // Skipped if already hidden or fading out, unless restart forces the fade to begin
            // again from the timer's start.
            if (mIsVisible || restart)
            {
                SetDisappear();
            }
        }

        /// <summary>
        /// タイトル出すアニメーション開始
        /// </summary>
        public void SetAppear()
        {
            mIsVisible = true;
            mTimer.mTimeCnt = 0.0f;
            mIsAppear = true;
            mIsDisappear = false;
        }

        /// <summary>
        /// タイトル出すアニメーション開始
        /// </summary>
        /// <param name="restart">すでに今の状態になっていても再度開始するか？</param>
        public void SetAppear(bool restart)
        {
            // Skipped if already visible or fading in, unless restart is true.
            if (!mIsVisible || restart)
            {
                SetAppear();
            }
        }
    }
}
