using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The first scene: the two logos, then the fade into the title.
		public static void Logo()
		{
			GameObject cam = Make.Obj("Main Camera", null, 0f, 0f, -10f);
			cam.tag = "MainCamera";
			Make.Add<Camera>(cam, new { fieldOfView = 51.3f });
			GameObject logo = Make.Obj("Logo");
			logo.AddComponent<SpriteRenderer>();
			Make.Add<submit.LogoManager>(logo, new {
				dispTime = 1f, fadeoutTime = 0.5f, nextSceneName = TitleName,
				fennefenSprite = Make.Sprite("logo_team", 400f, 200f), tukurenSprite = Make.Sprite("logo_title", 400f, 200f),
			});
		}
	}
}
