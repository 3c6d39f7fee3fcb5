/*
 * Manages the SelectPinControl pins of one island area. It shows or hides pins, their colliders
 * and their fades by how many are cleared, and draws a red line through the cleared pins and a
 * closed magic line through all pins in DrawMagicLineOrder. While IsPlayCurrentPinAnimation is set
 * and IsClear is not, it spins and scales the current pin. A tap on its own 2D collider is
 * forwarded to IslandManager.TouchArea with MyArea. SetDrawNum sets the cleared count and current
 * pin that DrawPinArray, SetDrawLine and the touch checks read.
 */
using UnityEngine;
using Rect = UnityEngine.Rect;

namespace cynotor{
public class SelectPinManager : MonoBehaviour 
{
	public IslandModeManager IslandManager;


	[SerializeField]
	public ISLAND_AREA MyArea = ISLAND_AREA.INVALID;


	public MeshStraightLineRender DrawLine;
	public MeshStraightLineRender DrawMagicLine;
	public SelectPinControl[] PinArray;
	public int[] DrawMagicLineOrder;

	[Header("ピンの回る速度")]
	public float PinRotSpeed = 2.0f;

	[Header("ピンのスケーリングアニメーション(x,y)=(スケール,時間)")]
	public AnimationCurve PinScaleCurve;

	private int TouchPinNum = -1;

	private int StageNum = 0;
	private int ClearPinNum = 0;
	private int CurrentPin = 0;
	
	private float ScaleTimer = 0.0f;

	private bool isTouch = false;			//操作可能状態の時 true
	private bool isClear = false;
	private bool isPlayPinAnimation = false;


	
	// Use this for initialization
	void Start () 
    {
		if(IslandManager == null){
			Debug.LogError ("[SelectPinManager] IslandModeManager not found");
		}
		if(DrawLine == null){
			Debug.LogError ("[SelectPinManager] MeshStraightLineRender not found");
		}
		if(DrawMagicLine == null){
			Debug.LogError ("[SelectPinManager] MeshStraightLineRender not found");
		}
		
		if(PinArray.Length <= 0){
			Debug.LogError ("[SelectPinManager] SelectPinControlArray No Data");
		}
		if(DrawMagicLineOrder.Length <= 0){
			Debug.LogError ("[SelectPinManager] DrawMagicLineArray No Data");
		}
		
		StageNum = PinArray.Length;
		
		// The line has one vertex more than there are pins, so the last vertex can return to the
		// first pin in the order and close the loop. With 3 pins and order {2,0,1}, the vertices
		// are pins 2, 0, 1, 2.
		DrawMagicLine.SetVertexCount(PinArray.Length+1);

		for(int i=0; i<=PinArray.Length; i++){
			int pinIndex = 0;
			if(i >= PinArray.Length ){
				pinIndex = DrawMagicLineOrder[0];
			}else{
				pinIndex = DrawMagicLineOrder[i];
			}
			DrawMagicLine.SetPosition(i, PinArray[pinIndex].transform.localPosition);		//線引き
		}
		DrawMagicLine.RefreshAll();
		
		SetDrawMagicLineEnable(false);
	}
	
