/*
 * Holds the review prompt's title, message and three button labels, plus the address opened on
 * yes; PopupWindow chooses the ios6 set only when GetiOSVersion is below 7.
 */
using UnityEngine;

namespace submit{
public class UrlToReview {

    public static string title = "【つくれん】";
    public static string late = "まだだ！";
    public static string url = "market://details?id=com.example.stricia";
    public static string mes = "ストリシアの救世主様\n是非あなたの魔法力を\n民に披露してください！";
    public static string yes = "いいだろう";
    public static string no_forever = "いやいい";

    public static string ios6Title = "是非あなたの魔法力を\n民に披露してください！";
    public static string ios6Mes = "";
    public static string ios6Yes = "いいだろう";
    public static string ios6late = "まだだ！";
    public static string ios6no_forever = "いやいい";
}
}
