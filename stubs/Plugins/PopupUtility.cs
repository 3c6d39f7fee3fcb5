// Stand-in for the native dialog plugin, written from the game's calls.
using System;

/// <summary>
/// The OS's three-button dialog. It stays open until the player's `answer` command answers it.
/// </summary>
public static class PopupUtility
{
	public enum RESULT
	{
		NONE = -1,
		YES = 0,
		LATER = 1,
		NEVER = 2,
	}

	// The dialog on screen, for the player's `look`.
	public static bool IsOpen { get; private set; }
	public static string Title { get; private set; }
	public static string Message { get; private set; }
	public static string Yes { get; private set; }
	public static string Later { get; private set; }
	public static string Never { get; private set; }

	private static RESULT mResult = RESULT.NONE;

	public static void OpenPopupWindow(string title, string message, string yes, string later, string never)
	{
		Title = title;
		Message = message;
		Yes = yes;
		Later = later;
		Never = never;
		IsOpen = true;
		mResult = RESULT.NONE;
		Console.WriteLine("dialog: " + title + "\n" + message + "\n[" + yes + "] [" + later + "] [" + never + "]");
	}

	// The user's choice: the dialog closes, and the next getResult hands the choice out.
	public static void Answer(RESULT r)
	{
		if (!IsOpen || r == RESULT.NONE) return;
		IsOpen = false;
		mResult = r;
	}

	// NONE until answered; an answer is handed out once.
	public static RESULT getResult()
	{
		RESULT r = mResult;
		mResult = RESULT.NONE;
		return r;
	}
}
