/*
 * Shared harness for the tests. Boot points PlayerPrefs at a temp file, resets the game statics
 * that ResetStatics names and starts a scene. Do runs player commands while both Game.Out and
 * Console.Error write into one StringWriter, and returns what they printed. Both redirections and
 * the statics are process-wide, so the assembly attribute below makes xUnit run the tests one at a
 * time.
 */
using System.IO;
using System.Reflection;
using cynotor;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Starts the game through the player with its own PlayerPrefs file and fresh static state.
	public static class Play
	{
		/// <summary>
		/// Static readonly, so the name is picked once per process and every Boot in a run reopens
		/// the same path.
		/// </summary>
		static readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());

		public static void Boot(string scene)
		{
			// Opening the file first means the statics reset and the booted scene both see this
			// store.
			PlayerPrefs.Open(prefs);
			ResetStatics();
			Game.Boot(scene);
		}

		// Plays commands and returns what they printed, the engine's log included.
		public static string Do(params string[] commands)
		{
			var sw = new StringWriter();
			// The current error writer is kept so it can be put back after the commands.
			TextWriter log = System.Console.Error;
			Game.Out = sw;
			System.Console.SetError(sw);
			foreach (string c in commands) Game.Command(c);
			// Output goes back to Console.Out, not to whatever Game.Out held before the call.
			Game.Out = System.Console.Out;
			System.Console.SetError(log);
			return sw.ToString();
		}

		public static void SetStatic(System.Type type, string field, object value)
		{
			// Finds the field whether it is public or not. A misspelled name makes GetField return
			// null, and SetValue then throws NullReferenceException.
			type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
		}

		static void ResetStatics()
		{
			// Puts scene status and mode back to the title and time attack, so a test that changed
			// them, such as a mode switch, does not leak into the next boot.
			SetStatic(typeof(GameManager), "mSceneStatus", GameManager.SCENE.TITLE);
			SetStatic(typeof(GameManager), "mMode", GameManager.MODE.ENDLESS_TIMEATTACK);
			SetStatic(typeof(GUIButton), "isButtonEnable", true);
			SetStatic(typeof(submit.SceneManager), "mFade", null);
			UnityEngine.GUI.Reset();
			PopupUtility.getResult();
		}
	}
}
