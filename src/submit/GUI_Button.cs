/*
 * Turns a 2D sprite into a button pressed with the mouse through a given camera. On press it finds
 * colliders under the pointer, shrinks the matching one and remembers it. On release it restores
 * scale and colour, and if the topmost collider under the pointer is still that button, it sends
 * the OnTap message to this object's components.
 */
using UnityEngine;

namespace submit{
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class GUI_Button : MonoBehaviour {

    public enum UISound
    {
        UI_ENTER,
        UI_CANCEL
    }

    // 1-3.タップしたボタン関連────────────────────

    public Camera GUICamera;    // ボタン用のカメラ情報

    private Collider2D mGotButton;  // 取得してきたボタン。カメラ上でタップされたボタンが入る

    // 1-4.ボタンの見た目関連──────────────────────
    [HideInInspector]
    public Color defaultColor;     // ボタン入る前の色を保存する
    private bool mIsPush;
    private Vector3 mPushScale;                   // 押された縮尺
    /// <summary>
    /// Scale factor while pressed; it must not be 0, since release divides by it to recover the
    /// original scale, for example 0.9 turns (1, 1, 1) into (0.9, 0.9, 0.9) and back.
    /// </summary>
    public float PushScale;

	void Awake () 
    {
        defaultColor = GetComponent<SpriteRenderer>().color;   // ボタン入る前の色保存
        // Computed once, so later changes to the object's scale are not reflected in the pressed
        // or restored size.
        mPushScale = transform.localScale*PushScale;
	}

    void Update()
    {
        // Touch関連─────────────────────────────────

        // 1. タップを感知

        if (Input.GetMouseButtonDown(0)) 
        {
            
            // screenPositionをワールドポイントへ変換
            Vector3 touchPosition = GUICamera.ScreenToWorldPoint(Input.mousePosition);

            // 現在レイヤー上に存在してるボタンを全て取得
            Collider2D[] hitColliders = Physics2D.OverlapPointAll(touchPosition);

            // 取得した全オブジェクトから、自身のオブジェクト名と一致するオブジェクトを取得
            foreach ( Collider2D hit in hitColliders ) {
                // Matches by object name, so another object with the same name can be picked; the
                // last match in the list wins.
                if (hit.name == gameObject.name) {
                    mGotButton = hit;
                }
            }

            // 2. タッチされたボタンでアニメーションをさせるか？
            if (Equals(mGotButton, gameObject.GetComponent<Collider2D>()))
            {
                // タッチしたボタンは押されて縮小する
                mGotButton.transform.localScale = mPushScale;
                Color buttonColor = mGotButton.gameObject.GetComponent<SpriteRenderer>().color;
                mGotButton.gameObject.GetComponent<SpriteRenderer>().color = buttonColor;
                mIsPush = true;
            }
        }

        // 3. 離した瞬間(タップ終了)処理
        if ( Input.GetMouseButtonUp(0) && mIsPush ) 
        {
            // ボタンを元に戻す
            mGotButton.transform.localScale = mPushScale / PushScale;
            mGotButton.gameObject.GetComponent<SpriteRenderer>().color = defaultColor;

            // 現在ボタンが置いてある場所上にタップされているかを検知
            Vector3 touchPosition = GUICamera.ScreenToWorldPoint(Input.mousePosition);

            // 取得した最前面一つをボタン他とってくる
            Collider2D hitCollider = Physics2D.OverlapPoint(touchPosition);
            
            // ボタンフラグをfalseにする
            mIsPush = false;   

            // 同時接触判定
            if(Equals(mGotButton, hitCollider)) 
            {
                // ボタンが押された時アクションを起こす
                SendMessage("OnTap");
            }
            // 取得したボタンをnullにする
            mGotButton = null;
        }
    }
}
}
