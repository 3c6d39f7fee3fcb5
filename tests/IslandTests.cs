/*
 * Plays the island mode from the title: the area select, an area's map with its pins, the stage
 * window, a stage's waves and the effects shown back on the map, with progress kept in PlayerPrefs
 * through IslandProgressData. Boot writes earlier progress and restarts the title so it is read,
 * and StartStage walks from the title into a stage. ProgressWater, ProgressFlame and ProgressLight
 * count the cleared stages of an element up to three, ProgressAreaClear holds one bit per cleared
 * area and ProgressAllClear marks the ending. The tests show these values saved only once the
 * map's effects have played, not when the stage is cleared.
 */
using cynotor;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class IslandTests
	{
		// The title with island progress saved by an earlier run.
		static void Boot(params (string key, int value)[] prefs)
		{
			// The first boot lets PlayerPrefs be written; the second title boot then starts with
			// them, and is skipped when nothing was given.
			Play.Boot(Scenes.TitleName);
			foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
			if (prefs.Length > 0) Game.Boot(Scenes.TitleName);
			Play.Do("wait 1");
		}

		[Fact]
		public void StageSelectOpensOnTheFirstUnclearedAreaAndBacksOutToTheTitle()
		{
			Boot((PrefKeys.ProgressWater, 3), (PrefKeys.ProgressAreaClear, 2));     // the fire forest cleared
			string map = Play.Do("click IslandButton", "wait 2", "look");
			Assert.Contains("IslandMap/IceMountain (345,480): tappable", map);     // the camera is on the second area
			Assert.Matches("IceMountain/IcePin1 \\(.*\\): sprite pin\n", map);                 // drawn, not yet tappable
			Assert.Equal(GameManager.MODE.ISLAND, GameManager.NowMode);

			Vector3 before = Camera.main.transform.position;
			// A 400-pixel drag to the right pans the camera towards smaller x.
			Play.Do("drag 100 200 500 200", "wait 2");
			Vector3 after = Camera.main.transform.position;
			Assert.True(after.x < before.x);
			Assert.Equal(-1.5f, after.x, 3);                                       // held at the edge of the range

			// Tapping the area opens it: its first pin becomes tappable, the other areas are no
			// longer drawn and the area's sound plays.
			string area = Play.Do("tap IceMountain", "wait 1.5", "look");
			Assert.Contains("IslandMap/IceMountain/IcePin1 (203,397): sprite pin, tappable", area);
			Assert.DoesNotContain("IslandMap/FireForest (", area);
			Assert.Contains("env_falls_before", area);

			// The back button steps out one level at a time, first to the area select, then to the
			// title, where the mode is NONE again.
			string select = Play.Do("click IslandBackButton", "wait 1.5", "look");
			Assert.Contains("IslandMap/FireForest (", select);
			Assert.DoesNotContain("IcePin1 (203,397): sprite pin, tappable", select);

			string title = Play.Do("click IslandBackButton", "wait 3", "look");
			Assert.Contains("Canvas/Dock/TitleDock/IslandButton (320,360): button", title);
			Assert.DoesNotContain("IslandMap/FireForest (", title);
			Assert.DoesNotContain("IcePin1", title);
			Assert.Equal(GameManager.MODE.NONE, GameManager.NowMode);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void APinOpensTheStageWindowAndGoStartsTheStage()
		{
			Boot((PrefKeys.ProgressWater, 1));
			Play.Do("click IslandButton", "wait 2", "tap FireForest", "wait 1.5");
			Assert.DoesNotContain("StageSelectWindow", Play.Do("flick 180 397 226 397", "wait 1", "look"));   // a flick across the pin opens nothing
			// With ProgressWater at 1 the first pin is cleared, so its window shows the Cleared
			// mark; while the window is open InputManager is disabled and the map takes no taps.
			string cleared = Play.Do("tap FirePin1", "wait 1", "look StageSelectWindow");
			Assert.Contains("AreaName (320,620): text \"Fire Forest\"", cleared);
			Assert.Contains("StageName (320,560): text \"Smoke Trail\"", cleared);
			Assert.Contains("WaveCount (320,490): image 1_wave", cleared);
			Assert.Contains("ClearedMark (320,420): text \"Cleared\"", cleared);
			Assert.False(InputManager.I.isEnabled);

			Assert.DoesNotContain("StageSelectWindow", Play.Do("click CancelButton", "wait 1", "look"));
			Assert.True(InputManager.I.isEnabled);

			// FirePin2, the stage after the cleared one, opens without the mark, and Go loads
			// InGame with it as SelectedStageNumber 1.
			string next = Play.Do("tap FirePin2", "wait 1", "look StageSelectWindow");
			Assert.Contains("StageName (320,560): text \"Ash Grove\"", next);
			Assert.Contains("WaveCount (320,490): image 2_waves", next);
			Assert.DoesNotContain("Cleared", next);
			Play.Do("click GoButton", "wait 5");
			Assert.Equal("InGame", Application.loadedLevelName);
			Assert.Equal(GameManager.MODE.ISLAND, GameManager.NowMode);
			Assert.Equal(1, GameManager.instance.SelectedStageNumber);
			Assert.Empty(Engine.errors);
		}

		// From the title to the stage of a pin, on the start popup of its first wave.
		static string StartStage(string area, string pin)
		{
			// The waits cover the camera moves, the stage window and the scene load; the returned
			// look shows the first wave's start popup, before any board exists.
			Play.Do("click IslandButton", "wait 2", "tap " + area, "wait 1.5", "tap " + pin, "wait 1", "click GoButton", "wait 5");
			return Play.Do("look");
		}

		[Fact]
		public void AStagePlaysItsWavesEachAfterItsStartPopupThenGoesBackToTheMap()
		{
			Boot((PrefKeys.ProgressWater, 1));
			string popup = StartStage("FireForest", "FirePin2");                 // Ash Grove: a speed stage of two waves
			Assert.Contains("StartPopupWindow/StartAnswerGenerator/Answer3/Point", popup);
			Assert.Contains("PageCount (320,920): text \"-00/02-\"", popup);
			Assert.DoesNotContain("PuzzleManager/Slot0", popup);

			// A tap on the popup closes it and builds the board, the page count moving from
			// -00/02- to -01/02-.
			string board = Play.Do("tap 320 100", "wait 3", "look");
			Assert.Contains("PuzzleManager/Slot3", board);
			Assert.Contains("PageCount (320,920): text \"-01/02-\"", board);
			float time = Timer();
			Play.Do("wait 1");
			Assert.True(Timer() < time);                                            // against the time

			// One drag clears this four-point wave and brings up the start popup of the second.
			string second = Play.Do("drag Slot1 Slot2", "wait 5", "look");          // the square
			Assert.Contains("StartPopupWindow/StartAnswerGenerator/Answer4/Point", second);
			Assert.Equal("InGame", Application.loadedLevelName);
			// Clearing the last wave returns to the title scene, still in island mode, with the
			// map back on the area's pins.
			Play.Do("tap 320 100", "wait 3", "drag Slot2 Slot4", "wait 8");         // the star
			Assert.Equal(Scenes.TitleName, Application.loadedLevelName);
			Assert.Equal(GameManager.MODE.ISLAND, GameManager.NowMode);
			Assert.Contains("IslandMap/FireForest/FirePin2 (320,580): sprite pin", Play.Do("look"));
			Assert.Empty(Engine.errors);
		}

		static float Timer() { return Object.FindObjectOfType<EndlessTimer>().GetTime(); }

		[Fact]
		public void AClearedStageDrawsTheNextPinAndLineAndSavesTheProgress()
		{
			Boot();
			StartStage("FireForest", "FirePin1");
			Play.Do("tap 320 100", "wait 3", "drag Slot1 Slot2", "wait 4");
			string back = Play.Do("look IslandMap");
			Assert.Contains("IslandMap/FireForest/FirePin2 (320,580): sprite pin a=0\n", back);   // the next pin fades in ...
			Assert.DoesNotContain("DrawLine", back);

			string pin = Play.Do("wait 1.5", "look IslandMap");
			Assert.Contains("IslandMap/FireForest/FirePin2 (320,580): sprite pin\n", pin);
			Assert.Contains("fx_shining_short_my_a_01", pin);
			Assert.DoesNotContain("DrawLine", pin);
			// The progress is still 0 here; it is written only after the line below has been
			// drawn.
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));
			string line = Play.Do("wait 0.5", "look IslandMap");
			Assert.Contains("IslandMap/FireForest/DrawLine (320,480): line 208,392 326,577", line);  // ... then its line from the first pin
			Play.Do("wait 1");
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));
			Assert.Contains("IslandMap/FireForest/FirePin2 (320,580): sprite pin, tappable", Play.Do("look IslandMap"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void AFailedStageOffersARetryOrTheMapAndSavesNothing()
		{
			Boot((PrefKeys.ProgressWater, 1));
			StartStage("FireForest", "FirePin2");                                    // Ash Grove: 30 seconds
			// Waiting past the 30 seconds ends the wave; the popup needs a tap before the retry
			// window shows.
			Assert.Contains("TapToClose", Play.Do("tap 320 100", "wait 33", "look"));
			string retry = Play.Do("tap 320 100", "wait 4", "look");
			Assert.Contains("RetryWindow/RetryButton", retry);
			Assert.Contains("RetryWindow/BackButton", retry);

			// Going back to the map after a failure keeps the progress at 1: FirePin2 stays the
			// next stage and no FirePin3 is drawn.
			string map = Play.Do("click BackButton", "wait 3", "look");
			Assert.Equal(Scenes.TitleName, Application.loadedLevelName);
			Assert.Contains("IslandMap/FireForest/FirePin2 (320,580): sprite pin, tappable", map);
			Assert.DoesNotContain("FirePin3", map);
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));

			Play.Do("tap FirePin1", "wait 1", "click GoButton", "wait 5");           // Smoke Trail: two moves
			// Two drags of slots 0 and 1 undo each other and spend both moves without a clear, so
			// the stage fails.
			string over = Play.Do("tap 320 100", "wait 3", "drag Slot0 Slot1", "wait 1", "drag Slot0 Slot1", "wait 2", "look");
			Assert.Contains("TapToClose", over);
			// Retry reloads the same stage from its start popup and still saves nothing.
			string again = Play.Do("tap 320 100", "wait 4", "click RetryButton", "wait 3", "look");   // the stage again, from its start popup
			Assert.Equal("InGame", Application.loadedLevelName);
			Assert.Contains("StartPopupWindow/StartAnswerGenerator", again);
			Assert.Contains("PageCount (320,920): text \"-00/01-\"", again);
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));
			Assert.Empty(Engine.errors);
		}

		// Plays the three waves of a stage of three: the square, the star, the hexagon.
		static void PlayThreeWaves()
		{
			Play.Do("tap 320 100", "wait 3", "drag Slot1 Slot2", "wait 5", "tap 320 100", "wait 3", "drag Slot2 Slot4", "wait 5",
				"tap 320 100", "wait 3", "drag Slot3 Slot4");
		}

		[Fact]
		public void TheLastStageOfAnAreaPlaysItsDemoAndUnlocksTheNextArea()
		{
			// With ProgressWater at 2, FirePin3 is the fire forest's last stage.
			Boot((PrefKeys.ProgressWater, 2));
			StartStage("FireForest", "FirePin3");
			PlayThreeWaves();
			// After the last wave the lines close the ring back to the first pin and a magic line
			// is drawn, with the back button hidden while this plays.
			string magic = Play.Do("wait 7", "look");
			Assert.Contains("IslandMap/FireForest/DrawLine (320,480): line 208,392 326,577 314,577 432,409 437,420 202,403", magic);   // the ring closes
			Assert.Contains("IslandMap/FireForest/DrawMagicLine (320,480): line", magic);
			Assert.DoesNotContain("IslandBackButton (70,910): button", magic);

			// The pins leave the map for the area-clear demo, which then changes the area's
			// background; the area bit is still unwritten.
			string demo = Play.Do("wait 1.5", "look IslandMap");
			Assert.DoesNotContain("FirePin", demo);
			Assert.Contains("AreaClearDemoFireForest(Clone) (320,480): sprite area_clear_FireForest", Play.Do("look"));
			Assert.Contains("FireForestBG (320,480): sprite island_FireForest, anim trigger Change", Play.Do("wait 2", "look"));
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));

			// When the demo ends the next area is open and the back button returns; only now do
			// ProgressWater read 3 and ProgressAreaClear 2, the water bit.
			string unlocked = Play.Do("wait 5.5", "look");
			Assert.Contains("IslandMap/IceMountain/IcePin1 (387,438): sprite pin\n", unlocked);
			Assert.Contains("IslandMap/IceMountain (445,480): tappable", unlocked);
			Assert.Contains("IslandBackButton (70,910): button", unlocked);
			Assert.DoesNotContain("AreaClearDemo", unlocked);
			Assert.Equal(3, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));
			Assert.Equal(2, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ClearingTheLastAreaPlaysTheEndingSavesTheAllClearAndReturnsToTheTitle()
		{
			// Every stage but the light tree's last is cleared, and the area bits hold the first
			// two areas.
			Boot((PrefKeys.ProgressWater, 3), (PrefKeys.ProgressFlame, 3), (PrefKeys.ProgressLight, 2), (PrefKeys.ProgressAreaClear, 3));
			StartStage("LightTree", "LightPin3");
			PlayThreeWaves();
			string ending = Play.Do("wait 14", "look");
			Assert.Contains("Ending(Clone) (320,480): sprite ending", ending);
			Assert.Contains("LightTreeBG (272,747): sprite island_LightTree, anim trigger Change", ending);
			Assert.Contains("env_birds_after_w_a_01_lp", ending);
			Assert.DoesNotContain("Pin", ending);
			// The all-clear flag is still 0 while the ending plays.
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, 0));

			// After the ending the game returns to the title with the light area's third stage,
			// its area bit (making 7) and the all-clear flag saved.
			string title = Play.Do("wait 10", "look");
			Assert.Equal(Scenes.TitleName, Application.loadedLevelName);
			Assert.Equal(GameManager.MODE.NONE, GameManager.NowMode);
			Assert.Contains("Canvas/Dock/TitleDock/IslandButton (320,360): button", title);
			Assert.Contains("\nTitleBook (320,380)", title);                       // seen from the title's camera
			Assert.DoesNotContain("Ending", title);
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, 0));
			Assert.Equal(7, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));
			Assert.Equal(3, PlayerPrefs.GetInt(PrefKeys.ProgressLight, 0));

			Play.Do("click IslandButton", "wait 2");
			Assert.Equal(new Vector3(0f, 0f, -12f), Camera.main.transform.position);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheRingAlsoClearsTheWaveInTheOtherDirection()
		{
			Boot();
			StartStage("FireForest", "FirePin1");
			Play.Do("tap 320 100", "wait 3", "drag Slot0 Slot3", "wait 8");                 // balls 3 2 1 0 round the square
			Assert.Equal(Scenes.TitleName, Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressWater, 0));
		}

		static IslandProgressData Progress() { return Resources.Load<IslandProgressData>("cynotor/Script/IslandProgressData"); }

		[Fact]
		public void EachElementCountsItsStagesUpToItsStageCount()
		{
			Boot();
			IslandProgressData data = Progress();
			for (int i = 1; i <= 3; i++)
			{
				// Each of the first three calls returns true and writes the new count at once.
				Assert.True(data.AddClearedStage(IslandStageElementType.WATER));
				Assert.Equal(i, PlayerPrefs.GetInt(PrefKeys.ProgressWater, -1));
			}
			Assert.False(data.AddClearedStage(IslandStageElementType.WATER));   // three stages hold the water element
			Assert.Equal(3, data.GetClearedStage(IslandStageElementType.WATER));
			Assert.Equal(3, PlayerPrefs.GetInt(PrefKeys.ProgressWater, -1));
			// The other elements are counted apart from water, each starting at 0.
			Assert.True(data.AddClearedStage(IslandStageElementType.FLAME));
			Assert.True(data.AddClearedStage(IslandStageElementType.LIGHT));
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressFlame, -1));
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressLight, -1));

			Game.Boot(Scenes.TitleName);                                          // a later start reads them back
			Assert.Equal(3, Progress().GetClearedStage(IslandStageElementType.WATER));
			Assert.Equal(1, Progress().GetClearedStage(IslandStageElementType.FLAME));
		}

		[Fact]
		public void AnAreaBitIsSetOnlyWhenAllItsStagesAreClearedAndUnlocksTheNextArea()
		{
			Boot((PrefKeys.ProgressWater, 2), (PrefKeys.ProgressFlame, 3));
			IslandProgressData data = Progress();
			// Two water stages are not enough for the water area, so no bit is set; flame's three
			// stages set bit 0.
			Assert.False(data.SetAreaCleared(IslandStageElementType.WATER));
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));
			Assert.True(data.SetAreaCleared(IslandStageElementType.FLAME));
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));    // bit 0: flame
			data.AddClearedStage(IslandStageElementType.WATER);
			Assert.True(data.SetAreaCleared(IslandStageElementType.WATER));
			Assert.Equal(3, PlayerPrefs.GetInt(PrefKeys.ProgressAreaClear, 0));    // bit 1: water
			Assert.True(data.IsAreaCleared(IslandStageElementType.WATER));
			Assert.False(data.IsAreaCleared(IslandStageElementType.LIGHT));
			// With bits 0 and 1 set, a value of 3, two areas count as cleared.
			Assert.Equal(2, data.GetClearedArea());

			// The map: the fire forest (water) is open from the start, the ice mountain (flame) after it, the light tree after both.
			Boot();
			// With ProgressAreaClear at 0 only the fire forest shows its first pin; at 2, the
			// water bit, the ice mountain's shows too, and at 3 the light tree's as well.
			Assert.Equal(new[] { true, false, false }, PinsShown());
			Boot((PrefKeys.ProgressAreaClear, 2));
			Assert.Equal(new[] { true, true, false }, PinsShown());
			Boot((PrefKeys.ProgressAreaClear, 3));
			Assert.Equal(new[] { true, true, true }, PinsShown());
		}

		// Whether each area shows its first pin on the area select.
		static bool[] PinsShown()
		{
			string look = Play.Do("click IslandButton", "wait 2", "look IslandMap");
			return new[] { look.Contains("FirePin1 ("), look.Contains("IcePin1 ("), look.Contains("LightPin1 (") };
		}

		[Fact]
		public void TheAllClearNeedsEveryArea()
		{
			Boot((PrefKeys.ProgressWater, 3), (PrefKeys.ProgressFlame, 3), (PrefKeys.ProgressLight, 3), (PrefKeys.ProgressAreaClear, 3));
			IslandProgressData data = Progress();
			// Every element has its three stages, but with only bits 0 and 1 in the area value the
			// all-clear is refused until the light area's bit is set.
			Assert.False(data.SetAllCleared());
			Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, 0));
			data.SetAreaCleared(IslandStageElementType.LIGHT);
			Assert.True(data.SetAllCleared());
			Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ProgressAllClear, 0));

			Game.Boot(Scenes.TitleName);
			Assert.True(Progress().IsAllCleared());
			Assert.Contains("env_birds_after_w_a_01_lp", Play.Do("wait 1", "click IslandButton", "wait 2", "look"));   // birds over the saved island
		}
	}
}
