using UnityEngine;

namespace cynotor
{
	public class PageAnimation : MonoBehaviour
	{
		/// <summary>
		/// Animation 
		/// </summary>
	    public enum AnimationState
	    {
	        Wait, 	
	        Turn,
	    }

		/// <summary>
		/// Animator of Page
		/// </summary>
		public Animator PageAnimator;

		// Now Animation
	    private AnimationState NowState; 


		// Use this for initialization
	    void Start() 
	    {

			// Exception
	        if (PageAnimator == null)
	        {
	            Debug.LogError("[PageAnimation] PageAnimator not found");
	        }
		
		}
		
		// Update is called once per frame
		void Update () 
		{

		}


		/// <summary>
		/// Set Animation
		/// </summary>
		/// <param name="_inState">State of Animation</param>
	    public void SetAnimation(AnimationState _inState)
	    {

			// Check to set the same State
	        if (_inState == NowState)
	        {
	            return;
	        }


			// Leave NowState
		    switch (NowState)
		    {
				case AnimationState.Wait:
					
					// Wait is a bool that stays on, so it must be switched off before leaving;
					// Turn is a one-shot trigger and needs no reset.
					PageAnimator.SetBool("Wait", false);
					break;
		    }


			// Change State
	        NowState = _inState;

			// Change Animation
	        switch (NowState)
	        {

	            case AnimationState.Wait:
	                PageAnimator.SetBool("Wait", true);
	                break;


	            case AnimationState.Turn:
	                PageAnimator.SetTrigger("Turn");
	                break;
	        }
	    }

	}
}
