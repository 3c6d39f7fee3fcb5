using UnityEngine;

namespace cynotor
{
/// <summary>
/// Countdown for the round. It ends the game once the time drops below zero.
/// </summary>
public class EndlessTimer : MonoBehaviour {

	[SerializeField]
	private float mTime;

	[Header("始める時間")]
	public float StartTime = 60.0f;

	[Header("水晶アニメーション")]
	public Animator CrystalBallAnim;

	private bool mIsPause;
	private bool mIsGameEnd;
	// Use this for initialization
	void Start () {
		mTime = StartTime;
	}
	
	// Update is called once per frame
	void Update () {

		if (mIsPause) 
		{
			return;
		}

		// Also stops while the game manager reports a pause.
		if(GameManager.instance.IsPause())
		{
			return;
		}

		if (mTime > 0.0f) 
		{
			mTime -= Time.deltaTime;

			//0秒以下になったら
			if(mTime < 0.0f)
			{
				// ゲーム終了フラグを立てる
				mIsGameEnd = true;

				mTime = 0.0f;
			}
		}
	}

	//時間開始
	public void StartGame()
	{
		mTime = StartTime;
		// Resets the time but leaves the timer paused until Play is called.
		mIsPause = true;
		mIsGameEnd = false;
	}

	//時間のセット
	public void SetTimer(float time)
	{
		mTime = time;
	}

	//ポーズをかける
	public void Pause()
	{
		mIsPause = true;
	}

	//ポーズを解除する
	public void Play()
	{
		mIsPause = false;
	}

	//時間切れかどうか
	public bool IsEnd()
	{
		return mIsGameEnd;
	}

	//時間をたす
	public void AddTimer(float time)
	{
		// A negative time can end the round at once. The crystal animation matches the sign, and
		// zero plays nothing.
		mTime += time;

		//たす場合
		if(time > 0.0f)
		{
			CrystalBallAnim.Play("Crystal_TimeAdd");
		}
		else if(time < 0.0f)
		{
			CrystalBallAnim.Play("Crystal_TimeSubtract");
		}

		if (mTime < 0.0f)
		{
			mIsGameEnd = true;
			mTime = 0.0f;
		}
	}

	//時間を取得
	public float GetTime()
	{
		return mTime;
	}

	//デバッグ用表示
	public void OnGUI()
	{
	}
}
}
