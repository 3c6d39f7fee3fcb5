/*
 * Plays a timed pose animation on a sprite object. Each frame, Update counts the remaining time
 * down and turns it into a 0..1 rate. The Inspector curves and the gradient map that rate to
 * rotation, scale, colour and, when requested, position. Play runs the rate from 0 up to 1,
 * PlayReverse runs it from 1 down to 0, and PlayPos adds a position track between two given
 * points. Once the time runs out, Update calls Stop on every idle frame, which clears the
 * direction and position flags.
 */
using UnityEngine;

namespace cynotor
{
	public class AppearAnimation : MonoBehaviour {
		[Header("時間")]
		public float AnimTime = 1.0f;

		[Header("座標(ローカル)")]
		public Vector3 StartPos = Vector3.zero;
		public Vector3 EndPos = Vector3.zero;
		public AnimationCurve PosCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 0.0f));

		[Header("回転")]
		public Vector3 StartRotate = Vector3.zero;
		public Vector3 EndRotate = Vector3.zero;
		public AnimationCurve RotateCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 0.0f));

		[Header("大きさ")]
		public Vector3 StartScale = Vector3.one;
		public Vector3 EndScale = Vector3.one;
		public AnimationCurve ScaleCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f));

		[Header("グラデーション")]
		public Gradient Gradation;
		
		SpriteRenderer mRender;
		private bool mIsAppear;
		private bool mIsDelete;
		private bool mIsLocal;
		private bool mIsPos;
		private bool mIsPlay = false;
		private float mAnimCurrentTime = 0.0f; //アニメーション残り時間

		void Start()
		{
			mRender = GetComponent<SpriteRenderer>();
		}

		void Update()
		{
			if (mAnimCurrentTime > 0.0f)
			{
				mAnimCurrentTime -= Time.deltaTime;
				if (mAnimCurrentTime < 0.0f) mAnimCurrentTime = 0.0f;
				// The rate is remaining time over AnimTime, capped at 1, so a start delay holds
				// the first pose. For example, with AnimTime 1 and Play(0.5) the counter starts at
				// 1.5, and after flipping the pose stays at rate 0 for half a second.
				float rate = mAnimCurrentTime / AnimTime;
				if (rate > 1.0f) rate = 1.0f;

				//アニメーションを反対再生
				if (mIsAppear) rate = 1.0f - rate;
				else if (mIsDelete) { }

				//座標を設定
				if (mIsPos)
				{
					Vector3 vec = Vector3.zero;
					vec.x = StartPos.x + ((EndPos.x - StartPos.x) * PosCurve.Evaluate(rate));
					vec.y = StartPos.y + ((EndPos.y - StartPos.y) * PosCurve.Evaluate(rate));
					// Only x and y follow the curve, and z is written as 0. With mIsLocal false,
					// the parent's localPosition is moved instead of this object's.
					if(mIsLocal) transform.localPosition = vec;
					else transform.parent.localPosition = vec;
				}

				//角度を設定
				Vector3 vecrot = Vector3.zero;
				vecrot.x = StartRotate.x + ((EndRotate.x - StartRotate.x) * RotateCurve.Evaluate(rate));
				vecrot.y = StartRotate.y + ((EndRotate.y - StartRotate.y) * RotateCurve.Evaluate(rate));
				vecrot.z = StartRotate.z + ((EndRotate.z - StartRotate.z) * RotateCurve.Evaluate(rate));
				transform.localEulerAngles = vecrot;

				//大きさを設定
				Vector3 vecscale = Vector3.one;
				vecscale.x = StartScale.x + ((EndScale.x - StartScale.x) * ScaleCurve.Evaluate(rate));
				vecscale.y = StartScale.y + ((EndScale.y - StartScale.y) * ScaleCurve.Evaluate(rate));
				transform.localScale = vecscale;

				//グラデーションを設定
				mRender.color = Gradation.Evaluate(rate);
			}
			else
			{
				Stop();
			}
		}

		/// <summary>
		/// アニメーションを開始する
		/// </summary>
		public void Play(float delay = 0.0f)
		{
			mAnimCurrentTime = AnimTime + delay;
			mIsPlay = true;
			mIsAppear = true;
			mIsDelete = false;
		}

		/// <summary>
		/// アニメーションを終了する
		/// </summary>
		public void PlayReverse(float delay = 0.0f)
		{
			mAnimCurrentTime = AnimTime + delay;
			mIsPlay = true;
			mIsAppear = false;
			mIsDelete = true;
			mIsPos = false;
		}

		public void PlayPos(Vector3 startPos, Vector3 endPos)
		{
			// mIsPos survives only while time remains, because an idle frame calls Stop and clears
			// it. PlayPos leaves the direction flags alone, so after a Stop the rate runs from 1
			// down to 0.
			mAnimCurrentTime = AnimTime;
			mIsPlay = true;
			mIsPos = true;
			StartPos = startPos;
			EndPos = endPos;
		}

		/// <summary>
		/// ローカル座標で座標を更新するように
		/// </summary>
		/// <param name="flag">定義されていない場合　true</param>
		public void SetLocal(bool flag = true)
		{
			mIsLocal = flag;
		}

		/// <summary>
		/// アニメーションを停止する
		/// </summary>
		public void Stop()
		{
			mAnimCurrentTime = 0.0f;
			mIsPlay = false;
			mIsAppear = false;
			mIsDelete = false;
			mIsPos = false;
		}

		/// <summary>
		/// アニメーションが再生しているかを返す
		/// </summary>
		/// <returns></returns>
		public bool IsPlay()
		{
			return mIsPlay;
		}
	}
}
