// Stand-in for the native share sheet plugin, written from the game's calls.
using System;

/// <summary>
/// The OS's share sheet: prints the message it was given.
/// </summary>
public static class TwitterUtility
{
	public static void tweet(string message)
	{
		Console.WriteLine("tweet: " + message);
	}
}
