using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace IVR
{
	/// <summary>
	/// 請求返回值處理
	/// handle respond value
	/// </summary>
	public class ISDKHandler
	{
		//general server error code
		public static readonly int SERVER_INTERNAL_ERROR_CODE=500;
		/// <summary>
		/// Static, so setting Property on any handler changes it for every handler.
		/// </summary>
		protected static ISDKProperty m_Property;

		public ISDKProperty Property
		{
			set
			{
				m_Property = value;
			}
		}

		/// <summary>
		/// 解析後的json,服務器返回的具體數據
		/// The difinit data that server respond,it had analysed by json
		/// </summary>
		protected Dictionary<string,object> m_RespondData=null;
		protected int m_ResultCode;

		/// <summary>
		/// Parse state is static and shared, so only one response may parse at a time. ISDKPoster's
		/// busy flag keeps requests one after another.
		/// </summary>
		private static bool bParse = false;
		private static string input=null;
		private static Dictionary<string,object> result=null;
		private static void Parse(){
			result =MiniJSON.Json.Deserialize(input) as Dictionary<string,object>;
			// The flag is cleared only after result is written, because the coroutine reads result
			// once it sees the flag drop.
			bParse = false;
		}
		/// <summary>
		/// 請求返回值處理
		/// Handler respond value
		/// </summary>
		/// <param name="eType">
		/// A <see cref="ISDK.PostMsgType"/>
		/// </param>
		/// <param name="data">
		/// A <see cref="System.String"/>
		/// </param>
		/// <param name="headers">
		/// A <see cref="Dictionary<System.String,System.String>"/>
		/// </param>
		/// <returns>
		/// A <see cref="IEnumerator"/>
		/// </returns>
		public IEnumerator RespondHandler(ISDK.PostMsgType eType,
		                                  string data,
		                                  Dictionary<string,string> headers){
			// Check if there was an error
			//Can't connect to server.
			if (null == data) {
				Debug.LogError("No Respond from server!");
				ISDKCallback.DoCallback(eType, SERVER_INTERNAL_ERROR_CODE);
				yield break;
			}
			Debug.Log("Get data");
			//jsoning on diffrent thread,avoid of dowmgrade of android render quality
			bParse = true;
			input=data;
			yield return null;
			new Thread(new ThreadStart(Parse)).Start();

			while(bParse) yield return null;
			// Null when the text is malformed or its top level is not a JSON object.
			m_RespondData = result;
			// Check if jsoning succeeded
			if (null == m_RespondData)
			{
				Debug.LogError("Wrong Respond Msg data : " + data);
				ISDKCallback.DoCallback(eType, SERVER_INTERNAL_ERROR_CODE);
				yield break;
			}

			// A missing "code" reads as -1, which counts as failure.
			m_ResultCode = GetInt("code");

			// Check if respond succeeded or not.
			if (ISDKProperty.ResultCode.SUCCESS != (ISDKProperty.ResultCode)m_ResultCode)
			{
				// This runs before the callback, so listeners already see the logout.
				if (ISDK.PostMsgType.PMT_VERIFY_LOGIN == eType)
				{
					VerifyLoginHandler();
				}

				// Callback to alert of the respond code (success or failed)
				ISDKCallback.DoCallback(eType, m_ResultCode);
				// If request fail handle error message
				ErrorMsgHandler();
				yield break;
			}

			// Stored before the handlers run, so LoginHandler's IsLogin = true finds a cookie and
			// saves it.
			if (headers.ContainsKey("SET-COOKIE"))
			{
				m_Property.Cookie = headers["SET-COOKIE"];
			}

			// Allow respond information to be updated before hadling
			yield return null;

			//handle respond 
			switch (eType)
			{
			
			case ISDK.PostMsgType.PMT_LOGIN:
				LoginHandler();
				break;
				
				
				case ISDK.PostMsgType.PMT_REFRESH_APP_LIST:
				// Yielding the enumerator runs it as a nested coroutine, so the callback waits for
				// the whole list.
				yield return AppListHandler();
				break;
				
				
			case ISDK.PostMsgType.PMT_APP_INFO:
				AppInfoHandler();
				break;
				
			case ISDK.PostMsgType.PMT_BUY_APP:
				BuyAppHandler();
				break;
				
				
				case ISDK.PostMsgType.PMT_APP_DOWNLOAD:
				DownloadAppHandler();
				break;

                case ISDK.PostMsgType.PMT_PAYINFO:
                PayinfoHandler();
                break;
			}

			// Allow respond information to be updated after hadling before callback to alert of a successful transaction
			yield return null;
			// Callback to alert of the respond code (success or failed)
			ISDKCallback.DoCallback(eType, m_ResultCode);
		}

        protected void PayinfoHandler(){
            m_Property.UserInfo.AlipayUserID = GetString("sign_alipay_user_id");
            ISDKAndroidHelper.ISDK_UpdateCookie(m_Property);
        }
		
		protected void DownloadAppHandler(){
			m_Property.DownloadUri = GetString("url");
		}
		
		protected void BuyAppHandler(){
		}
		
		protected void AppInfoHandler(){
			// Later reads come from the nested "appinfo" object. The result code was already read
			// from the outer one.
			m_RespondData = GetObject("appinfo") as Dictionary<string, object>;

			if (null == m_RespondData)
			{
				Debug.LogError("no app info found!");
				return;
			}
			
			// Needs an app_id, because a null id throws inside the dictionary lookup.
			ISDKAppItem appInfo= m_Property.GetAppInfoByID(GetString("app_id"));
			appInfo.AppName = GetString("app_name");
			appInfo.LogoURL = GetString("logo_url");
			appInfo.AppType = GetInt("app_type");
			appInfo.PublistDate = GetInt("publish_date");
			appInfo.Price = GetInt("fee");
			appInfo.Ownship = GetInt("app_owned");
            appInfo.DeveloperID = GetString("developer_id");
			appInfo.DeveloperName = GetString("developer_name");
			appInfo.Subject = GetString("subject");
			appInfo.Content = GetString("content");
			appInfo.Version = GetString("version");
            appInfo.Volumn = GetString("volumn");
			appInfo.ValidDevx = GetString("applyDevs");
			appInfo.VersionNO = GetString("version_no");
			appInfo.Package = GetString("package");
			appInfo.HasInappPay = GetInt("has_inapp_pay");
			appInfo.Comfortable = GetInt("comfortable");
			
			List<object> screenshot = GetList("screenshot_urls");
			
			if (null != screenshot)
			{
				// Replaced only when the key is a list; otherwise the earlier screenshots stay.
				appInfo.ScreenShots = new string[screenshot.Count];
				for (int j = 0, max = screenshot.Count; j < max; ++j)
				{
					appInfo.ScreenShots[j] = screenshot[j].ToString();
				}
			}
		}
		
		protected IEnumerator AppListHandler(){
			
			List<object> appList = GetList("applist");
			
			if (null == appList)
			{
				Debug.LogError("no app list found!");
				yield break;
			}
			Debug.Log("applist count: "+appList.Count);
			for (int i = 0, max = appList.Count; i < max; ++i)
			{
				// Each entry in turn becomes the read source for the Get methods.
				m_RespondData = appList[i] as Dictionary<string, object>;
				
				ISDKAppItem appInfo= m_Property.GetAppInfoByID(GetString("app_id"));
				
				appInfo.AppName = GetString("app_name");
				appInfo.LogoURL = GetString("logo_url");
				appInfo.EName = GetString("e_name");
				appInfo.AppType = GetInt("app_type");
				appInfo.PublistDate = GetInt("publish_date");
				appInfo.DownloadCount = GetInt("download_count");
				appInfo.Price = GetInt("fee");
				appInfo.Ownship = GetInt("app_owned");
				appInfo.Version = GetString("version");
				appInfo.VersionNO = GetString("version_no");
				appInfo.Package = GetString("package");
				appInfo.Weight = GetInt("weight");
				
				
				// One item per frame spreads the work over frames.
				yield return null;
			}
		}
		
		protected void LoginHandler(){
			//update user information from server
			m_Property.UserInfo.Mobile = GetString("mobile");
			m_Property.UserInfo.Email = GetString("email");
			m_Property.UserInfo.Name = GetString("name");
			m_Property.UserInfo.UserID = GetString("user_id");
			m_Property.UserInfo.Photo = GetString("photo");
			m_Property.UserInfo.BigPhoto = GetString("photo_big");
			
			List<object> userAddress = GetList("user_addr");
			if (null != userAddress && userAddress.Count > 0)
			{
				// Only the first address is kept, and a non-string entry gives null.
				m_Property.UserInfo.Address = userAddress[0] as string;
			}
			
			//signIn Successful
			m_Property.IsLogin = true;
			
			ISDK.Instance.RequestUserPayInfo();
		}
		
		
		/// <summary>
		/// Only called on a failure code. A login retry happens only when a username is stored.
		/// </summary>
		protected void VerifyLoginHandler(){
			///> Invalid login to the ISDK system, error 400 performing logout of the user logged into the system and will attempt to sign in
			if (ISDKProperty.ResultCode.SUCCESS != (ISDKProperty.ResultCode)m_ResultCode
			    &&
			    !string.IsNullOrEmpty(m_Property.Username))
			{
				// Perform actual logout
				m_Property.IsLogin = false;
				// Attempt to sign in
				ISDK.Instance.DoLogin(m_Property.Username, m_Property.Password);
			}
		}
		
		protected void ErrorMsgHandler(){
			Debug.LogError(GetString("msg"));
		}
		#region abstract  handle respond dates 
		// Pull string values from respond
		protected string GetString(string key)
		{
			if (m_RespondData.ContainsKey(key))
			{
				// A JSON null gives null rather than throwing.
				return m_RespondData[key]?.ToString();
			}
			Debug.LogError("The respond data do not have key : " + key);
			return null;
		}

		// Pull integer values from respond
		protected int GetInt(string key)
		{
			// Stays -1 only when the key is missing. A failed TryParse sets it to 0, so "1.5"
			// yields 0.
			int result = -1;
			if (m_RespondData.ContainsKey(key))
			{
				if(!int.TryParse(m_RespondData[key]?.ToString(), out result)){
					Debug.LogWarning("Key ["+key+"] is not an Integer! Try long type!");
					long result_l = -1;
					if(long.TryParse(m_RespondData[key]?.ToString(), out result_l)){
						Debug.LogWarning("Turn long number ["+result_l+"] to int number!");
						// The cast keeps the low 32 bits, for example 3000000000 becomes
						// -1294967296.
						result = (int)result_l;
					}
				}
			}else{
				Debug.LogError("The respond data do not have key : " + key);
			}
			return result;
		}

		// Pull list value from respond
		protected List<object> GetList(string key)
		{
			List<object> result = null;
			if (m_RespondData.ContainsKey(key))
			{
				// Null when the key is absent or the value is not a list.
				result = m_RespondData[key] as List<object>;
			}
			return result;
		}

		// Pull data object
		protected object GetObject(string key)
		{
			object result = null;
			if (m_RespondData.ContainsKey(key))
			{
				result = m_RespondData[key];
			}
			return result;
		}
		#endregion
	}
}
