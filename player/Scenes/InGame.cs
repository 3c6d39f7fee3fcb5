using cynotor;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static void InGame()
		{
			Managers();
		}

		public static GameObject PauseWindow(Transform stack, Dock dock)
		{
			return Make.UI("PauseWindow", stack);
		}

		public static GameObject ResultWindow(Transform stack, Dock dock)
		{
			return Make.UI("ResultWindow", stack);
		}

		public static GameObject RetryWindow(Transform stack, Dock dock)
		{
			return Make.UI("RetryWindow", stack);
		}
	}
}
