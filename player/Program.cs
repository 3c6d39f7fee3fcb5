/*
 * Runs the game from text commands. Main boots a scene and feeds each line of standard input to
 * Command until a quit command or the end of input. Command strips comments, splits the line into
 * words and turns each command into simulated touches, clicks, typing or waits, stepping engine
 * frames so the game reacts before the next line. Objects are addressed by name through Find,
 * which searches Shown's hierarchy order. Look prints what is on screen. All output goes through
 * Out, and the quitting flag is shared between Main, Boot and the quit command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// The start: registers the scenes and assets, loads the first scene, and plays typed commands.
	public static class Game
	{
		/// <summary>
		/// Every command's output is written here, so replacing it captures the output.
		/// </summary>
		public static TextWriter Out = Console.Out;
		/// <summary>
		/// Set by the quit command and cleared by Boot; it ends Main's read loop.
		/// </summary>
		static bool quitting;

		public static void Main(string[] args)
		{
			Boot(args.Length > 0 ? args[0] : "Logo");
			string line;
			while (!quitting && (line = Console.ReadLine()) != null) Command(line);
			// Input that ends without a quit still gets one, so Engine.Quit runs either way.
			if (!quitting) Command("quit");
		}

		public static void Boot(string scene)
		{
			Engine.Reset();
			// Cleared so that a Boot after a quit can play commands again.
			quitting = false;
			// Assets and scenes are registered before the first scene is loaded by name.
			Engine.Build(Assets.Register);
			Engine.RegisterScene("Logo", Scenes.Logo);
			Engine.RegisterScene(Scenes.TitleName, Scenes.Title);
			Engine.RegisterScene("InGame", Scenes.InGame);
			Engine.RegisterScene("Opening", Scenes.Opening);
			Engine.RegisterScene("PlacementEditor", Scenes.PlacementEditor);
			Engine.LoadScene(scene);
		}

		// Plays one command line; see README for the language.
		public static void Command(string line)
		{
			int hash = line.IndexOf('#');
			// A '#' starts a comment only at the start of the line or after whitespace, so "click
			// Button#2" keeps its index suffix.
			if (hash == 0 || (hash > 0 && char.IsWhiteSpace(line[hash - 1]))) line = line.Substring(0, hash);
			// A null separator splits on any whitespace, and removing empty entries collapses runs
			// of it.
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			// Everything after the command word, with its inner spacing kept; type and gui read
			// from it.
			string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
			try
			{
				switch (w[0])
				{
					case "tap":
						// Three words mean x and y coordinates; otherwise the second word names an
						// object.
						Vector2 p = w.Length == 3 ? Point(w[1], w[2]) : ScreenPoint(w[1]);
						Stroke(p, p, 4, 0, 0);
						break;
					case "drag":
					case "flick":
						Vector2 a = w.Length == 5 ? Point(w[1], w[2]) : ScreenPoint(w[1]);
						Vector2 b = w.Length == 5 ? Point(w[3], w[4]) : ScreenPoint(w[2]);
						// A drag holds still at both ends; a flick lets go while moving.
						if (w[0] == "drag") Stroke(a, b, 3, 12, 4); else Stroke(a, b, 1, 3, 0);
						break;
					case "click":
						Button button = Find(w[1]).GetComponent<Button>();
						// A missing name word throws IndexOutOfRangeException, which is reported
						// by the handler below.
						if (button == null || !button.enabled || !button.interactable) throw new ArgumentException(w[1] + " is not a button that can be clicked");
						GameObject cover = Cover(button.gameObject);
						if (cover != null) throw new ArgumentException(w[1] + " is behind " + cover.name);
						// As on a device, the game sees the finger on the button; the click comes as it lets go.
						Input.SetTouch(0, ScreenPoint(button.gameObject));
						Engine.Frame();
						button.onClick.Invoke();
						Input.ReleaseTouch(0);
						Engine.Frame();
						break;
					case "type":
						// rest begins with the object name, so what follows it is the text: "type
						// Name  hello world" types "hello world".
						string text = rest.Substring(w[1].Length).Trim();
						Find(w[1]).GetComponent<InputField>().Type(text);
						Engine.Frame();
						break;
					case "gui":
						// "gui slider 1 0.5" sets slider 1 to 0.5. Any other word presses the
						// control named by the whole rest of the line.
						if (w[1] == "slider") UnityEngine.GUI.SetSlider(int.Parse(w[2]), float.Parse(w[3], CultureInfo.InvariantCulture));
						else UnityEngine.GUI.Press(rest);
						Engine.Frames(2);
						break;
					case "answer":
						// Any word other than yes or later answers NEVER.
						PopupUtility.Answer(w[1] == "yes" ? PopupUtility.RESULT.YES : w[1] == "later" ? PopupUtility.RESULT.LATER : PopupUtility.RESULT.NEVER);
						Engine.Frames(2);
						break;
					case "pause":
					case "resume":
						Engine.Pause(w[0] == "pause");
						Engine.Frame();
						break;
					case "wait":
						// Seconds become frames at 60 per second, with at least one: wait 0.25
						// steps 15 frames, and wait 0 steps 1.
						Engine.Frames(Mathf.Max(1, Mathf.RoundToInt(float.Parse(w[1], CultureInfo.InvariantCulture) * 60f)));
						break;
					case "look":
						Out.Write(Look(w.Length > 1 ? w[1] : null));
						break;
					case "quit":
						Engine.Quit();
						quitting = true;
						break;
					default:
						Out.WriteLine("unknown command: " + w[0]);
						break;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is NullReferenceException || e is IndexOutOfRangeException || e is FormatException)
			{
				Out.WriteLine("cannot " + line.Trim() + ": " + e.Message);
			}
		}

		// The input filter (a GraphicCast, drawn later) that takes the click meant for a UI object, or null.
		static GameObject Cover(GameObject go)
		{
			Vector3 p = go.transform.position;
			// Only objects after the button in hierarchy order count. One covers the button when
			// it has an enabled GraphicCast and the button's centre lies within half its sizeDelta
			// on each axis; a 640 by 960 filter at (320, 480) covers the whole screen.
			return Shown().SkipWhile(g => g != go).Skip(1).FirstOrDefault(g => g.GetComponent<cynotor.GraphicCast>() is cynotor.GraphicCast f && f.enabled
				&& g.transform is RectTransform r && Mathf.Abs(p.x - r.position.x) <= r.sizeDelta.x / 2f && Mathf.Abs(p.y - r.position.y) <= r.sizeDelta.y / 2f);
		}

		// Finger 0 down on a for some frames, moved onto b in steps, held there, then lifted.
		static void Stroke(Vector2 a, Vector2 b, int still, int steps, int hold)
		{
			Input.SetTouch(0, a);
			Engine.Frames(still);
			// With zero steps the loop is skipped and the finger lifts where it went down.
			// Otherwise the last step reaches i / steps = 1, which lands exactly on b.
			for (int i = 1; i <= steps; i++) { Input.SetTouch(0, Vector3.Lerp(a, b, (float)i / steps)); Engine.Frame(); }
			Engine.Frames(hold);
			Input.ReleaseTouch(0);
			Engine.Frames(3);
		}

		static Vector2 Point(string x, string y)
		{
			// The invariant culture makes "1.5" parse the same in every locale.
			return new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
		}

		// Active objects in hierarchy order.
		static IEnumerable<GameObject> Shown(GameObject under = null)
		{
			// With an object given, only its own subtree is walked, the object first, then its
			// descendants depth first.
			IEnumerable<Transform> roots = under != null ? new[] { under.transform } : Engine.Roots().Select(r => r.transform);
			foreach (Transform root in roots)
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
					yield return t.gameObject;
		}

		// NAME, or NAME#2 for the second of several.
		public static GameObject Find(string name)
		{
			int n = 1, hash = name.LastIndexOf('#');
			// A failed parse leaves n at 0, and Skip(-1) skips nothing, so "A#x" looks for a name
			// "A#x" and takes its first match.
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
			GameObject go = Shown().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
			if (go == null) throw new ArgumentException("no active object " + name);
			return go;
		}

		// Where an object is on screen: UI objects are placed in pixels, the rest is seen by the main camera.
		public static Vector2 ScreenPoint(string name) { return ScreenPoint(Find(name)); }

		static Vector2 ScreenPoint(GameObject go)
		{
			Collider2D col = go.GetComponent<Collider2D>();
			// A collider's centre is preferred over the transform position.
			Vector3 p = col != null ? (Vector3)col.Center : go.transform.position;
			// UI positions are already in screen pixels.
			if (go.transform is RectTransform) return p;
			Camera cam = Camera.main;
			// Without a main camera the world position is returned as it is.
			return cam == null ? (Vector2)p : (Vector2)cam.WorldToScreenPoint(p);
		}

		public static string Look(string under = null)
		{
			var sb = new System.Text.StringBuilder();
			sb.AppendLine("scene " + Application.loadedLevelName);
			foreach (GameObject go in Shown(under == null ? null : Find(under)))
			{
				string what = Describe(go);
				// Objects with nothing to describe are left out.
				if (what.Length == 0) continue;
				Vector2 s = ScreenPoint(go);
				if (s.x < 0f || s.x > Screen.width || s.y < 0f || s.y > Screen.height) continue;    // off the screen (parked out of sight)
				sb.AppendLine(GameObject.PathOf(go) + " (" + F(s.x) + "," + F(s.y) + ")" + what);
			}
			// Sounds that are playing or paused, found under every root.
			var sounds = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<AudioSource>())
				.Where(a => a.isPlaying || a.isPaused).Select(a => a.name + (a.isPaused ? " (paused)" : "") + (a.mute ? " (muted)" : ""));
			if (sounds.Any()) sb.AppendLine("sounds: " + string.Join(", ", sounds));
			if (PopupUtility.IsOpen) sb.AppendLine("dialog: " + PopupUtility.Title + " / " + PopupUtility.Message.Replace("\n", " ") + " [" + PopupUtility.Yes + "] [" + PopupUtility.Later + "] [" + PopupUtility.Never + "]");
			if (UnityEngine.GUI.Drawn.Count > 0) sb.AppendLine("gui: " + string.Join(" | ", UnityEngine.GUI.Drawn));
			return sb.ToString();
		}

		static string F(float v) { return Mathf.RoundToInt(v).ToString(CultureInfo.InvariantCulture); }

		/// <summary>
		/// Alpha is shown only below 1, with up to two decimals: 0.5 prints " a=0.5".
		/// </summary>
		static string Alpha(Color c) { return c.a < 1f ? " a=" + c.a.ToString("0.##", CultureInfo.InvariantCulture) : ""; }

		static string Describe(GameObject go)
		{
			var parts = new List<string>();
			// Each component adds at most one part, from the first branch its type matches.
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Text t && !string.IsNullOrEmpty(t.text)) parts.Add("text \"" + t.text.Replace("\n", "\\n") + "\"" + Alpha(t.color));
				else if (c is TextMesh tm && !string.IsNullOrEmpty(tm.text)) parts.Add("text \"" + tm.text.Replace("\n", "\\n") + "\"");
				else if (c is InputField f) parts.Add("input \"" + f.text + "\"");
				else if (c is SpriteRenderer sr && sr.enabled && sr.sprite != null) parts.Add("sprite " + sr.sprite.name + Alpha(sr.color));
				else if (c is Image im && im.enabled && im.sprite != null) parts.Add("image " + im.sprite.name + Alpha(im.color));
				else if (c is Button bt && bt.enabled && bt.interactable) parts.Add("button");
				else if (c is cynotor.GraphicCast gc && gc.enabled) parts.Add("input filter");
				else if (c is Collider2D col && col.enabled) parts.Add("tappable");
				else if (c is Animator an && an.Describe().Length > 0) parts.Add("anim " + an.Describe());
				else if (c is cynotor.PuzzlePlacementData pd) parts.Add("places " + string.Join(" ", pd.PlaceList));
				else if (c is MeshFilter mf && mf.sharedMesh != null && mf.sharedMesh.vertices.Length > 0 && Camera.main != null
					&& (go.GetComponent<MeshRenderer>() == null || go.GetComponent<MeshRenderer>().enabled))
					parts.Add("line " + string.Join(" ", mf.sharedMesh.vertices.Where((v, i) => i % 2 == 0)
						.Select(v => { Vector3 s = Camera.main.WorldToScreenPoint(go.transform.TransformPoint(v)); return F(s.x) + "," + F(s.y); })));
			}
			// The leading ": " lets Look append the description after the coordinates.
			return parts.Count == 0 ? "" : ": " + string.Join(", ", parts);
		}
	}
}
