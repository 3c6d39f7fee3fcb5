using UnityEngine;

namespace cynotor
{
/// <summary>
/// Shows the remaining move count and plays an animation whenever it changes.
/// </summary>
public class LifeGUI : MonoBehaviour {

	private TextMesh mText;

	private int mCurrentLife;
	private int mOldLife;

	private TransformAnimator mTransAnim;

	// Use this for initialization
	void Start ()
	{
		mText = this.GetComponent< TextMesh >();

		mTransAnim = GetComponent< TransformAnimator >();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// パズルマネージャ取得して、ドラッグ数を取ってくる
		mCurrentLife = IMonoSingleton<PuzzleManager>.instance.GetRestDragCount();

		//減ったとき
		if(mCurrentLife < mOldLife)
		{
			mTransAnim.Play();
		}
		//増えたとき
		else if(mCurrentLife > mOldLife)
		{
			mTransAnim.Play();
		}

		//セット
		mText.text = mCurrentLife.ToString();

		// Remembers this frame's value so the next frame can detect a change.
		mOldLife = mCurrentLife;
	}
}
}
