using UnityEngine;
using System.Collections.Generic;

namespace IVR
{
	/// <summary>
	/// ISDK入口，在場景中與ISDKPoster並列，啟動ISDK並向服務器發送請求
	/// ISDK entry.Stays in scene beside ISDKPoster, starts ISDK and sends requests to server
	/// </summary>
	public class ISDK : MonoBehaviour
	{
		/// <summary>
		/// 請求類型，每種對應ISDKConstant中的一個地址
		/// request type, each one for a path of ISDKConstant
		/// </summary>
		public enum PostMsgType
		{
			PMT_LOGIN,
			PMT_LOGOUT,
			PMT_VERIFY_LOGIN,
			PMT_REFRESH_APP_LIST,
			PMT_APP_INFO,
			PMT_BUY_APP,
			PMT_APP_DOWNLOAD,
			PMT_PAYINFO
		}

		//the path of each PostMsgType, in its order
		private static readonly string[] m_Paths = {
			ISDKConstant.USER_LOGIN_URL,
			ISDKConstant.USER_LOGOUT_URL,
			ISDKConstant.VERIFY_LOGIN_URL,
			ISDKConstant.REFRESH_APP_LIST,
			ISDKConstant.APP_INFO,
			ISDKConstant.BUY_APP,
			ISDKConstant.APP_DOWNLOAD,
			ISDKConstant.PAYINFO
		};

		private static ISDK m_Instance = null;
		public static ISDK Instance
		{
			get
			{
				if (null == m_Instance)
				{
					Debug.LogError("There is no ISDK in scene!");
					return null;
				}
				return m_Instance;
			}
		}

		/// 服務器地址
		/// server address
		public string ServerIP = ISDKConstant.SERVER_IP;

		private ISDKProperty m_Property;
		private ISDKHandler m_Handler;

		/// <summary>
		/// ISDK相關得屬性，如登錄狀態、用戶信息、App列表
		/// all property about ISDK, such as login state, user info and app list
		/// </summary>
		public ISDKProperty Property
		{
			get
			{
				return m_Property;
			}
		}

		public void Awake()
		{
			m_Instance = this;
			m_Property = new ISDKProperty();
			m_Handler = new ISDKHandler();
			m_Handler.Property = m_Property;
			ISDKAndroidHelper.ISDK_Init(m_Property);
		}

		public string GetPostUrl(PostMsgType eType)
		{
			return ServerIP + m_Paths[(int)eType];
		}

		//send cookie with every request after login
		public void SetHeaders(Dictionary<string, string> headers)
		{
			if (!string.IsNullOrEmpty(m_Property.Cookie))
			{
				headers["Cookie"] = m_Property.Cookie;
			}
		}

		/// <summary>
		/// 登錄
		/// sign in
		/// </summary>
		public void DoLogin(string username, string password)
		{
			m_Property.Username = username;
			m_Property.Password = password;
			WWWForm form = new WWWForm();
			form.AddField("username", username);
			form.AddField("password", password);
			ISDKPoster.Instance.PostToServer(PostMsgType.PMT_LOGIN, form, m_Handler);
		}

		/// <summary>
		/// 登出，並刪除數據庫中用戶信息
		/// sign out, and delete user info that saved in database
		/// </summary>
		public void Logout()
		{
			ISDKPoster.Instance.PostToServer(PostMsgType.PMT_LOGOUT, new WWWForm(), m_Handler);
			ISDKAndroidHelper.DeleteUser();
			m_Property.Reuse();
		}

		public void VerifyLogin()
		{
			ISDKPoster.Instance.PostToServer(PostMsgType.PMT_VERIFY_LOGIN, new WWWForm(), m_Handler);
		}

		public void RefreshAppList()
		{
			ISDKPoster.Instance.PostToServer(PostMsgType.PMT_REFRESH_APP_LIST, new WWWForm(), m_Handler);
		}

		public void RequestUserPayInfo()
		{
			ISDKPoster.Instance.PostToServer(PostMsgType.PMT_PAYINFO, new WWWForm(), m_Handler);
		}

		public void RequestAppInfo(string appID)
		{
			PostAppRequest(PostMsgType.PMT_APP_INFO, appID);
		}

		public void BuyApp(string appID)
		{
			PostAppRequest(PostMsgType.PMT_BUY_APP, appID);
		}

		public void DownloadApp(string appID)
		{
			PostAppRequest(PostMsgType.PMT_APP_DOWNLOAD, appID);
		}

		private void PostAppRequest(PostMsgType eType, string appID)
		{
			WWWForm form = new WWWForm();
			form.AddField("app_id", appID);
			ISDKPoster.Instance.PostToServer(eType, form, m_Handler);
		}
	}
}
