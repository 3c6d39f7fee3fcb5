/*
 * Routes scene changes through a single fade object, finding or creating it on first use and
 * handing each request to its Fade component, which is returned.
 */
using UnityEngine;

namespace submit{
public static class SceneManager {

	private static Fade mFade = null;

    public static Fade SceneChange(string sceneName){
        checkObject();
        
        mFade.ChangeFadeScene(sceneName);

        return mFade;
	}

    public static Fade SceneChange(AsyncOperation asyncOperation)
    {
        checkObject();

        mFade.ChangeFadeScene(asyncOperation);
        
        return mFade;
    }

    private static void checkObject()
    {
        // オブジェクトキャッシュ
        if (mFade == null)
        {
            // Reuses an existing instance found by its clone name, or else instantiates the prefab
            // from Resources; a destroyed cached Fade compares equal to null under Unity's rules,
            // so it is looked up again.
            GameObject fadeObj = GameObject.Find("SUB_Fade(Clone)");
            if (fadeObj == null)
            {
                fadeObj = Object.Instantiate(Resources.Load("submit/Prefabs/SUB_Fade"))
                    as GameObject;
            }
            mFade = fadeObj.GetComponentInChildren<Fade>();
        }
    }
}
}
