/*
 * Makes a UI Graphic that draws no mesh by clearing every vertex it would emit, and in the Scene
 * view outlines its rectangle with a gizmo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
//描画したいのは背景だけなので、背景以外は空判定にする
namespace cynotor
{
public class GraphicCast : Graphic
{
	protected override void OnFillVBO( List<UIVertex> vbo )
	{
		base.OnFillVBO( vbo ) ;
		vbo.Clear() ;
	}

	private void OnDrawGizmos()
	{
		//大きさ
		Gizmos.color = new Color( 1.0f,1.0f,1.0f,0.5f ) ;
		RectTransform rectTrans = rectTransform ;
		Vector3 vDown = rectTrans.sizeDelta * 0.5f ;
		// vDown is the top-right half-size corner and vRight mirrors it to the top-left, so the
		// four lines below trace the rectangle's edges around the transform position.
		Vector3 vRight = vDown - Vector3.right * vDown.x * 2.0f ;

		Vector3 vBase = rectTrans.position ;
		//座標線
		Gizmos.DrawLine( vBase - vRight,vBase - vDown ) ;
		Gizmos.DrawLine( vBase + vRight,vBase + vDown ) ;
		//対角線
		Gizmos.DrawLine( vBase - vRight,vBase + vDown ) ;
		Gizmos.DrawLine( vBase + vRight,vBase - vDown ) ;
	}
}
}
