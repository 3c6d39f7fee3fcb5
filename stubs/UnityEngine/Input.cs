// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	// Touches are injected by the player; finger 0 is mirrored as the mouse and "Fire1".
	public static class Input
	{
		static readonly SortedDictionary<int, Vector2> held = new SortedDictionary<int, Vector2>();
		static Touch[] current = new Touch[0];
		static bool mouseNow, mouseBefore;
		static Vector3 mouse;

		public static void SetTouch(int fingerId, Vector2 position) { held[fingerId] = position; }
		public static void ReleaseTouch(int fingerId) { held.Remove(fingerId); }

		internal static void Reset() { held.Clear(); current = new Touch[0]; mouseNow = mouseBefore = false; }

		internal static void BeginFrame()
		{
			current = held.Select(p => new Touch { fingerId = p.Key, position = p.Value }).ToArray();
			mouseBefore = mouseNow;
			mouseNow = held.ContainsKey(0);
			if (mouseNow) mouse = held[0];
		}

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseNow && mouseBefore; }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetMouseButtonDown(0); }
	}
}
