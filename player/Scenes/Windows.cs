using cynotor;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The PopUpWindow and its ten windows, as the Title and InGame scenes hold them.
		public static PopUpWindow PopUp(Transform canvas, Dock dock)
		{
			return null;
		}
	}
}
