/*
 * Handles one selectable pin. It arms a touch that starts on the pin's 2D collider, and when that
 * touch is released over the same collider it reports itself to PinManager, asks whether the pin
 * counts as cleared, and opens Window with DataListNumber. A flick cancels the armed touch. The
 * same Update also advances a timed alpha fade of DrawSprite, which SetFade starts and SetAlpha
 * applies; SelectPinManager drives these fades and visibility through isDraw.
 */
using UnityEngine;
using Rect = UnityEngine.Rect;

namespace cynotor{
public class SelectPinControl : MonoBehaviour {



	public SelectPinManager PinManager;
	[SerializeField]
	private int DataListNumber = 0;			//参照するちｌなーじゅDataListの中のList番号	

	[SerializeField]
	private SpriteRenderer DrawSprite = null;

	[SerializeField]
	private PopUpWindow Window = null;
	
	private bool isTouch = false;			//操作可能状態の時 true
	private bool isFade = false;
	private bool FadeOut = false;

	private float FadeCnt = 0.0f;

	[SerializeField]	//フェード処理用
	private float FadeTime = 1.0f;

	private float Alpha = 1.0f;

	void Start () {
		if(PinManager == null){
			Debug.LogError("[SelectPinControl] PinManager not found");
		}
	}
	
	// Update is called once per frame
	void Update () {
		bool isCleared = false;

		if(isTouch == false){			//押せない状態のその時
			if(CheckTouchDown()){		//押された判定がいっこでも見つかったら!!
				isTouch = true;
			}
		}else{
			//フリックしたらタッチ状態全解除
			if(InputManager.I.isFlicked(0)){
				isTouch = false;
			}
			//離したとき
			else if(InputManager.I.isUp(0)){
				//離したのがその判定の物であるか
				if(InputManager.I.isTouchInCollider(0,InputStatus.up,GetComponent<Collider2D>())){
					// ChkTouchPinNum must run first, because ChkTouchCurrenPinIsCleared compares
					// the index it stores.
					PinManager.ChkTouchPinNum(this);
					isCleared = PinManager.ChkTouchCurrenPinIsCleared();
					if(Window.SetStageSelectWindow(DataListNumber,isCleared)){
						InputManager.I.isEnabled = false;
					}
				}

				// Whether the release lands on this pin or elsewhere, the touch is disarmed.
				isTouch = false;
			}
		}
		if(isFade == true){
			FadeCnt += Time.deltaTime;
			if(FadeOut){
				// With FadeTime 1.0 and 0.25 s elapsed, a fade-out gives alpha 0.75 and a fade-in
				// gives 0.25. Clamp01 keeps the last frame's overshoot inside 0..1.
				Alpha = 1.0f- (FadeCnt / FadeTime);
			}else{
				Alpha = (FadeCnt / FadeTime);
			}
			SetAlpha( Mathf.Clamp01(Alpha) );
			if(FadeCnt >= FadeTime){
				FadeCnt = 0.0f;
				isFade = false;
			}
		}
	}
	
	//---------------------------------------------------------------------
	//タッチ判定系
	//---------------------------------------------------------------------
	//flick等にできるように変更。
	bool CheckTouchDown(){
		if( InputManager.I.isDown(0) &&
			InputManager.I.getTouchInCollider(this.gameObject.GetComponent<Collider2D>()) != InputManager.DISABLE_ID  ){
			return true;
		}

		return false;
	}

	//---------------------------------------------------------------------
	//自分が指しているステージ番号を返す
	//---------------------------------------------------------------------
	public int GetStageDataListNum(){
		return 0;
	}

	//---------------------------------------------------------------------
	//表示非表示用
	//---------------------------------------------------------------------
	public bool isDraw{	get{ return DrawSprite.enabled;} set{ DrawSprite.enabled = value;} }


	public void SetAlpha(float _inAlpha){
		Color col = DrawSprite.color;
		Alpha = _inAlpha;
		col.a = Alpha;
		DrawSprite.color = col;
	}

	/// <summary>
	/// Returns false if a fade is already running or if alpha is already at the end point of the
	/// requested direction.
	/// </summary>
	public bool SetFade(bool _FadeOut){
		if(isFade){
			return false;
		}
		// Alpha holds the value last written by SetAlpha or by the fade. A pin that is already
		// fully transparent therefore cannot start another fade-out, and a fully opaque pin cannot
		// start a fade-in.
		if(_FadeOut){
			if(Alpha <= 0.0f){
				return false;
			}
		}else{
			if(Alpha >= 1.0f){
				return false;
			}
		}
		FadeOut = _FadeOut;
		FadeCnt = 0.0f;
		isFade = true;
		return true;
	}
}
}
