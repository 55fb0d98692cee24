using System.Collections.Generic;

namespace IVR
{
	/// <summary>
	/// ISDK相關得屬性定義
	/// all property about ISDK
	/// </summary>
	public class ISDKProperty
	{
		/// <summary>
		/// 請求返回值定義。返回值表明本次請求是否成功，以及失敗的原因
		/// respond code define.
		/// </summary>
		public enum ResultCode
		{
			/// <summary>
			/// Compared against the JSON "code" field. The 500 used for local failures lives in
			/// ISDKHandler.
			/// </summary>
			SUCCESS = 200,
			INVALID_LOGIN = 400,
			WRONG_PW = 403,
			NO_USER = 404
		}



		#region 登錄信息相關 public---UserName,PassWord,Cookie----public

		/// <summary>
		/// Empty means no database row yet, and ISDK_UpdateCookie then inserts one.
		/// </summary>
		public string ColumnID
		{
			get;
			set;
		}
		//UserName
		public string Username
		{
			get;
			set;
		}

		//PassWord
		public string Password
		{
			get;
			set;
		}

		private bool mLogin;

		//設備是否已經登陸
		public bool IsLogin
		{
			get
			{
				// Reads true only with a non-empty Cookie, so setting true without a cookie reads
				// back false.
				return mLogin && !string.IsNullOrEmpty(Cookie);
			}
			set
			{
				// Setting false never touches the database.
				if (!value){
					mLogin = value;
					return;
				}
				mLogin = value;
				// Setting true with a cookie saves it through ISDKAndroidHelper, which needs
				// ISDK_Init done.
				if (string.IsNullOrEmpty(Cookie))
				{
					return;
				}
				// Save Cookie to preferences upna logon
				ISDKAndroidHelper.ISDK_UpdateCookie(this);
			}
		}
        #endregion


        /// 登陸後從服務器拉去登陸用戶的信息，請求返回後更新
        /// GET user information for server once signIn,update these after request done
		public ISDKUserInfo UserInfo = new ISDKUserInfo();
		
		/// 服務器返回的可使用的APP
		/// apk's list that server respond
		private Dictionary<string, ISDKAppItem> mOnlineApps = new Dictionary<string, ISDKAppItem>();
		
		public ISDKProperty()
		{
			// Reuse sets IsLogin false, so construction never reaches the Android side.
			Reuse();
		}
		
		public ISDKAppItem GetAppInfoByID(string appID)
		{
			// Unknown ids get a new entry, so every lookup returns an item. A null id throws.
			if (mOnlineApps.ContainsKey(appID))
			{
				return mOnlineApps[appID];
			}else{

				ISDKAppItem appItem=new ISDKAppItem();
				appItem.AppID=appID;
				mOnlineApps.Add(appID, appItem);
				return appItem;
			}

		}
		
		public List<ISDKAppItem> OnlineAppList
		{
			get
			{
				// A new list on each call, in dictionary enumeration order, which is not
				// guaranteed.
				List<ISDKAppItem> lists = new List<ISDKAppItem>();
				foreach (ISDKAppItem item in mOnlineApps.Values)
				{
					lists.Add(item);
				}
				return lists;
			}
		}
		
		#region 服務器返回的登陸信息，保存在ISDK中併在登陸時設置，cookie會保存在數據庫中併在每次登陸發送請求時發送給服務器，已驗證是否可登陸
     /// Login information that return by server,save in ISDK module and set while sign,cookie would save in database and send to server for validation
		//get and  set cookie when every request after login
		public string Cookie
		{
			get;
			set;
		}

        #endregion

		//下載地址
		public string DownloadUri
		{
			get;
			set;
		}
		
		/// <summary>
		/// 重置屬性
		/// </summary>
		public void Reuse()
		{
			ColumnID=string.Empty;
			IsLogin=false;
			Username = string.Empty;
			Password = string.Empty;
			Cookie = string.Empty;
			UserInfo.Reuse();
			// Clears cached apps so later list responses rebuild them.
			mOnlineApps.Clear();
		}
	}

	
	/// <summary>
	/// 用戶信息定義
	/// user information defination
	/// </summary>
	public class ISDKUserInfo
	{
		public string Mobile;
		public string Email;
		public string Name;
		public string UserID;
		public string Photo;
		public string BigPhoto;
		public string Address;
		public string AlipayUserID;

		/// <summary>
		/// 重置用戶信息
		/// reset user information
		/// </summary>
		public void Reuse(){
			// Reset values are "none" rather than null, and they are what gets written to the
			// database if saved before login fills them.
			Mobile = "none";
			Email = "none";
			Name = "none";
			UserID = "none";
			Photo = "none";
			BigPhoto = "none";
			Address = "none";
			AlipayUserID = "none";
		}
	}
}
