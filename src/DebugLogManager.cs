using UnityEngine;

namespace cynotor
{
public class DebugLogManager : MonoBehaviour
{
	//---------変数---------
	private static DebugLogManager instance;


	/// <summary>
	/// Finds the scene instance on first use and caches it. When none exists it logs an error and
	/// returns null, so callers then fail on member access.
	/// </summary>
	public static DebugLogManager I
	{
		get
		{
			if ( instance == null )
			{
				//シーンから検索
				instance = (DebugLogManager)FindObjectOfType( typeof( DebugLogManager ) );
				if ( instance == null )
				{
					//シーンに存在しなければエラー
					Debug.LogError( "DebugLogManager.cs I : DebugLogManager doesn't exist in Scene:" + Application.loadedLevelName + "." );
				}
			}

			return instance;
		}
	}


	/// <summary>
	/// メッセージ追加
	/// </summary>
	/// <param name="type">メッセージタイプ</param>
	/// <param name="message">追加メッセージ</param>
	public void AddMessage( DebugNoticeType type, string message )
	{
		switch ( type )
		{
			case DebugNoticeType.Log:		AddLog( message );		break;
			case DebugNoticeType.Notice:	AddNotice( message );	break;
			case DebugNoticeType.Warning:	AddWarning( message );	break;
			case DebugNoticeType.Error:	AddError( message );	break;
			default:						AddException( message );	break;
		}
	}

	/// <summary>
	/// ログ追加
	/// </summary>
	/// <param name="message"></param>
	public void AddLog( string message )
	{
		UnityEngine.Debug.Log( message );
	}

	/// <summary>
	/// 報告追加
	/// </summary>
	/// <param name="message"></param>
	public void AddNotice( string message )
	{
		UnityEngine.Debug.Log( message );
	}

	/// <summary>
	/// 警告追加
	/// </summary>
	/// <param name="message"></param>
	public void AddWarning( string message )
	{
		UnityEngine.Debug.LogWarning( message );
	}

	/// <summary>
	/// エラー追加
	/// </summary>
	/// <param name="message"></param>
	public void AddError( string message )
	{
		UnityEngine.Debug.LogError( message );
	}

	/// <summary>
	/// 例外追加
	/// </summary>
	/// <param name="message"></param>
	public void AddException( string message )
	{
		UnityEngine.Debug.LogError( message );
	}

	/// <summary>
	/// メッセージ削除メソッド
	/// </summary>
	/// <param name="count">Number.削除メッセージ数</param>
	public void DeleteMessage( int count )
	{
	}

	/// <summary>
	/// メッセージすべて削除メソッド
	/// </summary>
	public void ClearMessage()
	{
	}
}
}
