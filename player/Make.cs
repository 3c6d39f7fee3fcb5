/*
 * Builds GameObjects and their components in code, with inspector values filled in by name. Obj
 * creates, parents and places an object; UI builds on it with a RectTransform placed in screen
 * pixels; Button, Text and Image build on UI. Add finds or adds a component and hands an anonymous
 * object of values to Set, which writes each value into the field or property of the same name by
 * reflection. Prefab passes the finished object on to Engine.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	// Makes objects with their components and inspector values, as a scene file would hold them.
	public static class Make
	{
		public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
		{
			var go = new GameObject(name);
			// Passing false keeps the local values, so the localPosition set next is relative to
			// the parent rather than to the world.
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			go.SetActive(active);
			return go;
		}

		// A uGUI object, placed in screen pixels.
		public static GameObject UI(string name, Transform parent = null, float x = 320f, float y = 480f, float width = 100f, float height = 100f, bool active = true)
		{
			GameObject go = Obj(name, parent, active: active);
			// Obj has already set a local position of zero; the world position set next overrides
			// it, so x and y are screen pixels whatever the parent is.
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
			go.transform.position = new Vector3(x, y, 0f);
			return go;
		}

		public static T Add<T>(GameObject go, object values = null) where T : Component
		{
			// An existing component of type T is reused, so calling Add on a type the object
			// already has fills in that one instead of adding a second.
			T c = go.GetComponent<T>();
			if (c == null || typeof(T) == typeof(Component)) c = go.AddComponent<T>();
			return values == null ? c : Set(c, values);
		}

		// Sets fields and properties by name, private serialized ones included, as the engine's deserializer does.
		public static T Set<T>(T target, object values)
		{
			// Each property of the values object names one target member, so new { fadeTime }
			// writes the target's fadeTime.
			foreach (PropertyInfo p in values.GetType().GetProperties())
			{
				object v = p.GetValue(values);
				// The search walks from the runtime type up through its base types, and
				// DeclaredOnly keeps each step to one type, so private fields of base classes are
				// found. At each level a field wins over a property.
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					FieldInfo f = t.GetField(p.Name, all);
					if (f != null) { f.SetValue(target, v); goto next; }
					PropertyInfo q = t.GetProperty(p.Name, all);
					if (q != null && q.CanWrite) { q.SetValue(target, v); goto next; }
				}
				// A name that matches no field and no writable property at any level fails here
				// instead of being silently dropped.
				throw new ArgumentException(target.GetType().Name + " has no field " + p.Name);
			next:;
			}
			return target;
		}

		public static Button Button(string name, Transform parent, float x, float y, params UnityAction[] onClick)
		{
			GameObject go = UI(name, parent, x, y, 160f, 60f);
			Button b = go.AddComponent<Button>();
			// Listeners are added in the order given. With none given, the button starts with no
			// listeners.
			foreach (UnityAction a in onClick) b.onClick.AddListener(a);
			return b;
		}

		public static Text Text(string name, Transform parent, float x, float y, string text = "")
		{
			Text t = UI(name, parent, x, y, 200f, 40f).AddComponent<Text>();
			t.text = text;
			return t;
		}

		public static Image Image(string name, Transform parent, float x, float y, string sprite = null, float width = 100f, float height = 100f)
		{
			Image im = UI(name, parent, x, y, width, height).AddComponent<Image>();
			if (sprite != null) im.sprite = Sprite(sprite, width, height);
			return im;
		}

		public static SpriteRenderer SpriteObj(string name, Transform parent, float x, float y, string sprite, float size = 100f)
		{
			SpriteRenderer sr = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
			sr.sprite = Sprite(sprite, size, size);
			return sr;
		}

		public static Sprite Sprite(string name, float width = 100f, float height = 100f) { return UnityEngine.Sprite.Create(name, width, height); }

		// A curve through (time, value) pairs with flat tangents.
		public static AnimationCurve Curve(params float[] timeValue)
		{
			// Values are taken in pairs, and an odd trailing value is dropped. Curve(0, 1, 0.5,
			// 1.3, 1, 1) gives keys (0, 1), (0.5, 1.3) and (1, 1).
			var keys = new Keyframe[timeValue.Length / 2];
			for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
			return new AnimationCurve(keys);
		}

		// A straight line from (0, from) to (time, to).
		public static AnimationCurve Linear(float from, float to, float time = 1f)
		{
			// Both keys take the same slope as their tangents, so the curve stays a straight line.
			// Linear(0, 1) has a slope of 1.
			float slope = (to - from) / time;
			return new AnimationCurve(new Keyframe(0f, from, slope, slope), new Keyframe(time, to, slope, slope));
		}

		public static GameObject Prefab(GameObject go) { return Engine.Prefab(go); }
	}
}
