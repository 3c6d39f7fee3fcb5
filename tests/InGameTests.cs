/*
 * Drives the InGame scene and reads its state back from the text the look command prints:
 * InGamePlay starts a mode, finds an object's line by the end of its path, and turns slot and orb
 * positions into a layout, the slot each point sits in. The tests set the speed mode, where clears
 * add time against a timer, against the thinking mode, where each page allows a number of moves
 * shown as Life, and check the result, ranking, last answer, retry, hint and undo. The rule tests
 * also call PuzzleManager directly, loading a placement and asking CheckClear whether the ring is
 * in order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using cynotor;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Playing the InGame scene: starting it in a mode, and reading the board and the texts off `look`.
	static class InGamePlay
	{
		public const string Title = "scene " + Scenes.TitleName;

		// The InGame scene started in a mode, after `save` has set PlayerPrefs; it waits until the first page can be played.
		public static void Start(GameManager.MODE mode, System.Action save = null)
		{
			// save runs after the Logo boot and before InGame boots, so the PlayerPrefs it writes
			// are in place when the scene starts.
			Play.Boot("Logo");
			save?.Invoke();
			Play.SetStatic(typeof(GameManager), "mMode", mode);
			Game.Boot("InGame");
			// The 2.5 s cover the start effect, during which the pause button is refused, so the
			// first page can be played when this returns.
			Play.Do("wait 2.5");
		}

		// The text shown by the object at path (the end of its path), or null.
		public static string Text(string look, string path)
		{
			// The path must begin the line or follow a slash, so PageCount matches
			// SpeedDock/PageCount and ThinkingDock/PageCount but not a name merely ending in it;
			// the optional group skips attributes before the text. For the line ClearFX (320,480):
			// text "CLEAR" group 3 is CLEAR.
			Match m = Regex.Match(look, "(^|/)" + Regex.Escape(path) + @" \(-?\d+,-?\d+\): (.*, )?text ""([^""]*)""", RegexOptions.Multiline);
			return m.Success ? m.Groups[3].Value : null;
		}

		public static bool Shows(string look, string path) { return Regex.IsMatch(look, "(^|/)" + Regex.Escape(path) + @" \(", RegexOptions.Multiline); }

		static string At(string look, string path)
		{
			Match m = Regex.Match(look, "(^|/)" + Regex.Escape(path) + @" (\(-?\d+,-?\d+\))", RegexOptions.Multiline);
			return m.Success ? m.Groups[2].Value : null;
		}

		// Which slot each point sits in, as the screen shows it: [slot of Point0, slot of Point1 ...].
		public static int[] Layout(string look)
		{
			// Slots are counted Slot0, Slot1 and on until the first missing one, at most 16; the
			// space after the name in At keeps Slot1 from matching Slot10.
			int n = Enumerable.Range(0, 16).TakeWhile(i => At(look, "Slot" + i) != null).Count();
			// Each point's orb position is looked up among the slot positions: on the first page
			// the orb of Point0 is printed at Slot1's position, giving 1. First throws when an orb
			// sits at no slot, so the board must have settled before look.
			return Enumerable.Range(0, n).Select(p => Enumerable.Range(0, n).First(s => At(look, "Slot" + s) == At(look, "Point" + p + "/Orb"))).ToArray();
		}

		// Drags that swap the points of two slots.
		public static string Swaps(params int[] slots)
		{
			// Slots are taken in pairs, slots[0] with slots[1], then slots[2] with slots[3], one
			// drag each; an odd last number is dropped by the integer division. The drag outputs
			// are joined into one string that callers put before a later look.
			return string.Join("\n", Enumerable.Range(0, slots.Length / 2).Select(i => Play.Do("drag Slot" + slots[2 * i] + " Slot" + slots[2 * i + 1])));
		}

		public static EndlessTimer Timer() { return Object.FindObjectOfType<EndlessTimer>(); }

		// The time nearly up, as after a long game, then the time-up effect and the result.
		public static string RunOutOfTime()
		{
			Timer().SetTimer(0.5f);
			return Play.Do("wait 1", "look");
		}
	}

	public class InGameTests
	{
		// The first page of every game: Point0 in Slot1 and Point1 in Slot0, the others in their own slots.
		static readonly int[] FirstPage = { 1, 0, 2, 3 };

		// ---- jobs ----

		[Fact]
		public void SpeedPagesCountAddTimeTurnAndFollowTheLevelTableUntilTheTimeIsUp()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			string look = Play.Do("look");
			Assert.Equal(FirstPage, InGamePlay.Layout(look));
			Assert.Equal("60", InGamePlay.Text(look, "GUI/Time"));
			Assert.Equal("-01-", InGamePlay.Text(look, "SpeedDock/PageCount"));
			// Four points give eight coordinate pairs in the answer line; the five-point page
			// after the clear gives ten.
			Assert.Matches(@"AnswerLine \(320,480\): line( \d+,\d+){8}\n", look);

			look = Play.Do("drag Slot1 Slot0", "wait 0.5", "look");
			Assert.Equal("CLEAR", InGamePlay.Text(look, "ClearFX"));
			look = Play.Do("wait 2", "look");
			Assert.Equal("-02-", InGamePlay.Text(look, "SpeedDock/PageCount"));
			Assert.Contains("Page01 (320,480): anim trigger Turn", look);
			Assert.Contains("CrystalBall (70,890): sprite crystal_ball, anim state Crystal_TimeAdd", look);
			Assert.True(int.Parse(InGamePlay.Text(look, "GUI/Time")) > 60);
			Assert.Equal(5, InGamePlay.Layout(look).Length);    // level 1: five points
			Assert.Matches(@"AnswerLine \(320,480\): line( \d+,\d+){10}\n", look);

			look = InGamePlay.RunOutOfTime();
			Assert.Equal("TIME UP", InGamePlay.Text(look, "TimeUpFX"));
			Assert.Contains("BookClose (320,480): anim Close=true, Open=false", look);
			look = Play.Do("wait 2", "look");
			Assert.Equal("1", InGamePlay.Text(look, "ResultWindow/Score"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ThinkingShowsTheMovesLeftAndEndsWhenNoMovesAreLeft()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE);
			string look = Play.Do("look");
			Assert.Equal("2", InGamePlay.Text(look, "GUI/Life"));
			Assert.False(InGamePlay.Shows(look, "GUI/Time"));

			// From {1,0,2,3}, swapping slots 0 and 2 sends Point1 to slot 2 and Point2 to slot 0,
			// giving {1,2,0,3}; no clear, one move left.
			look = InGamePlay.Swaps(0, 2) + Play.Do("wait 0.3", "look");
			Assert.Equal("1", InGamePlay.Text(look, "GUI/Life"));
			Assert.Equal(new[] { 1, 2, 0, 3 }, InGamePlay.Layout(look));

			// The same swap restores the first page's layout, but with no moves left and no clear
			// the game ends on the time-up effect and scores 0.
			look = InGamePlay.Swaps(0, 2) + Play.Do("wait 0.5", "look");
			Assert.Equal("TIME UP", InGamePlay.Text(look, "TimeUpFX"));
			look = Play.Do("wait 2", "look");
			Assert.Equal("0", InGamePlay.Text(look, "ResultWindow/Score"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheResultAddsTheScoreToTheModesRankingWithNewRecordForFirstPlace()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE, () => PlayerPrefs.SetString("cynotor_PlayerName", "Ann"));
			// This drag clears page one, which is the single point scored before the two wasted
			// moves on page two end the game.
			Play.Do("drag Slot1 Slot0", "wait 3");
			string look = Play.Do("look");
			Assert.Equal("-02-", InGamePlay.Text(look, "ThinkingDock/PageCount"));
			look = InGamePlay.Swaps(0, 1, 0, 1) + Play.Do("wait 2.5", "look");    // two moves that undo each other: none left
			Assert.Equal("1", InGamePlay.Text(look, "ResultWindow/Score"));
			Assert.Equal("NEW RECORD", InGamePlay.Text(look, "ResultWindow/NewRecord"));
			Assert.Equal(1, PlayerPrefs.GetInt("cynotor_RankingScorePuzzle0"));
			Assert.Equal("Ann", PlayerPrefs.GetString("cynotor_RankingNamePuzzle0"));
			Assert.False(PlayerPrefs.HasKey("cynotor_RankingScoreTimeAttack0"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void LastAnswerShowsTheLastBoardAndComesBack()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE);
			// Swapping slots 0,2 then 1,3 from {1,0,2,3} gives {1,2,0,3}, then {3,2,0,1}, spending
			// both moves without a clear.
			string look = InGamePlay.Swaps(0, 2, 1, 3) + Play.Do("wait 2.5", "look");
			Assert.Equal(new[] { 3, 2, 0, 1 }, InGamePlay.Layout(look));
			// The last answer shows the page as it stood before its moves, not as it was left, and
			// its board takes drags again.
			look = Play.Do("click LastAnswerButton", "wait 1.5", "look");
			Assert.False(InGamePlay.Shows(look, "ResultWindow"));
			Assert.Equal("LAST ANSWER", InGamePlay.Text(look, "LastQuestion/LastQuestionTitle"));
			Assert.Contains("BookClose (320,480): anim Close=false, Open=true", look);
			Assert.Equal(FirstPage, InGamePlay.Layout(look));
			Assert.Equal(new[] { 0, 1, 2, 3 }, InGamePlay.Layout(InGamePlay.Swaps(1, 0) + Play.Do("wait 0.3", "look")));    // playable, no clear counted

			// The clear made on the last-answer board leaves the score at 0 once back on the
			// result.
			look = Play.Do("click BackButton", "wait 1", "look");
			Assert.False(InGamePlay.Shows(look, "LastQuestion"));
			Assert.Equal("0", InGamePlay.Text(look, "ResultWindow/Score"));
			Assert.True(InGamePlay.Shows(look, "ResultWindow/RetryButton"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void RetryStartsANewGameAndTitleReturnsToTheTitle()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE);
			InGamePlay.Swaps(0, 2, 0, 2);
			string look = Play.Do("wait 2.5", "click RetryButton", "wait 3", "look");
			Assert.Contains("scene InGame", look);
			Assert.Equal("-01-", InGamePlay.Text(look, "ThinkingDock/PageCount"));
			Assert.Equal("2", InGamePlay.Text(look, "GUI/Life"));
			Assert.Equal(FirstPage, InGamePlay.Layout(look));

			InGamePlay.Swaps(0, 2, 0, 2);
			look = Play.Do("wait 2.5", "click TitleButton", "wait 1.5", "look");
			Assert.Contains(InGamePlay.Title, look);
			Assert.Contains("sounds: env_breeze_w_a_01_lp", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheHintAppearsAfterIdlingOnTheFirstPageAndGoesAtTheNextClear()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			Assert.False(InGamePlay.Shows(Play.Do("wait 1", "look"), "TutorialHint"));
			Assert.True(InGamePlay.Shows(Play.Do("wait 1.2", "look"), "Tutorial/TutorialHint"));
			Assert.False(InGamePlay.Shows(Play.Do("drag Slot1 Slot0", "wait 0.7", "look"), "TutorialHint"));
			Assert.False(InGamePlay.Shows(Play.Do("wait 5", "look"), "TutorialHint"));
			Assert.Empty(Engine.errors);
		}

		// ---- rules ----

		// Placements (slot of each point, from point 0) on a fresh ring of n points: in order either way round, from any slot.
		[Theory]
		[InlineData(4, new[] { 0, 1, 2, 3 }, true)]
		[InlineData(4, new[] { 3, 0, 1, 2 }, true)]
		[InlineData(4, new[] { 1, 0, 3, 2 }, true)]
		[InlineData(4, new[] { 1, 0, 2, 3 }, false)]
		[InlineData(6, new[] { 4, 5, 0, 1, 2, 3 }, true)]
		[InlineData(6, new[] { 5, 4, 3, 2, 1, 0 }, true)]
		[InlineData(6, new[] { 0, 2, 4, 1, 3, 5 }, false)]
		public void TheRingIsInOrderEitherWayRoundAndAcrossSlotZero(int points, int[] places, bool clear)
		{
			Play.Boot("InGame");
			Play.Do("wait 0.1");
			PuzzleManager puzzle = PuzzleManager.instance;
			if (points != 4) puzzle.NextStage(points, 0);
			// CheckClear compares the loaded placement with the ring. {1,0,3,2} steps 1, 0, 3, 2,
			// one less each time modulo 4, so it clears the reverse way; {1,0,2,3} steps -1 then
			// +2 and does not.
			puzzle.SetPlacementData(Assets.Placement(null, "Placement", places));
			puzzle.CheckClear();
			Assert.Equal(clear, puzzle.IsNextStage());
		}

		// On the largest ring the slots overlap, so a point dragged past Slot1 enters Slot2 before it leaves Slot1.
		[Fact]
		public void OnTheLargestRingADragPastASlotSwapsWithTheSlotItEndsOn()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			PuzzleManager.instance.NextStage(15, 0);
			string look = Play.Do("wait 1", "drag Slot0 Slot2", "wait 0.5", "look");
			Assert.Equal(new[] { 2, 1, 0 }.Concat(Enumerable.Range(3, 12)), InGamePlay.Layout(look));
			Assert.Empty(Engine.errors);
		}

		// Bonus = TimeBonusArray[moves - DragNum + 4], clamped: the first page allows 2 moves.
		[Theory]
		[InlineData(new[] { 1, 0 }, 4f, "Crystal_TimeAdd")]
		[InlineData(new[] { 0, 2, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 3 }, -1f, "Crystal_TimeSubtract")]
		public void ThePageAddsTimeByTheMovesItTook(int[] swaps, float bonus, string crystal)
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			// Every pair but the last is played first, so before holds the time just ahead of the
			// clearing move; with a single pair nothing is played here.
			InGamePlay.Swaps(swaps.Take(swaps.Length - 2).ToArray());
			float before = InGamePlay.Timer().GetTime();
			// In the long case the first swap gives {1,2,0,3}, the six swaps of 0 and 1 cancel,
			// and swapping 0 and 3 gives {1,2,3,0}, in order: eight moves, index 10, against one
			// move, index 3, in the short case.
			string look = InGamePlay.Swaps(swaps.Skip(swaps.Length - 2).ToArray()) + Play.Do("wait 1.6", "look");    // the page turning
			// The window takes off the 21/60 s the final drag runs the timer down, with 0.05 s
			// either side: with before at 50 and a bonus of 4 it expects 53.65.
			float dragging = 21f / 60f;
			Assert.InRange(InGamePlay.Timer().GetTime(), before - dragging + bonus - 0.05f, before - dragging + bonus + 0.05f);
			Assert.Contains("CrystalBall (70,890): sprite crystal_ball, anim state " + crystal, look);
		}

		[Fact]
		public void ThinkingAllowsThePagesMovesAndAClearWithTheLastMoveCounts()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE);
			string look = InGamePlay.Swaps(0, 2, 0, 3) + Play.Do("wait 3", "look");
			Assert.False(InGamePlay.Shows(look, "ResultWindow"));
			Assert.Equal("-02-", InGamePlay.Text(look, "PageCount"));
			Assert.Equal("2", InGamePlay.Text(look, "GUI/Life"));    // level 1 allows two moves again
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void UndoNeedsAMoveTakesThePageBackOnceAndIsOnlyInThinking()
		{
			InGamePlay.Start(GameManager.MODE.ENDLESS_PUZZLE);
			string look = Play.Do("click UndoButton", "look");
			Assert.True(InGamePlay.Shows(look, "UndoButton"));    // nothing to take back: refused
			look = InGamePlay.Swaps(0, 2) + Play.Do("click UndoButton", "wait 0.3", "look");
			Assert.Equal(FirstPage, InGamePlay.Layout(look));
			Assert.Equal("2", InGamePlay.Text(look, "GUI/Life"));
			look = InGamePlay.Swaps(0, 2) + Play.Do("click UndoButton", "wait 0.3", "look");    // once a page: the button is gone
			Assert.Contains("cannot click UndoButton", look);
			Assert.Equal("1", InGamePlay.Text(look, "GUI/Life"));

			InGamePlay.Start(GameManager.MODE.ENDLESS_TIMEATTACK);
			Assert.False(InGamePlay.Shows(Play.Do("look"), "UndoButton"));
		}
	}
}
