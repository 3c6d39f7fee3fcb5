using cynotor;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The opening demo: the prologue scrolls while the camera closes in, the magic circle appears,
		// the islands change, and the demo goes back to the title (at once with the skip button).
		public static void Opening()
		{
			// For a direct start; entered from the title these are copies that remove themselves.
			Managers(camera: false);

			MainCamera(-30f).AddComponent<DemoCameraFix>();

			GameObject islands = Make.Obj("Islands");
			string[] elements = { "Flame", "Water", "Light" };
			var anims = new Animator[elements.Length];
			for (int i = 0; i < elements.Length; i++)
				anims[i] = Make.SpriteObj(elements[i] + "Island", islands.transform, (i - 1) * 5f, -4f, "island_" + elements[i].ToLower()).gameObject.AddComponent<Animator>();
			GameObject magic = Make.SpriteObj("MagicCircle", null, 0f, 2f, "magic_circle", 300f).gameObject;
			magic.SetActive(false);

			GameObject canvas = Make.UI("Canvas", null, 320f, 480f, 640f, 960f);
			Make.Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			// Three screens of prologue, top to bottom; the scroll brings them up one after another.
			GameObject scroll = Make.UI("Scroll", canvas.transform, 320f, 480f, 640f, 2880f);
			for (int i = 0; i < 3; i++) Make.Image("Prologue" + (i + 1), scroll.transform, 320f, 480f + 960f * (1 - i), "prologue_" + (i + 1), 640f, 960f);

			DemoManager demo = Make.Add<DemoManager>(Make.Obj("DemoManager"), new {
				ScrollTime = 12f, ScrollCurve = Make.Curve(0f, 0f, 1f, 1f), mChangeRate = 0.5f,
				CanvasBase = canvas.GetComponent<RectTransform>(), ScrollTransform = scroll.GetComponent<RectTransform>(),
				IslandAnim = anims, MagicAnim = magic,
			});
			Button skip = Make.Button("SkipButton", canvas.transform, 560f, 60f, demo.GoTitle);
			Make.Text("Label", skip.transform, 560f, 60f, "Skip");
		}
	}
}
