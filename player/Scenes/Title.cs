using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// LogoManager's default next scene, the one scene name the code holds.
		public const string TitleName = "submit_Launchar_tate";

		public static void Title()
		{
			Managers();
		}
	}
}
