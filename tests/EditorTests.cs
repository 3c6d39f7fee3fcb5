using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The placement editor, played in a temporary working folder that is removed afterwards.
	public class EditorTests : IDisposable
	{
		const string Size6 = "Assets/cynotor/Prefabs/PuzzlePlacement/Size6/";
		readonly string home = Directory.GetCurrentDirectory();
		readonly string work = Path.Combine(Path.GetTempPath(), "editor-" + Path.GetRandomFileName());

		public EditorTests()
		{
			Directory.CreateDirectory(work);
			Directory.SetCurrentDirectory(work);
			Play.Boot("PlacementEditor");
			UnityEngine.Random.InitState(1);
			Play.Do("wait 0.5");
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(home);
			Directory.Delete(work, true);
		}

		// The slot each point on the screen sits in, in point order (-1: between slots).
		static int[] Board(string look)
		{
			var slots = new List<string>();
			var points = new List<string>();
			foreach (Match m in Regex.Matches(look, @"^EditPuzzleManager/(Point\(Clone\)/Sprite|Slot\(Clone\)) (\(\S+\))", RegexOptions.Multiline))
				(m.Groups[1].Value.StartsWith("Slot") ? slots : points).Add(m.Groups[2].Value);
			return points.Select(p => slots.IndexOf(p)).ToArray();
		}

		[Fact]
		public void DraggingAPointOntoAnotherSlotSwapsThem()
		{
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Board(Play.Do("look")));
			Assert.Equal(new[] { 0, 2, 1, 3, 4, 5 }, Board(Play.Do("drag Slot(Clone)#2 Slot(Clone)#3", "wait 0.5", "look")));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void NewCreatePuzzleMakesACircleOfTheSliderCount()
		{
			string look = Play.Do("gui slider 1 8", "gui New Create Puzzle", "wait 0.5", "look");
			Assert.Equal(Enumerable.Range(0, 8), Board(look));
			Assert.Contains("label point:8", look);
			Assert.Empty(Engine.errors);
		}

		// Start saves are numbered after the start files of the folder; End saves take the last start
		// number. Each is written, with its .meta, after a moment.
		[Fact]
		public void SaveNewWritesAPlacementNamedAfterTheFilesOfItsSize()
		{
			string log = Play.Do("drag Slot(Clone)#2 Slot(Clone)#3", "gui Save New", "wait 1", "gui Save New", "wait 1");
			Assert.Contains("Create:Puzzle06_001S", log);
			Assert.Contains("Create:Puzzle06_002S", log);
			Play.Do("drag Slot(Clone)#5 Slot(Clone)#6", "gui Start", "gui Save New", "wait 1");
			Assert.Equal(new[] { "Puzzle06_001S.prefab", "Puzzle06_001S.prefab.meta", "Puzzle06_002E.prefab", "Puzzle06_002E.prefab.meta", "Puzzle06_002S.prefab", "Puzzle06_002S.prefab.meta" },
				Directory.GetFiles(Size6).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
			Assert.Contains("PlaceList: 0 2 1 3 4 5", File.ReadAllText(Size6 + "Puzzle06_002S.prefab"));
			Assert.Contains("PlaceList: 0 2 1 3 5 4", File.ReadAllText(Size6 + "Puzzle06_002E.prefab"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void SaveCurrentRewritesTheEditedPlacement()
		{
			Play.Do("drag Slot(Clone)#4 Slot(Clone)#5", "gui Save Current", "wait 2");
			Assert.Equal("Puzzle06_000S", File.ReadLines(Size6 + "Puzzle06_000S.prefab").First());
			Assert.Contains("PlaceList: 0 1 2 4 3 5", File.ReadAllText(Size6 + "Puzzle06_000S.prefab"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ReloadPutsTheEditedPlacementOnTheBoard()
		{
			Assert.Equal(new[] { 0, 2, 1, 3, 4, 5 }, Board(Play.Do("gui Reload", "wait 0.5", "look")));
			Assert.Empty(Engine.errors);
		}

		// A reloaded placement of ten points gives its number to the End save that pairs with it.
		[Fact]
		public void ReloadOfATenPointPlacementNumbersTheEndSaveAfterIt()
		{
			Play.Do("gui slider 1 10", "gui New Create Puzzle", "wait 0.5");
			UnityEngine.Object.FindObjectOfType<cynotor.PuzzlePlacementEditor>().editPuzzlePrefab = Player.Assets.Placement(null, "Puzzle10_003S", Enumerable.Range(0, 10).ToArray()).gameObject;
			Assert.Contains("Create:Puzzle10_003E", Play.Do("gui Reload", "wait 0.5", "gui Start", "gui Save New", "wait 1"));
			Assert.Empty(Engine.errors);
		}

		// check tries the slider's number of moves from the solved circle and shows the first board
		// that matches the edited placement, with its moves.
		[Fact]
		public void CheckFindsTheEditedPlacementFromTheSolvedCircle()
		{
			string look = Play.Do("drag Slot(Clone)#5 Slot(Clone)#6", "wait 0.5", "gui check", "look");
			Assert.Contains("Change:1.2\nCLEAR!!", look.Replace("\r", ""));
			Assert.Equal(new[] { 0, 2, 1, 3, 4, 5 }, Board(look));
			Assert.Empty(Engine.errors);
		}

		// checkFix tries from the fixed placement, two moves from the edited one: with one move it finds
		// nothing and the board shows the data, so a drag swaps just its two points; with two it shows a
		// board that matches, read either way round.
		[Fact]
		public void CheckFixFindsTheEditedPlacementFromTheFixedOneOnlyWithEnoughMoves()
		{
			string look = Play.Do("gui checkFix", "look");
			Assert.Contains("NOTHING!!", look);
			int[] swapped = Board(look).Select(s => s < 2 ? 1 - s : s).ToArray();
			Assert.Equal(swapped, Board(Play.Do("drag Slot(Clone)#1 Slot(Clone)#2", "wait 0.5", "look")));
			look = Play.Do("gui slider 2 2", "gui checkFix", "look");
			Assert.Contains("CLEAR!!", look);
			int[] board = Board(look);
			int[] edited = { 0, 2, 1, 3, 4, 5 };
			Assert.Contains(new[] { 1, -1 }, d => Enumerable.Range(0, 6).Any(s => edited.Select((slot, i) => board[(s + d * i + 12) % 6] == slot).All(b => b)));
			Assert.Empty(Engine.errors);
		}

		// A board of another size than the placement is refused by the check, which finds nothing.
		[Fact]
		public void CheckOfAnotherSizeLogsItsErrorAndFindsNothing()
		{
			string log = Play.Do("gui slider 1 8", "gui New Create Puzzle", "wait 0.5", "gui check");
			Assert.Contains("正解と頂点数が違います", log);
			Assert.Contains("NOTHING!!", log);
			Assert.Empty(Engine.errors);
		}
	}
}
