/*
 * Plays the title and the opening demo through the scripted player and reads the printed "look"
 * text. Each test boots a scene with Play.Boot, sends timed commands through Play.Do, and checks
 * the scene name, the playing sounds and the drawn objects. Every test ends by requiring
 * Engine.errors to be empty. Together the tests pin the idle timer: the title still shows after 19
 * idle seconds and has become the Opening by 21. Input, an open window or the island mode holds
 * that switch off, and the demo comes back to the title by itself or through SkipButton.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class OpeningTests
	{
		/// <summary>
		/// Matching "scene " plus the name only hits the scene line of the look output, not an
		/// object path that happens to contain the name.
		/// </summary>
		const string Title = "scene " + Scenes.TitleName;

		[Fact]
		public void IdlingOnTheTitleFadesIntoTheOpeningWithItsMusic()
		{
			Play.Boot(Scenes.TitleName);
			// Together with the next wait this makes 21 idle seconds, so the switch to the Opening
			// must fall between second 19 and second 21.
			Assert.Contains(Title, Play.Do("wait 19", "look"));
			string look = Play.Do("wait 2", "look");
			Assert.Contains("scene Opening", look);
			Assert.Contains("sounds: m01_prologue_magic", look);
			// The title's breeze ambience must stop once the prologue music plays.
			Assert.DoesNotContain("env_breeze", look);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void ATouchRestartsTheWaitAndAWindowOrTheIslandModeHoldsItOff()
		{
			Play.Boot(Scenes.TitleName);
			// The tap at 15 s restarts the count, so the title still shows at 30 s. Six seconds
			// more, 21 after the tap, reach the Opening.
			Assert.Contains(Title, Play.Do("wait 15", "tap 600 600", "wait 15", "look"));
			Assert.Contains("scene Opening", Play.Do("wait 6", "look"));

			Play.Boot(Scenes.TitleName);
			// With the option window open, 25 s pass without the demo starting.
			Assert.Contains(Title, Play.Do("click OptionButton", "wait 25", "look"));
			Assert.Contains(Title, Play.Do("click OptionCloseButton", "wait 19", "look"));    // the finger on the button restarts the wait

			Play.Boot(Scenes.TitleName);
			// The island mode holds the title for 25 s in the same way.
			Assert.Contains(Title, Play.Do("click IslandButton", "wait 25", "look"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheDemoScrollsShowsTheMagicChangesTheIslandsAndReturnsToTheTitle()
		{
			Play.Boot("Opening");
			// The demo's timeline: at 0.5 s the first scroll page shows with no circle and no
			// change, and at 4.5 s the second page shows with the circle. At 6.5 s the flame
			// island changes, at 11.5 s the third page shows, and at 13.5 s the title is back.
			string start = Play.Do("wait 0.5", "look");
			Assert.Contains("sounds: m01_prologue_magic", start);
			Assert.Contains("Canvas/Scroll/Prologue1", start);
			Assert.DoesNotContain("MagicCircle", start);
			Assert.DoesNotContain("Change=true", start);
			string magic = Play.Do("wait 4", "look");
			Assert.Contains("Canvas/Scroll/Prologue2", magic);
			// The \n anchor requires MagicCircle to start a line, as a root object at x 320; a
			// child path ending in the word would not match. Its y is left free.
			Assert.Matches(@"\nMagicCircle \(320,\d+\): sprite magic_circle", magic);
			Assert.DoesNotContain("Change=true", magic);
			string change = Play.Do("wait 2", "look");
			Assert.Matches(@"\nIslands/FlameIsland \(\d+,\d+\): sprite island_flame, anim Change=true", change);
			Assert.Contains("Canvas/Scroll/Prologue3", Play.Do("wait 5", "look"));
			string back = Play.Do("wait 2", "look");
			Assert.Contains(Title, back);
			// Back on the title, the breeze plays again and the prologue music is gone.
			Assert.Contains("sounds: env_breeze_w_a_01_lp", back);
			Assert.DoesNotContain("m01_prologue_magic", back);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void TheSkipButtonReturnsAtOnce()
		{
			Play.Boot("Opening");
			// The click plays the touch sound at once, and 0.6 s later the title is back, long
			// before the 13.5 s of the full demo.
			Assert.Contains("ui_touch_enter_magic_w_a_01", Play.Do("wait 1", "click SkipButton", "look"));
			Assert.Contains(Title, Play.Do("wait 0.6", "look"));
			Assert.Empty(Engine.errors);
		}

		// The title left for the demo and the title come back to twice are seen alike, through one camera.
		[Fact]
		public void TheTitleWorksAsBeforeAfterTwoRoundTrips()
		{
			Play.Boot(Scenes.TitleName);
			// The first look after 1 s is the reference. Each round idles 21 s into the Opening
			// and skips back, and the look after both rounds must equal it character for
			// character.
			string before = Play.Do("wait 1", "look");
			for (int i = 0; i < 2; i++)
			{
				Assert.Contains("scene Opening", Play.Do("wait 21", "look"));
				Assert.Contains(Title, Play.Do("click SkipButton", "wait 1.5", "look"));
			}
			Assert.Equal(before, Play.Do("look"));
			// Exactly one enabled camera may carry the MainCamera tag after the round trips.
			Assert.Single(Object.FindObjectsOfType<Camera>(), c => c.enabled && c.tag == "MainCamera");
			Assert.Contains("Canvas/PopUpWindow/OptionWindow", Play.Do("click OptionButton", "wait 1", "look"));
			Assert.Empty(Engine.errors);
		}
	}
}
