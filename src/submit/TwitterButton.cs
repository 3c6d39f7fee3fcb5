/*
 * Responds to the OnTap message by cancelling any pending review prompt and composing a post from
 * the current mode, the result score and fixed text. It then shows a filter object and hands the
 * post to TwitterUtility.tweet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using cynotor;

namespace submit{
public class TwitterButton : MonoBehaviour {

    public GameObject filter;

    [SerializeField] [Header("フィルターを表示する時間")]
    private float mFilteringTime = 2;

    public void OnTap()
    {
        if (GameManager.instance.gameObject == null || PuzzleManager.instance.gameObject == null) return;
        PopupWindow popup = GameObject.FindObjectOfType(typeof(PopupWindow)) as PopupWindow;
        popup.StopPopupWindow();

        string modeString = string.Empty;
        switch (GameManager.NowMode)
        {
            case GameManager.MODE.ENDLESS_PUZZLE:
                modeString = "THINKING";
                break;
            case GameManager.MODE.ENDLESS_TIMEATTACK:
                modeString = "SPEED";
                break;
            default:
                // An unknown mode logs an error but still posts, with no mode word before the
                // suffix.
                cynotor.DebugLogManager.I.AddError("Tweet GameMode Error");
                break;
        }
        modeString += " MODE で";

        string SCORE = PuzzleManager.instance.GetResultScore().ToString() + "ページ";
        string MAGIC = "魔法陣解放！";
        string OF_COURSE = "うちの救世主様を超えることが出来るか！？";

        string URLS = "\r\n\r\n公式→http://game.example/tsukuren/ #つくれん #Stricia #FENNEFEN";

        string message = modeString + SCORE + MAGIC + OF_COURSE + URLS;

        StartCoroutine(SetFilter());
        TwitterUtility.tweet(message);

    }

    IEnumerator SetFilter()
    {
        filter.SetActive(true);
        yield return new WaitForSeconds(mFilteringTime);
        // The filter stays up for at least mFilteringTime seconds, then until every touch lifts,
        // plus one more frame.
        while (Input.touchCount >= 1)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        filter.SetActive(false);
    }
}
}
