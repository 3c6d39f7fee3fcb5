// Stand-in for the Unity engine, written from the game's calls.
using System.Linq;

namespace UnityEngine
{
	// A perspective camera looking along its forward axis over the whole Screen.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public DepthTextureMode depthTextureMode;

		public static Camera main
		{
			get
			{
				return Engine.FindObjects(typeof(Camera)).Cast<Camera>()
					.FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
			}
		}

		float HalfHeight(float depth) { return (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

		// Screen pixels from the bottom left, and the depth along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z), w = h * Screen.width / Screen.height;
			if (h == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
			return new Vector3((local.x / w * 0.5f + 0.5f) * Screen.width, (local.y / h * 0.5f + 0.5f) * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float h = HalfHeight(s.z), w = h * Screen.width / Screen.height;
			var local = new Vector3((s.x / Screen.width - 0.5f) * 2f * w, (s.y / Screen.height - 0.5f) * 2f * h, s.z);
			return transform.position + transform.rotation * local;
		}
	}
}
