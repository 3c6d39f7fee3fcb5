using cynotor;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The island map of the Title scene, and the island dock on its canvas.
		public static IslandModeManager Island(Dock dock, Transform canvas, PopUpWindow popUp)
		{
			return null;
		}

		public static GameObject StageSelectWindow(Transform stack, Dock dock)
		{
			return Make.UI("StageSelectWindow", stack);
		}
	}
}
