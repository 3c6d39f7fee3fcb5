/*
 * A single answer point that rotates 0.25 degrees about z each frame. It plays its child
 * AppearAnimation forward to show itself or in reverse to hide, and Sleep parks it at the same
 * off-screen spot that AnswerGenerator uses.
 */
using UnityEngine;

namespace cynotor
{
public class AnswerPoint : MonoBehaviour {

	[Header("ID")]
	public int ID;

	[Header("座標のID")]
	public int PosID;

	//出現アニメーションコンポーネント
	private AppearAnimation mAppearAnimation;
	//画面外の座標
	Vector3 mDeadPos = new Vector3(0.0f,20.0f,0.0f);

	// Awake関数
	void Awake()
	{
		//出現アニメーションを取ってくる
		mAppearAnimation = GetComponentInChildren<AppearAnimation>();
	}
	
	// Update関数
	void Update()
	{
		//オブジェクトを回転させる
		transform.Rotate(new Vector3(0,0,0.25f));
	}

	//出現アニメーション開始
	public void AppearAnimation(float delay = 0)
	{
		mAppearAnimation.Play(delay);
	}

	//消えるアニメーション開始
	public void DeleteAnimation(float delay = 0)
	{
		mAppearAnimation.PlayReverse(delay);
	}

	public void Sleep()
	{
		transform.position = mDeadPos;
	}
}
}