	// Update is called once per frame
	void Update () 
    {
		//---------------------------------------
		if(isTouch == false){			//押せない状態のその時
			if(CheckTouchDown()){		//押された判定がいっこでも見つかったら!!
				isTouch = true;
			}
		}else{
			//離したとき
			if(InputManager.I.isUp(0)){
				//離したのがその判定の物であるか
				if(InputManager.I.isTouchInCollider(0,InputStatus.up,GetComponent<Collider2D>())){
					//〜〜〜〜その判定の物だった時の処理〜〜〜〜

					IslandManager.TouchArea(MyArea);
				}

				isTouch = false;
			}
		}
        //################ピン回転アニメーション##################
        if (IsClear == false)
        {
            if (IsPlayCurrentPinAnimation == true)
            {
				// Rotation is a fixed PinRotSpeed degrees per frame, so the spin speed follows the
				// frame rate. Scale follows PinScaleCurve by elapsed time. ScaleTimer only grows,
				// so once it passes the last key, the curve's post-wrap setting decides the scale.
				PinArray[CurrentPin].transform.Rotate(new Vector3(0.0f, 0.0f, PinRotSpeed));
                Vector3 scale = Vector3.zero;
                float pinScale = 0.0f;
                ScaleTimer += Time.deltaTime;

                pinScale = PinScaleCurve.Evaluate(ScaleTimer);
                scale = new Vector3(pinScale, pinScale, pinScale);
				PinArray[CurrentPin].transform.localScale= scale;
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
	//場所に合わせてピンの表示非表示を決める
	//---------------------------------------------------------------------
	public void DrawPinArray(){		//クリアピン数に合わせて処理する
		for(int i=0;i<PinArray.Length;i++){
			// Pins 0 through ClearPinNum are shown, which includes the next pin to play. With
			// ClearPinNum 2, pins 0, 1 and 2 appear and the rest are hidden.
			if(i <= ClearPinNum){		//クリアした番号以下は表示
				PinArray[i].isDraw = true;
			}else{						//クリアできてない数は非表示にする
				PinArray[i].isDraw = false;
			}
		}
	}

	public void DrawPinArray(bool _Draw){	//全部
		for(int i=0;i<PinArray.Length;i++){
				PinArray[i].isDraw = _Draw;
		}
	}

	public void DrawPinArray(bool _Draw,int _Num){	//指定消し
		if(_Num >= PinArray.Length || _Num < 0)return;
		PinArray[_Num].isDraw = _Draw;
	}

	public void SetDrawNum(int _Num){
		ClearPinNum = _Num;
		// ClearPinNum may equal PinArray.Length when every pin is cleared, but CurrentPin is
		// clamped to a valid index. With 5 pins, SetDrawNum(5) gives CurrentPin 4.
		CurrentPin = Mathf.Clamp(_Num,0,PinArray.Length-1);		//配列用０〜がん
            
	}
	public int GetStageNum()
	{
		return StageNum;
	}

	//----------------------------------------------------------
	//一個一個に対してのコライダーを操作する
	//----------------------------------------------------------
	public void SetCollider(bool _Enable){
		GetComponent<Collider2D>().enabled = _Enable;
	}
	public void SetAllPinCollider(bool _Enable){
		for(int i = 0; i < PinArray.Length;i++){
			// Hidden pins keep their collider off even when enabling, so only visible pins can be
			// tapped.
			if(_Enable == true && PinArray[i].isDraw == false){
				PinArray[i].GetComponent<Collider2D>().enabled = false;
			}else{
				PinArray[i].GetComponent<Collider2D>().enabled = _Enable;
			}
		}
	}


//----------------------------------------------------------
//赤い線
//----------------------------------------------------------
	public void SetDrawLine(bool _isAnimation = false){
		// The red line joins pins 0 through ClearPinNum. An index past the last pin wraps to pin
		// 0, so when every pin is cleared the line closes back on the first. With 4 pins and
		// ClearPinNum 4, the vertices are pins 0, 1, 2, 3, 0.
		int vertexCount = ClearPinNum+1;
		int index = 0;
			
		if(DrawLine.SetVertexCount(vertexCount) == false){
			return;
		}
		for(int i=0;i<vertexCount;i++){				//必要以上に書いてたから足りない時間引いた時分書けるよー
			index = i;
			if(index >= PinArray.Length){
				index = 0;
			}
			DrawLine.SetPosition(i, PinArray[index].transform.localPosition);		//線引き

		}
		DrawLine.RefreshAll();

		IslandLineMaterialControl lineControl = DrawLine.GetComponent<IslandLineMaterialControl>();
		
		// With ClearPinNum 3 the line has 4 vertices. ResetAnimation then receives 2 before
		// StartAnimation in the animated case, and 3 otherwise.
		if(_isAnimation == true){
			lineControl.ResetAnimation(vertexCount - 2);
			lineControl.StartAnimation();
		}else{
			lineControl.ResetAnimation(vertexCount - 1);
		}
	}

//----------------------------------------------------------
//魔法陣
//赤い線
//----------------------------------------------------------
	public void SetDrawLineEnable(bool _inEnable){
		DrawLine.GetComponent<Renderer>().enabled = _inEnable;
	}
	public void SetDrawMagicLineEnable(bool _inEnable){
		DrawMagicLine.GetComponent<Renderer>().enabled = _inEnable;
	}
	public void SetStartAnimationMagicLine(){
		IslandLineMaterialControl lineControl = DrawMagicLine.GetComponent<IslandLineMaterialControl>();
		lineControl.StartAnimation();
	}

	//全部
	public void SetFadeAllPin(bool _FadeOut){
		for(int i=0; i < PinArray.Length; i++){
			// A fade-out first forces full opacity and a fade-in forces full transparency. This
			// way SetFade's end-point check does not refuse it, and the pin fades over its whole
			// range. A pin that is already fading is still refused.
			if(_FadeOut){
				PinArray[i].SetAlpha(1.0f);
			}else{
				PinArray[i].SetAlpha(0.0f);
			}
			PinArray[i].SetFade(_FadeOut);
		}
	}
	//個別
	public void SetFadePin(bool _FadeOut,int _Num){
		if(_Num >= PinArray.Length || _Num < 0)return;
		if(_FadeOut){
			PinArray[_Num].SetAlpha(1.0f);
		}else{
			PinArray[_Num].SetAlpha(0.0f);
		}
		PinArray[_Num].SetFade(_FadeOut);
	}
	//アルファ値
	public void SetPinAlpha(float _Alpha,int _Num){
		if(_Num >= PinArray.Length || _Num < 0)return;
		PinArray[_Num].SetAlpha(_Alpha);
	}
	public bool IsClear{
		get{
			return isClear;
		}
		set{
			isClear = value;
		}
	}


	public bool IsPlayCurrentPinAnimation
    {
        get 
        {
			return isPlayPinAnimation;
        }
        set
        {
			isPlayPinAnimation = value;
        }
    }

	//----------------------------------------------------------
	//現在のピン番号を取得
	//----------------------------------------------------------
	public int GetCurrentPin(){
		return (CurrentPin);
	}
	//----------------------------------------------------------
	//タッチした番号を取得
	//----------------------------------------------------------
	public void ChkTouchPinNum(SelectPinControl _PinObject){
		for(int i=0; i < PinArray.Length; i++){
			// Pins are compared by reference. If the object is not in PinArray, TouchPinNum keeps
			// its previous value, which is -1 before any match.
			if(PinArray[i] == _PinObject){
				TouchPinNum = i;
				return;
			}
		}
	}
	//現在の島と触れたオブジェクトの島が一緒かどうか
	public bool ChkTouchCurrentPin(){
		if(TouchPinNum == CurrentPin){
			return true;
		}
		return false;
	}
	//今登録した島は今クリアしたか
	public bool ChkTouchCurrenPinIsCleared(){
		// Pins below ClearPinNum count as cleared. With ClearPinNum 2, pins 0 and 1 are cleared,
		// and pin 2, the current one, is not.
		if(TouchPinNum < ClearPinNum){
			return true;
		}
		return false;
	}

}
}
