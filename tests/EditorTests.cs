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
		// number, and a name already in the folder gets a suffix. Nothing is written.
		[Fact]
		public void SaveNewAddsAPlacementNamedAfterTheFilesOfItsSize()
		{
			foreach (string f in new[] { "Puzzle06_001S.prefab", "Puzzle06_001S.prefab.meta", "Puzzle06_002E.prefab", "Puzzle06_002E.prefab.meta" })
				File.WriteAllText(Size6 + f, "");
			string look = Play.Do("drag Slot(Clone)#2 Slot(Clone)#3", "gui Save New", "look");
			Assert.Contains("Puzzle06_002S (320,480): places 0 2 1 3 4 5", look);
			look = Play.Do("drag Slot(Clone)#5 Slot(Clone)#6", "gui Start", "gui Save New", "look");
			Assert.Contains("toggle Start off", look);
			Assert.Contains("Puzzle06_002E_1 (320,480): places 0 2 1 3 5 4", look);
			Assert.Equal(4, Directory.GetFiles(Size6).Length);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void SaveCurrentRefillsTheEditedPlacement()
		{
			string look = Play.Do("drag Slot(Clone)#4 Slot(Clone)#5", "gui Save Current", "look");
			Assert.Contains("Puzzle06_000S (320,480): places 0 1 2 4 3 5", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ReloadPutsTheEditedPlacementOnTheBoard()
		{
			Assert.Equal(new[] { 0, 2, 1, 3, 4, 5 }, Board(Play.Do("gui Reload", "wait 0.5", "look")));
			Assert.Empty(Engine.errors);
		}

		// check tries the slider's number of moves from the solved circle and shows the first board
		// that matches the edited placement.
		[Fact]
		public void CheckFindsTheEditedPlacementFromTheSolvedCircle()
		{
			Assert.Equal(new[] { 0, 2, 1, 3, 4, 5 }, Board(Play.Do("drag Slot(Clone)#5 Slot(Clone)#6", "wait 0.5", "gui check", "look")));
			Assert.Empty(Engine.errors);
		}

		// checkFix tries from the fixed placement, two moves from the edited one: with one move it finds
		// nothing and leaves the fixed board; with two it shows a board that matches, read either way round.
		[Fact]
		public void CheckFixFindsTheEditedPlacementFromTheFixedOneOnlyWithEnoughMoves()
		{
			Assert.Equal(new[] { 0, 1, 2, 4, 3, 5 }, Board(Play.Do("gui checkFix", "look")));
			int[] board = Board(Play.Do("gui slider 2 2", "gui checkFix", "look"));
			int[] edited = { 0, 2, 1, 3, 4, 5 };
			Assert.Contains(new[] { 1, -1 }, d => Enumerable.Range(0, 6).Any(s => edited.Select((slot, i) => board[(s + d * i + 12) % 6] == slot).All(b => b)));
			Assert.Empty(Engine.errors);
		}
	}
}
