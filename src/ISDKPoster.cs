using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IVR
{
	/// <summary>
	/// 與服務器的連接模塊
	/// module that cnnect to server
	/// </summary>
	public class ISDKPoster : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so if there are several posters the last one to wake is used.
		/// </summary>
		private static ISDKPoster m_Instance=null;
		public static ISDKPoster Instance
		{
			get
			{ 
				if (null == m_Instance)
				{
					Debug.LogError("There is no ISDKPoster in scene!");
					return null;
				}
				return m_Instance;
			}
		}
		
		//post time out
		private float timeOut = 30.0F;

		//message queue,when post,it would be push into queue,waitting to be post to server 
		private Queue mQueue;

		/// <summary>
		/// Keeps one request in flight. Queued messages go out in FIFO order, one per completed
		/// request.
		/// </summary>
		private bool bBusy=false;
		
		private sealed class MessageQueue
		{
			public ISDK.PostMsgType type;
			public WWWForm post;
			public ISDKHandler handler;
			
			public MessageQueue(ISDK.PostMsgType type, WWWForm post, ISDKHandler handler)
			{
				this.type = type;
				this.post = post;
				this.handler = handler;
			}
		}
		
		public void Awake()
		{
			m_Instance = this;
			
			// Created here, so PostToServer before Awake throws.
			mQueue = new Queue();
			bBusy = false;
		}
		
		public void Update()
		{
			//has message and not busy
			if (!bBusy && mQueue.Count > 0)
			{
				// Assign busy flag
				bBusy = true;
				
				MessageQueue msgInfo = mQueue.Dequeue() as MessageQueue;
				
				// Create URL
				string serverUrl = ISDK.Instance.GetPostUrl(msgInfo.type);
				Debug.Log("ISDK : Post [" + msgInfo.type + "] to server [" + serverUrl + "] !");
				
				// Create Headers
				Dictionary<string, string> headers = msgInfo.post.headers;
				ISDK.Instance.SetHeaders(headers);
				
				// Create and start post request
				 WWW postRequest = new WWW(serverUrl, msgInfo.post.data, headers);
				// Start POST Coroutine
				StartCoroutine(DoPost(postRequest, msgInfo.handler, msgInfo.type));
			}
		}

		public void SetTimeOut(float time)
		{
			timeOut = time;
		}
		
		//call this method to put post msg into queue and waitting to be intro network
		public void PostToServer(ISDK.PostMsgType eType,
		                         WWWForm postRequest,
		                         ISDKHandler handler)
		{
			MessageQueue msgInfo = new MessageQueue(eType, postRequest, handler);
			mQueue.Enqueue(msgInfo);
		}
		
		/// <summary>
		/// 與服務器通訊
		/// connect to server
		/// </summary>
		/// <param name="postRequest">
		/// 發送參數，如：connecting URL , HTTP Header, POST body params
		/// parameter that send
		/// </param>
		/// <param name="handler">
		/// A <see cref="ISDKHandler"/>
		/// </param>
		/// <param name="eType">
		/// A <see cref="ISDK.PostMsgType"/>
		/// </param>
		/// <returns>
		/// A <see cref="IEnumerator"/>
		/// </returns>
		public IEnumerator DoPost(WWW postRequest,
		                               ISDKHandler handler,
		                               ISDK.PostMsgType eType)
		{
			// Summed from Time.deltaTime, which is scaled by Time.timeScale. With timeScale 0 the
			// timeout never fires.
			float time = 0f;
			// Await respond
			while (!postRequest.isDone)
			{
				// Calc time out
				time += Time.deltaTime;
				
				// Or respond timeout
				if (time > timeOut)
				{
					// Release busy flag
					bBusy = false;
					// Stop the request and free its connection
					postRequest.Dispose();

					// Callback to alert of the respond code (success or failed)
					ISDKCallback.DoCallback(eType, (ISDKHandler.SERVER_INTERNAL_ERROR_CODE));
					// A timed-out request skips its handler and reports 500 directly.
					yield break;
				}

				// Allow respond information to be updated before hadling
				yield return null;
			}
			// Check for post error
			if (null != postRequest.error)
			{
				Debug.LogError("ISDK : Request Error :" + postRequest.error);
				// A failed logout calls no handler and so gets no callback.
				if (ISDK.PostMsgType.PMT_LOGOUT != eType)
				{
					// Null data makes the handler report 500.
					yield return handler.RespondHandler(eType, null, null);
				}
			}
			else
			{
				yield return handler.RespondHandler(eType, postRequest.text, postRequest.responseHeaders);
			}
			// The next queued message waits a frame after the handler's callbacks before busy is
			// released.
			postRequest.Dispose();
			
			// Allow respond information to be updated after hadling before callback to alert of a successful transaction
			yield return null;
			// Release busy flag
			bBusy = false;
		}
	}
}
