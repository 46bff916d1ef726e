using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Web page laid over the game screen, through the web view plugin (WebViewObject) on the
	/// same game object. While visible, the draw list carries a "web:" text on the SYSTEM layer
	/// with the page's address, covering the screen inside the margins.
	/// </summary>
	public class WebView : MonoBehaviour
	{
		/// <summary>Receives the messages the page sends to the game.</summary>
		public delegate void CallBack(string msg);

		private WebViewObject mWebViewObject;
		private CallBack mCallBack;
		private bool mVisible = false;
		private string mUrl;
		private int mLeft;
		private int mTop;
		private int mRight;
		private int mBottom;

		public string Url { get { return mUrl; } }

		public void Init(CallBack cb)
		{
			mCallBack = cb;
			mWebViewObject = gameObject.AddComponent<WebViewObject>();
			mWebViewObject.Init(OnMessage);
		}

		private void OnMessage(string msg)
		{
			if (mCallBack != null)
			{
				mCallBack(msg);
			}
		}

		public void LoadURL(string url)
		{
			mUrl = url;
			if (mWebViewObject != null)
			{
				mWebViewObject.LoadURL(url);
			}
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			mLeft = left;
			mTop = top;
			mRight = right;
			mBottom = bottom;
			if (mWebViewObject != null)
			{
				mWebViewObject.SetMargins(left, top, right, bottom);
			}
		}

		public void SetVisibility(bool flag)
		{
			mVisible = flag;
			if (mWebViewObject != null)
			{
				mWebViewObject.SetVisibility(flag);
			}
		}

		public bool IsVisibility()
		{
			return mVisible;
		}

		/// <summary>Hides the page and removes the view's game object.</summary>
		public void Close()
		{
			SetVisibility(false);
			mCallBack = null;
			GameObject.Destroy(gameObject);
		}

		private void Update()
		{
			if (!mVisible)
			{
				return;
			}
			float rs = PostRenderManager.renderingScale;
			Vector2 s = SystemManager.ScreenSize;
			Rect place = new Rect(mLeft * rs, mTop * rs, (s.x - mLeft - mRight) * rs, (s.y - mTop - mBottom) * rs);
			PostRenderManager.AddText((int)PostRenderManager.emGuiLayer.SYSTEM, place, "web: " + mUrl);
		}
	}
}
