// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		internal Vector2 Center { get { return transform.TransformPoint(offset); } }

		internal virtual bool Contains(Vector2 p) { return false; }

		// The nearest point of this shape to p, in world space.
		internal virtual Vector2 Closest(Vector2 p) { return Center; }

		internal virtual float Reach { get { return 0f; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float Reach
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
		}

		internal override bool Contains(Vector2 p) { return (p - Center).magnitude <= Reach; }

		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 d = p - Center;
			return d.magnitude <= Reach ? p : Center + d * (Reach / d.magnitude);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		Vector3 Local(Vector2 p) { return transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z)); }

		internal override bool Contains(Vector2 p)
		{
			Vector3 l = Local(p);
			return Mathf.Abs(l.x - offset.x) <= size.x * 0.5f && Mathf.Abs(l.y - offset.y) <= size.y * 0.5f;
		}

		internal override Vector2 Closest(Vector2 p)
		{
			Vector3 l = Local(p);
			l.x = Mathf.Clamp(l.x, offset.x - size.x * 0.5f, offset.x + size.x * 0.5f);
			l.y = Mathf.Clamp(l.y, offset.y - size.y * 0.5f, offset.y + size.y * 0.5f);
			return transform.TransformPoint(l);
		}
	}

	public class Rigidbody2D : Component { }

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() { ignored.Clear(); contacts.Clear(); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
			if (ignore) ignored.Add(key); else ignored.Remove(key);
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignored.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
		}

		static List<Collider2D> Live()
		{
			return Engine.FindObjects(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();
		}

		// Lowest z first, as the engine sorts them.
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(point))
				.OrderBy(c => c.transform.position.z).ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return OverlapPointAll(point, layerMask).FirstOrDefault();
		}

		static bool Touching(Collider2D a, Collider2D b)
		{
			return (a.Closest(b.Center) - b.Closest(a.Center)).magnitude <= 0.0001f
				|| b.Contains(a.Closest(b.Center)) || a.Contains(b.Closest(a.Center));
		}

		// Trigger contacts: one side a trigger, one side with a Rigidbody2D, layers not ignored.
		internal static void Step()
		{
			List<Collider2D> live = Live();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
					if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !Touching(a, b)) continue;
					now.Add((a, b));
				}
			foreach (var pair in contacts.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
				Notify(pair, "OnTriggerExit2D");
			foreach (var pair in now.Where(p => !contacts.Contains(p) && !contacts.Contains((p.Item2, p.Item1))).ToList())
				Notify(pair, "OnTriggerEnter2D");
			contacts = now;
		}

		static void Notify((Collider2D a, Collider2D b) pair, string message)
		{
			foreach (MonoBehaviour mb in pair.a.GetComponents<MonoBehaviour>()) if (mb.awoken && !mb.destroyed) Engine.Call(mb, message, pair.b);
			foreach (MonoBehaviour mb in pair.b.GetComponents<MonoBehaviour>()) if (mb.awoken && !mb.destroyed) Engine.Call(mb, message, pair.a);
		}
	}

	public static class Physics
	{
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
	}
}
