// Stand-in for the Unity engine, written from the game's calls.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		// Called once a frame for engine components on active objects (sound time, for one).
		internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		/// <summary>
		/// Only a flag: switching it calls no OnEnable or OnDisable, as Unity would.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal Action update, onGUI;
		internal bool looked;

		/// <summary>
		/// Starts even on an inactive object, where Unity refuses and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float wait;    // seconds left of a WaitForSeconds
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool started;
		float m_Progress;
		bool m_Done;

		public bool allowSceneActivation = true;
		public float progress { get { return m_Progress; } }
		public bool isDone { get { return m_Done; } }

		// Held at 0.9 until activation is allowed, as the engine does.
		internal void Step()
		{
			if (m_Done) return;
			if (!started) { started = true; return; }
			m_Progress = 0.9f;
			if (allowSceneActivation && Engine.LoadScene(scene)) { m_Progress = 1f; m_Done = true; }
		}
	}
}
