using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// One page of the book: plays its turn animation and fades its sub texture color.
	/// </summary>
	public class PageControl : MonoBehaviour
	{
		/// <summary>
		/// Animation of this page
		/// </summary>
		public PageAnimation MyAnimation; 

		/// <summary>
		/// Page Object
		/// </summary>
		public GameObject PageObject;



		// Turn Time
		float TurnTimeCnt;
		[SerializeField]
	    float TurnTimer = 1f;

	    // Turn State
	    bool isAnimationTurn;



	    Color mOriginColor;
	    Color mChangeColor;
	    float mChangeColorCurrentTimer;
	    float mChangeColorTimer = 1.5f;


	    // Use this for initialization
	    void Start() 
		{

			// Exception
	        if (MyAnimation == null) 
			{
	            Debug.LogError("[PageControl] PageAnimation not found");
	        }
	        if (PageObject == null) 
	        {
	            Debug.LogError("[PageControl] PageObject not found");
	        }

	        // Read once here; ResetColor writes this value back.
	        mOriginColor = PageObject.GetComponent<Renderer>().material.GetColor("_SubTexColor");

		}

	   // Update is called once per frame
	    void Update()
	    {
	        CheckTurnAnimation();


	        //カラーが指定された場合の変更
	        if (mChangeColorCurrentTimer > 0)
	        {
	            mChangeColorCurrentTimer -= Time.deltaTime;

	            //経過時間補正
	            if (mChangeColorCurrentTimer <= 0)
	            {
	                mChangeColorCurrentTimer = 0;
	            }

	            // Rate climbs from 0 to 1 over mChangeColorTimer, e.g. 0.75s left of 1.5s gives a
	            // blend of 0.5 between original and target color.
	            float tRate = mChangeColorCurrentTimer / mChangeColorTimer;
	            tRate = 1f - tRate;

	            // Each frame blends from the original color, not the last one, so a new SetColor
	            // restarts from the original.
	            Color tNextColor = mOriginColor;
	            tNextColor += (mChangeColor - tNextColor) * tRate;

	            if (PageObject == null)
	            {
	                return;
	            }
	            PageObject.GetComponent<Renderer>().material.SetColor("_SubTexColor", tNextColor);
	        }

	    }

		/// <summary>
		/// Disitinguish the time of Turn animation 
		/// </summary>
	    void CheckTurnAnimation()
	    {

	        if (isAnimationTurn == true)
	        {

	            TurnTimeCnt += Time.deltaTime;

	            // The turn is treated as finished after TurnTimer seconds, then the page returns
	            // to Wait.
	            if (TurnTimeCnt >= TurnTimer)
	            {

	                MyAnimation.SetAnimation(PageAnimation.AnimationState.Wait);
	                TurnTimeCnt = 0;
	                isAnimationTurn = false;

	            }

	        }

	    }


		/// <summary>
		/// To Set the texture of Magic.
		/// </summary>
	    /// <param name="_inTex">Texture</param>
	    public void SetMagicTexture(Texture _inTex)
	    {

	        if (PageObject == null)
	        {
	            return;
	        }

	        PageObject.GetComponent<Renderer>().material.SetTexture("_SubTex",_inTex);

	    }



		/// <summary>
		/// Check a status of Animation with turning.
		/// </summary>
		/// <returns>Turning=true,Non=false</returns>
		public bool IsAnimationTurn(){
			return isAnimationTurn;
		}


		/// <summary>
		/// Next Page.
		/// </summary>
		/// <returns>already turned=false, other=true</returns>
		public bool NextPage()
		{

			if (isAnimationTurn == true)
			{
				return false;
			}

			MyAnimation.SetAnimation(PageAnimation.AnimationState.Turn);
			isAnimationTurn = true;
			return true;
		}
		

		/// <summary>
		/// Set Transformation(3D Ver) in this Object.
		/// </summary>
		/// <param name="inZ">Z-axis position =float.</param>
		public void SetTransformZ(float inZ)
		{
			Vector3 NewPosition = transform.position;
			NewPosition.z = inZ;
			transform.position = NewPosition;
		}

	    /// <summary>
	    /// Change the sub texture color gradually to the given color
	    /// </summary>
	    /// <param name="_color">Color to change to</param>
	    public void SetColor( Color _color )
	    {
	        if (PageObject == null)
	        {
	            return;
	        }

	        mChangeColor = _color;
	        mChangeColorCurrentTimer = mChangeColorTimer;

	        // With a nonpositive timer the fade is skipped and the color is set at once.
	        if (mChangeColorTimer <= 0)
	        {
	            PageObject.GetComponent<Renderer>().material.SetColor("_SubTexColor", _color);
	        }
	    }

	    /// <summary>
	    /// Restore the original color
	    /// </summary>
	    public void ResetColor()
	    {
	        if (PageObject == null)
	        {
	            return;
	        }
	        mChangeColorCurrentTimer = 0;
	        PageObject.GetComponent<Renderer>().material.SetColor("_SubTexColor", mOriginColor);
	    }


	    void OnDestroy()
	    {
	        ResetColor();
	    }
	}
}
