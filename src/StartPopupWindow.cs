/*
 * Controls a popup that slides from its starting local position to mCenterPos with
 * AppearAnimation, and from there to mEndPos with DeleteAnimation. It shows a number in its child
 * TextMesh and has a child StartAnswerGenerator draw and animate the target figure. Wakeup and
 * Sleep move it back to its start or to mDeadPos without animation.
 */
using UnityEngine;

namespace cynotor
{
	public class StartPopupWindow : MonoBehaviour
	{
		// AppearAnimation、DeleteAnimationを持ったオブジェクトが行う
		private AppearAnimation mAppearAnimation;
		private DeleteAnimation mDeleteAnimation;

		private StartAnswerGenerator mGenerator;

		private TextMesh mText;

		private Vector3 mDeadPos = new Vector3( 0.0f, 20.0f, 0.0f );
		private Vector3 mStartPos;
		private Vector3 mCenterPos = new Vector3( 0.0f, -0.35f, 0.0f );
		private Vector3 mEndPos = new Vector3( 6.0f, -6.0f, 0.0f );

		private void Start ()
		{
			mAppearAnimation = GetComponent<AppearAnimation>();
			mDeleteAnimation = GetComponent<DeleteAnimation>();
			mAppearAnimation.SetLocal( true );
			mDeleteAnimation.SetLocal( true );

			mGenerator = transform.FindChild( "StartAnswerGenerator" ).GetComponent<StartAnswerGenerator>();
			mText = GetComponentInChildren<TextMesh>();

			// The position captured at Start is both where Appear begins and where Wakeup returns
			// the window.
			mStartPos = transform.localPosition;
		}

		private void Update ()
		{
		}

		// 出現
		public void Appear()
		{
			mAppearAnimation.Play();
			mAppearAnimation.PlayPos( mStartPos, mCenterPos );
		}

		// 出現中？
		public bool IsStartPlay()
		{
			return mAppearAnimation.IsPlay();
		}

		// 消失
		public void Delete()
		{
			mDeleteAnimation.Play();
			mDeleteAnimation.PlayPos( mCenterPos, mEndPos );
		}

		// 消失中？
		public bool IsDeletePlay()
		{
			return mDeleteAnimation.IsPlay();
		}
				
		public void SetDragNum( int num )
		{
			mText.text = num.ToString();	
		}

		// アクティブにする（起動する）
		public void Wakeup()
		{
			transform.localPosition = mStartPos;
		}

		// 寝かせる（休止する）
		public void Sleep()
		{
			transform.localPosition = mDeadPos;
		}
		
		public void Generate( PuzzlePlacementData place )  
		{
			// 正解の図形を描く
			mGenerator.SetSortingLayer("GUI");
			mGenerator.CreateAnswer( place );
			// 描いた正解図形の点と線を出現させる
			mGenerator.AllPointAppearAnimation();
			mGenerator.StartLineAnimation();
		}
	}
}
