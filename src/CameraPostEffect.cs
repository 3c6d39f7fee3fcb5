/*
 * Passes every rendered frame of the attached camera through mMaterial, and makes the camera
 * produce a depth texture that the material's shader can read.
 */
using UnityEngine;

namespace cynotor
{
	[RequireComponent( typeof( Camera ) )]
	public class CameraPostEffect : MonoBehaviour 
	{
		[Header("使用するマテリアル")]
		[SerializeField]
		private Material mMaterial;
	
		void Start ()
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;	// DepthShaderのみだから
		}
		
		void OnRenderImage( RenderTexture src, RenderTexture dest )
		{
			Graphics.Blit( src, dest, mMaterial );
		}
	}
}
