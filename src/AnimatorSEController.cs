/*
 * Plays the sound names in mSETable one after another, each time an animation event calls Call. It
 * goes back to the first entry whenever a new state or trigger is started through PlayAnimation or
 * PlayAnimationTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cynotor
{
	public class AnimatorSEController : MonoBehaviour 
	{
		[Header("再生するSE")]
		[SerializeField]
		private List<string> mSETable = new List<string>();
	
		private int mSECount;
		private int mIndex;
		private Animator mAnimator;

		void Start () 
		{
			mAnimator = GetComponent<Animator>();
			mSECount = mSETable.Count;
		}
		
		public void PlayAnimation( string state )
		{
			mIndex = 0;		
			mAnimator.Play( state );
		}

		public void PlayAnimationTrigger( string trigger )
		{
			mIndex = 0;		
			mAnimator.SetTrigger( trigger );
		}

		public void Call()
		{
			if( mSECount <= mIndex )
			{
				DebugLogManager.I.AddWarning( "AnimationSEController.cs Call : SETable length is not enough!" );
				return;
			}
			Sound.Play( mSETable[mIndex] );
			++mIndex;

			// Wraps around. With three entries, successive calls play entries 0, 1, 2 and then 0
			// again.
			if( mSECount <= mIndex )
			{
				mIndex = 0;
			}
		}
	}
}
