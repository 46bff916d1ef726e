// Stand-in for the in-app web view plugin (a native WebView laid over the game screen, driven from
// a WebViewObject component). Nothing is shown: the component keeps what it is told (page, margins,
// visibility, scripts run) so that callers and tests can read it, and CallFromJS plays the page
// sending a message back to the game.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	/// <summary>Screen size in device pixels, set by the game before a view is made.</summary>
	public static int DeviceW;
	public static int DeviceH;

	/// <summary>The view most recently initialised (test hook).</summary>
	public static WebViewObject Last { get; private set; }

	private Action<string> mCallback;
	private readonly List<string> mScripts = new List<string>();

	public bool Initialized { get; private set; }
	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int MarginLeft { get; private set; }
	public int MarginTop { get; private set; }
	public int MarginRight { get; private set; }
	public int MarginBottom { get; private set; }
	/// <summary>Every script given to EvaluateJS, in order.</summary>
	public IList<string> EvaluatedScripts { get { return mScripts; } }

	/// <summary>The callback receives the messages the page sends (see CallFromJS).</summary>
	public void Init(Action<string> callback)
	{
		mCallback = callback;
		Initialized = true;
		Last = this;
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void EvaluateJS(string js)
	{
		mScripts.Add(js);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		MarginLeft = left;
		MarginTop = top;
		MarginRight = right;
		MarginBottom = bottom;
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
	}

	public bool GetVisibility()
	{
		return Visible;
	}

	/// <summary>What the page does to talk to the game: hands the message to the callback.</summary>
	public void CallFromJS(string message)
	{
		if (mCallback != null) {
			mCallback(message);
		}
	}
}
