// Stand-in for UniWebView 2 (native browser view plugin): nothing is drawn or fetched. Load records the URL in
// LoadedUrls and reports load complete through EngineLoop.Post: a file:// page succeeds when the file exists,
// any other URL succeeds. Show/Hide set IsShown.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public static readonly List<string> LoadedUrls = new List<string>();

	public event LoadCompleteDelegate OnLoadComplete;

	public UniWebViewEdgeInsets insets { get; set; }
	public bool backButtonEnable { get; set; }
	public bool IsShown { get; private set; }

	public void SetBackgroundColor(Color color) { }

	public void Load(string url)
	{
		LoadedUrls.Add(url);
		bool success = true;
		string error = null;
		if (url.StartsWith("file://")) {
			success = File.Exists(new Uri(url).LocalPath);
			if (!success) error = "File not found: " + url;
		}
		EngineLoop.Post(() => {
			if (OnLoadComplete != null) OnLoadComplete(this, success, error);
		});
	}

	public void Show()
	{
		IsShown = true;
	}

	public void Hide()
	{
		IsShown = false;
	}
}

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public static class UniWebViewHelper
{
	public static int screenHeight {
		get { return Screen.height; }
	}

	public static int screenWidth {
		get { return Screen.width; }
	}
}
