using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The first scene: the two logos, then the fade into the title.
		public static void Logo()
		{
			MainCamera(-10f);
			GameObject logo = Make.Obj("Logo");
			logo.AddComponent<SpriteRenderer>();
			Make.Add<submit.LogoManager>(logo, new {
				dispTime = 1f, fadeoutTime = 0.5f, nextSceneName = TitleName,
				fennefenSprite = Make.Sprite("logo_team", 400f, 200f), tukurenSprite = Make.Sprite("logo_title", 400f, 200f),
			});
		}
	}
}
