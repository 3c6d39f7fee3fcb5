// Stand-in for the Unity engine, written from the game's calls: the frame loop the player drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingScene;
		static int building;

		// Every exception a callback threw; the frame goes on, as in the engine.
		public static readonly List<Exception> errors = new List<Exception>();

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		// Objects made inside this call are awoken when it ends, as a scene's objects are.
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
		}

		// A prefab: kept out of the scene, cloned by Instantiate.
		public static GameObject Prefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.asset = true; objects.Remove(t.gameObject); }
			return go;
		}

		// Clears every object and the engine's state; tests start from here.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); asyncLoads.Clear(); errors.Clear();
			pendingScene = null; building = 0;
			Application.loadedLevelName = "";
			Time.Reset(); Input.Reset(); Physics2D.Reset(); Resources.Clear();
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && !o.asset); }

		public static IEnumerable<GameObject> Roots() { return LiveObjects().Where(o => o.transform.parent == null).ToList(); }

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in LiveObjects().ToList())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { yield return go; continue; }
				foreach (Component c in go.components.ToList())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- lifecycle ----

		static bool Ready(GameObject go) { return !go.asset && building == 0 && go.activeInHierarchy; }

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb && Ready(c.gameObject)) Awake(mb);
		}

		internal static void Activated(GameObject go)
		{
			if (go.asset || building > 0) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>()) Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			// Unity calls OnEnable right after Awake on an enabled behaviour; nothing here ever
			// calls OnEnable, nor OnDisable.
			Call(mb, "Awake");
		}

		static void AwakeAll(IEnumerable<GameObject> gos)
		{
			foreach (GameObject go in gos.ToList())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Awake(mb);
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
				if (found != null) break;
			}
			return methods[key] = found;
		}

		// Calls a message method by name, private ones and those of base classes included.
		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			if (m == null) return false;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(mb, name, e.InnerException); }
			return true;
		}

		static void Report(MonoBehaviour mb, string name, Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine("Exception in " + mb.GetType().Name + "." + name + ": " + e);
		}

		static Action Bind(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			return m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
		}

		static void Run(MonoBehaviour mb, Action a, string name)
		{
			try { a(); }
			catch (Exception e) { Report(mb, name, e); }
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

		// One frame: physics contacts, Start, Update, coroutines, OnGUI, end of frame.
		public static void Frame()
		{
			Input.BeginFrame();
			Physics2D.Step();
			var behaviours = LiveObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in behaviours)
				if (Live(mb) && mb.awoken && !mb.started) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.started || !Live(mb)) continue;
				// Only Update and OnGUI are bound, so FixedUpdate and LateUpdate, which Unity
				// calls every frame, never run here.
				if (!mb.looked) { mb.looked = true; mb.update = Bind(mb, "Update"); mb.onGUI = Bind(mb, "OnGUI"); }
				if (mb.update != null) Run(mb, mb.update, "Update");
			}
			foreach (GameObject go in LiveObjects().ToList())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (!(c is Behaviour b) || b.enabled) c.EngineUpdate();
			StepCoroutines(false);
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in behaviours)
				if (mb.started && mb.onGUI != null && Live(mb)) Run(mb, mb.onGUI, "OnGUI");
			StepCoroutines(true);
			EndOfFrame();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		static void EndOfFrame()
		{
			for (int i = 0; i < destroyQueue.Count; i++)
				destroyQueue[i] = new KeyValuePair<Object, float>(destroyQueue[i].Key, destroyQueue[i].Value - Time.deltaTime);
			FlushDestroys();
			foreach (AsyncOperation op in asyncLoads.ToList()) op.Step();
			asyncLoads.RemoveAll(op => op.isDone);
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
		}

		static void FlushDestroys()
		{
			var due = destroyQueue.Where(d => d.Value <= 0f).Select(d => d.Key).ToList();
			destroyQueue.RemoveAll(d => d.Value <= 0f);
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void Destroy(Object obj, float t)
		{
			// The object stays live until EndOfFrame, so it still gets OnGUI and its coroutines
			// still step this frame; Unity destroys it after the current Update loop, before
			// rendering.
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				// Every script's OnDestroy runs while all the object's components are still there, as in the engine.
				List<Component> parts = go.components.Where(c => !(c is Transform)).ToList();
				foreach (Component c in parts) if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				foreach (Component c in parts) DestroyComponent(c, false);
				go.transform.Detach();
				go.transform.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.go);
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool message = true)
		{
			if (message && c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			c.destroyed = true;
			c.go.components.Remove(c);
			if (c is MonoBehaviour m2) StopCoroutines(m2);
		}

		// ---- scenes ----

		internal static void RequestLoad(string name) { pendingScene = name; }

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			var op = new AsyncOperation { scene = name };
			asyncLoads.Add(op);
			return op;
		}

		// Unloads the scene's objects, builds the named one and awakes it.
		public static bool LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
				return false;
			}
			foreach (GameObject root in Roots())
				if (!root.persistent) DestroyNow(root);
			Application.loadedLevelName = name;
			int before = objects.Count;
			Build(builder);
			AwakeAll(objects.Skip(before));
			FlushDestroys();
			return true;
		}

		// ---- Instantiate ----

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, (Component)pair.Value, map);
			if (copy.activeInHierarchy && building == 0) Activated(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.SetActiveQuiet(src.activeSelf);
			map[src] = go;
			if (src.transform is RectTransform srt) go.AddComponent<RectTransform>().sizeDelta = srt.sizeDelta;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies what the engine would serialize: public and [SerializeField] fields of game
		// scripts, every field of engine components; references inside the clone are remapped.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineLevel = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineLevel && (t == typeof(Component) || t == typeof(MonoBehaviour))) continue;
					if (!engineType && !engineLevel && !Serialized(f)) continue;
					if (f.IsInitOnly) continue;
					object v = CopyValue(f.GetValue(src), map);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (v is string || t.IsValueType) return v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map); copy.SetValue(e == Skip ? null : e, i); }
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) { object e = CopyValue(item, map); list.Add(e == Skip ? null : e); }
				return list;
			}
			// The original and the clone share one curve or gradient object here, whereas Unity's
			// Instantiate gives the clone its own copy of such fields.
			if (v is AnimationCurve || v is Gradient) return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Engine).Assembly)
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, map);
				return copy;
			}
			return Skip;    // not serialized: the copy keeps what its constructor made
		}

		static readonly object Skip = new object();

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(c => c.owner == (object)owner); }

		static void Advance(Coroutine co)
		{
			try { co.done = !co.routine.MoveNext(); }
			catch (Exception e) { co.done = true; Report(co.owner, "coroutine", e); }
			if (!co.done && co.routine.Current is WaitForSeconds w) co.wait = w.seconds;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			// The list is read after this frame's Start and Update calls, so a coroutine started
			// in either and stopped at a plain yield resumes in the same frame; Unity resumes it
			// only in the next frame.
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				object current = co.routine.Current;
				bool resume;
				if (current is WaitForEndOfFrame) resume = endOfFrame;
				else if (endOfFrame) resume = false;
				else if (current is WaitForSeconds) resume = (co.wait -= Time.deltaTime) <= 0f;
				else if (current is AsyncOperation op) resume = op.isDone;
				else if (current is Coroutine inner) resume = inner.done;
				else resume = true;
				if (resume) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- application ----

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in LiveObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationPause", paused);
		}

		/// <summary>
		/// Only saves PlayerPrefs: no OnApplicationQuit or OnDestroy is sent, which Unity does when
		/// quitting.
		/// </summary>
		public static void Quit() { PlayerPrefs.Save(); }
	}
}
