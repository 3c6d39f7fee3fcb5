/*
 * Drives a blinking line by writing values into the material of the MeshStraightLineRender on the
 * same object. While the animation runs, Update adds scaled time to BlinkTimer and writes it to
 * the shader's "_Timer" float. SetAlpha writes "_Alpha" on its own. The two ResetAnimation
 * overloads stop the blinking and push the kept, zeroed or given timer so the line's state is
 * visible at once.
 */
namespace cynotor
{
using UnityEngine;

[RequireComponent(typeof(MeshStraightLineRender))]
    public class IslandLineMaterialControl : MonoBehaviour
    {
        [SerializeField][Header("線の速度(秒)")]
        private float BlinkSpeed = 1.0f;

        private MeshStraightLineRender LineRender;
        private float BlinkTimer = 0;               // 点滅させるためのタイマ
        private bool isStartAnimation = false;      // アニメーションを開始しているか？

        void Start()
        {
            LineRender = GetComponent<MeshStraightLineRender>();
            if (LineRender == null)
            {
                Debug.LogError("[LineMaterialControl] MeshStraightLineRender not found");
            }
        }

        void Update()
        {
            if (isStartAnimation)
            {
                // BlinkSpeed scales time. With BlinkSpeed 2, half a second adds 1.0 to BlinkTimer.
                BlinkTimer += Time.deltaTime * BlinkSpeed;
                SetAnimationTimer(BlinkTimer);
            }
        }
        //---------------------------------------
        //ライン描画クラスのマテリアルを取得して渡された値を反映する
        
        public void SetAlpha(float _inAlpha)
        {
            // If the renderer has no material yet, the call does nothing and the value is lost
            // rather than kept for later.
            Material mat = LineRender.GetMaterial();
            if (mat == null)
            {
                return;
            }

            mat.SetFloat("_Alpha", _inAlpha);
        }

        /// <summary>
        /// 線の点滅アニメーションの時間をセットする
        /// </summary>
        /// <param name="_inTime"></param>
        public void SetAnimationTimer(float _inTime)
        {
            Material mat = LineRender.GetMaterial();
            if (mat == null)
            {
                return;
            }
            mat.SetFloat("_Timer", _inTime);
        }

        /// <summary>
        /// 線の点滅アニメーションをスタートする
        /// </summary>
        public void StartAnimation()
        {
            // Only sets the flag. Blinking resumes from the current BlinkTimer, so reset first to
            // start from zero.
            isStartAnimation = true;
        }

        /// <summary>
        /// 線の点滅アニメーションをリセットする
        /// </summary>
        /// <param name="_ResetBlinkTime">点滅させるためのタイマをリセットするか？</param>
        public void ResetAnimation(bool _ResetBlinkTime = false)
        {
            //アニメーション中断
            isStartAnimation = false;

            //タイマーのリセットオプションを選択していれば
            if (_ResetBlinkTime)
            {
                BlinkTimer = 0.0f;
            }

            // Written even when the timer is kept, so the line freezes at its current point in the
            // blink.
            SetAnimationTimer(BlinkTimer);
        }

        /// <summary>
        /// 線の点滅アニメーションをリセットし、タイマを任意の値にする
        /// </summary>
        /// <param name="_InBlinkTime">点滅させるためのタイマに設定する値</param>
        public void ResetAnimation(float _InBlinkTime)
        {
            //アニメーション中断
            isStartAnimation = false;

            // Lets a caller stop the line at a chosen point in its blink.
            BlinkTimer = _InBlinkTime;

            SetAnimationTimer(BlinkTimer);
        }

    }
}
