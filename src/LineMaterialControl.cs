/*
 * Drives the line material's shader parameters every frame. _Timer grows with time while
 * StartAnimation is on, and _Add ping-pongs between 0 and 1 in fixed per-frame steps. _Color eases
 * from the color captured at Start toward a color set by SetColor. Every setter reads the material
 * through the sibling MeshStraightLineRender, which Start looks up, so the setters rely on Start
 * having run.
 */
using UnityEngine;

namespace cynotor
{
// ラインのマテリアルを制御する
[RequireComponent(typeof(MeshStraightLineRender))]
public class LineMaterialControl : MonoBehaviour {

	/// <summary>
	/// Upper bound that keeps BlinkTimer from growing without end.
	/// </summary>
	private const float MAX_BLINK = 100000.0f;

	[SerializeField]
	//アニメーションを始めるか
	public bool isStartAnimation = false;
	//線の出現アニメーションを始めるか
	public bool isStartLine = false;
	public bool isStopColorAnimation = true;

	MeshStraightLineRender LineRender;

	[SerializeField]
	float BlinkSpeed = 1.0f;
	[SerializeField]
	float BlinkTimer = 0;

	[SerializeField]
	float ColorSpeed = 0.02f;
	/// <summary>
	/// Starts at -1, so the first rise to 1 takes twice as long. When isStartLine is set, Start
	/// sets it to 1 instead, so the pulse begins by fading down.
	/// </summary>
	float ColorTimer = -1;

	Color mOriginColor;//もとのライン色

	Color mChangeColor;//色を変えたいとき
	float mChangeColorTimer;
	float mChangeColorCurrentTimer;

	bool	mIsFailed = false;

	bool isAddtive = true;

	float mAddRate = 1.0f;

	// Use this for initialization
	void Start () {
		LineRender = GetComponent<MeshStraightLineRender>();
		if(LineRender == null)
		{
			Debug.LogError("[LineMaterialControl] MeshStraightLineRender not found");	
		}

		Material mat = LineRender.GetMaterial();
		if (mat == null)
		{
			return;
		}
		//もとの色をおぼえる
		mOriginColor = mat.color;

		//最初線が生成されるアニメーション
		if(isStartLine)
		{
			ColorTimer = 1.0f;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		//アニメーションするか
		if(!isStartAnimation)
		{
			BlinkTimer = 0.0f;
		}
		else
		{
			BlinkTimer += Time.deltaTime * BlinkSpeed;
		}

		if(BlinkTimer >= MAX_BLINK)
		{
			BlinkTimer = MAX_BLINK;
		}

		//一つのシェーダーで送光する用のためにパラメータ設定
		SetAnimationTimer(BlinkTimer);

		//点滅アニメーション
		//点滅 or 戻る
		if(isStopColorAnimation)
		{
			//点滅
			if (isAddtive)
			{
				// The step is per frame, not per second: at ColorSpeed 0.02 and rate 1, going from
				// 0 to 1 takes 50 frames.
				ColorTimer += ColorSpeed * mAddRate;
				if(ColorTimer >= 1.0f)
				{
					//不正解線時のみ点滅中止
					if(!mIsFailed)
					{
						// After DeepLine, mIsFailed keeps the value pinned at 1 instead of turning
						// back down.
						isAddtive = false;
					}
					ColorTimer = 1.0f;
				}
			}
			else//戻る
			{
				ColorTimer -= ColorSpeed * mAddRate;
				if(ColorTimer <= 0.0f)
				{
					isAddtive = true;
					ColorTimer = 0.0f;
				}
			}
		}

		//一つのシェーダーで点滅する用のためにパラメータ設定
		SetColorTimer(ColorTimer);

		//色を元に戻すアニメーション
		if (mChangeColorCurrentTimer > 0.0f)
		{
			//元に戻すタイマー更新
			mChangeColorCurrentTimer -= Time.deltaTime;
			if (mChangeColorCurrentTimer <= 0.0f)
			{
				mChangeColorCurrentTimer = 0.0f;
			}

			//補完用
			float t = mChangeColorCurrentTimer / mChangeColorTimer;
			t = 1.0f - t;
			
			//現在色を計算
			Color col = mOriginColor;
			col = col + (mChangeColor - col) * t;

			//色をセット
			Material mat = LineRender.GetMaterial();
			if (mat == null)
			{
				return;
			}
			mat.SetColor("_Color", col);
		}
	}

	//一つのシェーダーでアルファ値を設定するためにパラメータ設定
	public void SetAlpha(float _inAlpha)
	{
		Material mat = LineRender.GetMaterial();
		if (mat == null)
		{
			return;
		}
		mat.SetFloat("_Alpha", _inAlpha);
	}

	//一つのシェーダーで点滅する用のためにパラメータ設定
	public void SetColorTimer(float _inTime)
	{
		Material mat = LineRender.GetMaterial();
		if (mat == null)
		{
			return;
		}
		mat.SetFloat("_Add", _inTime);
	}

	//一つのシェーダーで送光する用のためにパラメータ設定
	public void SetAnimationTimer(float _inTime)
	{
		Material mat = LineRender.GetMaterial();
		if (mat == null)
		{
			return;
		}
		mat.SetFloat("_Timer",_inTime);
	}

	//送光のアニメーションを始める処理
	public void StartAnimation()
	{
		isStartAnimation = true;
	}

	//送光のアニメーションをリセットする処理
	public void ResetAnimation()
	{
		isStartAnimation = false;
		BlinkTimer = 0;
		ResetDeepLine();
		SetAnimationTimer(BlinkTimer);
	}

	public void SetColor(Color _color,float time)
	{
		Material mat = LineRender.GetMaterial();
		if (mat == null)
		{
			return;
		}
		mChangeColor = _color;
		mChangeColorTimer = time;
		mChangeColorCurrentTimer = mChangeColorTimer;

		// A zero or negative time sets the color at once. Update then skips the blend, because the
		// timer is not above zero.
		if (mChangeColorTimer <= 0.0f)
		{
			mat.SetColor("_Color", _color);
		}
	}

	public void ResetColor()
	{
		Material mat = LineRender.GetMaterial();
		if (mat == null)
		{
			return;
		}
		mat.SetColor("_Color", mOriginColor);
	}

	// OnDestroyで色をリセットしておく
	void OnDestroy()
	{
		// Writes back the color captured at Start so the material is not left tinted.
		ResetColor();
	}

	public void DeepLine()
	{
		// Doubles the pulse step and forces the pulse to rise.
		mAddRate = 2.0f;
		isAddtive = true;
		mIsFailed = true;
	}

	public void ResetDeepLine()
	{
		mAddRate = 1.0f;
		mIsFailed = false;
		ColorTimer = 0.0f;
	}
}
}
