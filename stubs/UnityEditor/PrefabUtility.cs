// Stand-in for the Unity editor's prefab call, written from the game's calls.
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
	public static class PrefabUtility
	{
		// Writes the object's name and each component's public fields as text at the path, and an
		// empty .meta beside it, as the asset database does.
		public static GameObject CreatePrefab(string path, GameObject go)
		{
			var text = new StringWriter();
			text.WriteLine(go.name);
			foreach (Component c in go.GetComponents<Component>())
			{
				text.WriteLine(c.GetType().Name);
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = f.GetValue(c);
					if (value is IEnumerable list && !(value is string)) value = string.Join(" ", list.Cast<object>());
					text.WriteLine("  " + f.Name + ": " + value);
				}
			}
			File.WriteAllText(path, text.ToString());
			File.WriteAllText(path + ".meta", "");
			return go;
		}
	}
}
