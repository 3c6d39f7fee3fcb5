using UnityEngine;

namespace cynotor
{
	public class GradationAnimation : MonoBehaviour
	{
		public Gradient Gradation;

		public bool mIsAnim;
		public bool IsLoop;
		
		public float AnimTime = 1.0f;

		private float mAnimCurrentTime = 0.0f;
		private SpriteRenderer mRender;

		void Awake()
		{	
			mRender = GetComponent<SpriteRenderer>();
		}
		
		void Update()
		{
			if (!mIsAnim) return;

			// The gradient is read from 1 down to 0. At zero the time refills, and that frame
			// keeps the colour; without IsLoop the animation stops there.
			if (mAnimCurrentTime > 0.0f)
			{
				mAnimCurrentTime -= Time.deltaTime;
				float rate = mAnimCurrentTime / AnimTime;
				mRender.color = Gradation.Evaluate(rate);
			}
			else
			{
				mAnimCurrentTime = AnimTime;
				mIsAnim = IsLoop;
			}
		}

		public void EndAnimation()
		{
			mIsAnim = false;
			// Restores plain white, not any earlier tint.
			mRender.color = Color.white;
		}

		public void StartAnimation()
		{
			mIsAnim = true;
			mAnimCurrentTime = AnimTime;
			mRender.color = Color.white;
		}

	}
}
