using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// Switches each area's background Animator from its before state to its after state once.
	/// </summary>
	public class BackGroundControl : MonoBehaviour 
	{
		/// <summary>
		/// Current sphere's Animator
		/// </summary>
		public Animator IceAnimator;
		public Animator FireAnimator;
		public Animator LightAnimator;

		/// <summary>
		/// Check if there was any animation play point
		/// </summary>
		private bool isChangeIce;
		private bool isChangeFire;
		private bool isChangeLight;


		void Awake()
		{
			//Check the exception
			if (IceAnimator == null)
			{
				Debug.LogError ("[BackGroundControl] IceAnimator not found");
			}
			if (FireAnimator == null)
			{
				Debug.LogError ("[BackGroundControl] FireAnimator not found");
			}
			if (LightAnimator == null)
			{
				Debug.LogError ("[BackGroundControl] LightAnimator not found");
			}
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Initializes the background.
		/// </summary>
		public void InitializeBackground(IslandProgressData _SaveData)
		{
			//Before animation to after
			if(_SaveData.IsAreaCleared(IslandStageElementType.FLAME))
			{
				// The FLAME area drives IceAnimator and WATER drives FireAnimator, so this pairing
				// decides which background reacts to which clear.
				IceAnimator.SetTrigger ("After");
				// The flag stops ChangeAnimation from playing the transition again for an area
				// already shown as cleared.
				isChangeIce = true;
			}
			if(_SaveData.IsAreaCleared(IslandStageElementType.WATER))
			{
				FireAnimator.SetTrigger ("After");
				isChangeFire = true;
			}
			if(_SaveData.IsAreaCleared(IslandStageElementType.LIGHT))
			{
				LightAnimator.SetTrigger ("After");
				isChangeLight = true;
			}
		}

		/// <summary>
		/// Changes the animation.
		/// </summary>
		/// <param name="_ChangeArea">Change area.</param>
		public void ChangeAnimation( ISLAND_AREA _ChangeArea )
		{
			switch(_ChangeArea)
			{
			//Changes a Fire Animation
			case ISLAND_AREA.FIRE_FOREST:

				//check the animation status
				if( !isChangeFire )
				{
					FireAnimator.SetTrigger( "Change" );
					isChangeFire = true;
				}

				break;

			//Changes a Ice Animation
			case ISLAND_AREA.ICE_MOUNTAIN:

				//check the animation status
				if( !isChangeIce )
				{
					IceAnimator.SetTrigger( "Change" );
					isChangeIce = true;
				}

				break;


			//Changes a Light Animation
			case ISLAND_AREA.LIGHT_TREE:

				//check the animation status
				if( !isChangeLight )
				{
					LightAnimator.SetTrigger( "Change" );
					isChangeLight = true;
				}

				break;
			}
		}
	}
}
