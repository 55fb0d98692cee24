using UnityEngine;

namespace IVR
{	
	/// <summary>
	/// ISDK的回調，回調函數一般為註冊ISDK回調的腳本中的函數
	/// callback or back function are ususlly in thoes scripts that register ISDK callback function
	/// </summary>
	public class ISDKCallback
	{
		/// <summary>
		/// 回調類型，不同的回調類型表示不同的回調函數
		/// </summary>
		public delegate void RespondCallback(ISDK.PostMsgType eType, int result_code);
		/// <summary>
		/// Static, so a handler stays registered until removed. Adding the same delegate twice
		/// makes it fire twice.
		/// </summary>
		private static event RespondCallback m_RespondCallback;

		/// <summary>
		/// 註冊回調函數
		/// </summary>
		/// <param name="callback">
		/// A <see cref="RespondCallback"/>
		/// </param>
		public static void RegisterRespondCallback(RespondCallback callback)
		{
			m_RespondCallback += callback;
		}

		/// <summary>
		/// 移除回調函數
		/// </summary>
		/// <param name="callback">
		/// A <see cref="RespondCallback"/>
		/// </param>
		public static void UnregisterRespondCallback(RespondCallback callback)
		{
			m_RespondCallback -= callback;
		}

		/// <summary>
		/// 執行回調函數
		/// </summary>
		/// <param name="eType">
		/// A <see cref="ISDK.PostMsgType"/>
		/// </param>
		/// <param name="result_code">
		/// A <see cref="System.Int32"/>
		/// </param>
		public static void DoCallback(ISDK.PostMsgType eType, int result_code)
		{
			// The event is null with no subscribers.
			if(m_RespondCallback != null){
				// result_code is the server's code, or 500 when there was no response, the JSON
				// did not parse, or the request timed out.
				m_RespondCallback(eType, result_code);
			}
		}
	}
}
