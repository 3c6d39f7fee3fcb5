using System.IO;
using cynotor;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The puzzle placement editor: a circle of points dragged as in the game, and the IMGUI that
		// saves, reloads and checks placements. Saves are written under Assets/cynotor/Prefabs/PuzzlePlacement/.
		public static void PlacementEditor()
		{
			// Save New counts the files of Size{n}/ under the working folder, which must exist.
			for (int n = 4; n <= 12; n++) Directory.CreateDirectory("Assets/cynotor/Prefabs/PuzzlePlacement/Size" + n);

			MainCamera(-10f);
			Make.Add<InputManager>(Make.Obj("InputManager"));
			Make.Obj("DebugLogManager").AddComponent<DebugLogManager>();

			var fadeIn = new Gradient();
			fadeIn.SetKeys(new[] { new GradientColorKey(Color.white, 0f) }, new[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(1f, 1f) });
			var glow = new Gradient();
			glow.SetKeys(new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(new Color(0.5f, 1f, 0.5f), 1f) }, new GradientAlphaKey[0]);

			// A point: follows the finger while dragged; its trigger finds the slot it is dropped on.
			GameObject point = Make.Obj("Point");
			Make.Add<EditMagicCirclePoint>(point, new { MoveCurve = Make.Curve(0f, 0f, 1f, 1f) });
			Make.Add<CircleCollider2D>(point, new { isTrigger = true });
			point.AddComponent<Rigidbody2D>();
			GameObject sprite = Make.SpriteObj("Sprite", point.transform, 0f, 0f, "magic_point").gameObject;
			Make.Add<ScaleAnimation>(sprite, new { AnimCurve = Make.Curve(0f, 1f, 0.5f, 1.3f, 1f, 1f), AnimTime = 0.5f });
			Make.Add<GradationAnimation>(sprite, new { Gradation = glow, IsLoop = true });
			Make.Add<AppearAnimation>(sprite, new { AnimTime = 0.3f, Gradation = fadeIn });

			// A slot: the place a point sits in, and where a drag starts.
			GameObject slot = Make.Obj("Slot");
			slot.tag = "Point";
			slot.AddComponent<CircleCollider2D>();
			slot.AddComponent<EditPointPosData>();

			Make.Add<EditPuzzleManager>(Make.Obj("EditPuzzleManager"), new {
				MagicCirclePointPrefab = Make.Prefab(point), PointPosPrefab = Make.Prefab(slot), LinePrefab = InGameParts.Line("Line"),
				Radius = 2f, StartPointNum = 6, MagicCirclePointRate = 0.5f,
			});

			// The placement being edited (one move from the solved circle) and a fixed board two moves from it.
			PuzzlePlacementData start = Assets.Placement(null, "Puzzle06_000S", new[] { 0, 2, 1, 3, 4, 5 });
			PuzzlePlacementData clear = Assets.Placement(null, "Puzzle06_000E", new[] { 0, 1, 2, 4, 3, 5 });
			Make.Add<PuzzlePlacementEditor>(Make.Obj("PuzzlePlacementEditor"), new { editPuzzlePrefab = start.gameObject, clearPuzzleData = clear });
		}
	}
}
