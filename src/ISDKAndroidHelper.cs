using UnityEngine;

namespace IVR
{ 
	/// <summary>
	/// Android的ISDK調用助手，Unity通過這個靜態類調用JAVA中ISDK的接口
	/// Android SDK helper.Unity call JAVA function in ISDK through this class
	/// </summary>
	public static class ISDKAndroidHelper
	{
		/// 用戶信息在數據庫中字段排列順序
		/// the relitive index of user information in database
		private enum USER_INDEX{
			/// <summary>
			/// Passed as an int to GetUser, so the order must match the column order on the Java
			/// side. Moving a member changes which column each field reads.
			/// </summary>
			USER_ID,
			USERNAME,
			PASSWORD,
			COOKIE
		};
		
		/// 用戶信息在數據庫中字段排列順序
		/// the relitive index of user information in database
		private enum INFO_INDEX{
			/// <summary>
			/// Passed as an int to GetInfo, and also the order of the arrays sent to SetInfo and
			/// UpdateInfo. USER_ID here is 3, unrelated to USER_INDEX.USER_ID.
			/// </summary>
			MOBILE,
			EMAIL,
			NAME,
			USER_ID,
			PHOTO,
			BIG_PHOTO,
			ADDRESS, 
			PAYINFO
		};
		
		/// <summary>
		/// Set only by ISDK_Init. Every other method here calls adapter, so ISDK_Init must run
		/// first or they throw NullReferenceException.
		/// </summary>
		private static AndroidJavaObject activity;
		private static AndroidJavaClass javaVrActivityClass;
		private static AndroidJavaObject  adapter;
		
		/// <summary>
		/// 初始化Android的ISDK
		/// 將會嘗試從數據庫獲取之前用戶的信息，如果成功獲取，則設行登錄狀態
		/// init ISDK in Android
		/// Would try get waiting for get data.If succeed, login.
		/// </summary>
		/// <param name="property">
		/// A <see cref="ISDKProperty"/>
		/// </param>
		public static void ISDK_Init(ISDKProperty property)
		{
			//the instance of main(this)activity class in android
			javaVrActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity = javaVrActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
			//the instance of ISDK java class in android
			adapter=new AndroidJavaObject("com.nortavio.vr.isdk.ISDKPropertyAdapter",activity);
			//get saved values
			if(adapter.Call<bool>("InitISDK")){
				//login
				property.IsLogin = true;
				
				//update user info from database
				property.ColumnID = adapter.Call<string>("GetUser",(int)USER_INDEX.USER_ID);
				// IsLogin was set above while Cookie still held its earlier value. On a fresh
				// property that value is empty, so the setter skips ISDK_UpdateCookie during Init.
				property.Username = adapter.Call<string>("GetUser",(int)USER_INDEX.USERNAME);
				property.Password = adapter.Call<string>("GetUser",(int)USER_INDEX.PASSWORD);
				property.Cookie = adapter.Call<string>("GetUser",(int)USER_INDEX.COOKIE);
				
				property.UserInfo.Mobile = adapter.Call<string>("GetInfo",(int)INFO_INDEX.MOBILE);
				property.UserInfo.Email = adapter.Call<string>("GetInfo",(int)INFO_INDEX.EMAIL);
				property.UserInfo.Name = adapter.Call<string>("GetInfo",(int)INFO_INDEX.NAME);
				property.UserInfo.UserID = adapter.Call<string>("GetInfo",(int)INFO_INDEX.USER_ID);
				property.UserInfo.Photo = adapter.Call<string>("GetInfo",(int)INFO_INDEX.PHOTO);
				property.UserInfo.BigPhoto = adapter.Call<string>("GetInfo",(int)INFO_INDEX.BIG_PHOTO);
				property.UserInfo.Address = adapter.Call<string>("GetInfo",(int)INFO_INDEX.ADDRESS);
				property.UserInfo.AlipayUserID = adapter.Call<string>("GetInfo",(int)INFO_INDEX.PAYINFO);
			}
		}
		
		/// <summary>
		/// 更新服務器返回的Cookie，並保存保存到數據庫
		/// update cookie and save it in database
		/// </summary>
		/// <param name="property">
		/// A <see cref="ISDKProperty"/>
		/// </param>
		public static void ISDK_UpdateCookie(ISDKProperty property)
		{
			// An empty ColumnID means no row is stored yet, so user and info are inserted.
			// Otherwise the existing row is updated.
			if(string.IsNullOrEmpty(property.ColumnID))
			{
				string[] profile={property.Username,property.Password,property.Cookie};
				// SetUser returns the new row id, and zero or less means failure. ColumnID then
				// stays empty, so the next call tries to insert again.
				int columid=adapter.Call<int>("SetUser",profile);
				if(columid>0){
					property.ColumnID=columid.ToString();
					// The row id goes first. SetInfo reports success by returning that same id.
					string[] info={property.ColumnID,
								   property.UserInfo.Mobile,
								   property.UserInfo.Email,
								   property.UserInfo.Name,
								   property.UserInfo.UserID,
								   property.UserInfo.Photo,
								   property.UserInfo.BigPhoto,
								   property.UserInfo.Address,
								   property.UserInfo.AlipayUserID
								   };
					if(adapter.Call<int>("SetInfo",info)!=columid){
						Debug.LogWarning("Could not save user info!");
					}
				}else{
					Debug.LogWarning("Could not save user cookie!");
					return;
				}
			}else{
				// A failed cookie update only logs, and the info update below still runs.
				if(!adapter.Call<bool>("UpdateCookie",property.Cookie)){
					Debug.LogWarning("Could not update user cookie!");
				}
				string[] info={property.UserInfo.Mobile,
							   property.UserInfo.Email,
							   property.UserInfo.Name,
							   property.UserInfo.UserID,
							   property.UserInfo.Photo,
							   property.UserInfo.BigPhoto,
							   property.UserInfo.Address,
							   property.UserInfo.AlipayUserID
							   };
				if(!adapter.Call<bool>("UpdateInfo",info)){
					Debug.LogWarning("Could not update user info!");
				}
			}
		}
		
		
		/// <summary>
		/// 刪除數據庫中用戶信息
		/// Delete user info that already saved in database
		/// </summary>
		public static void DeleteUser()
		{
			if(!adapter.Call<bool>("DeleteUser")){
				Debug.LogError("can't delate user login info!");
			}
		}
		
		
		/// <summary>
		/// 獲取設備號，在Android中獲取androidid
		/// get device id,android id in android device
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		public static string GetDeviceID()
		{
			string deviceUniqueIdentifier=adapter.Call<string>("getDeviceID");
			// A null or empty id from Java falls back to Unity's own device identifier.
			if(string.IsNullOrEmpty(deviceUniqueIdentifier)){
				deviceUniqueIdentifier=SystemInfo.deviceUniqueIdentifier;
			}
			return deviceUniqueIdentifier;
		}
	}
}
