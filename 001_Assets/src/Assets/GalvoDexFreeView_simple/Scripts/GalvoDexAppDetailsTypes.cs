// The data types of the GalvoDex app's details sheet and web view (GalvoDexAppDetails.cs, GalvoDexAppWebView.cs).
using System;
using UnityEngine;

// The file names of the pages the web view builds locally are these names (eula.html, privacy.html).
public enum SiteType { none, paypal, eula, privacy, other }
public enum AdvertisementType { none }

// An item's extras (from its dbinit), screenshots and the card showing it.
public partial class GalvoDex3DContainer
{
	public bool narration, animations, animAndNar, walk, exercise, game;
	public string[] screenshotTitleArray = new string[0];
	public Sprite[] coruselImages = new Sprite[0];
	[NonSerialized] public GalvoDexAppProject project;
}

public class GalvoDex3DContainerStack
{
	public GalvoDex3DContainer[] containers;
	public GalvoDex3DContainerStack(GalvoDex3DContainer[] containers) { this.containers = containers; }
}

// The details sheet's loading: when its screenshots and related items are in, the "Details" loading state ends.
public class DetailsLoadingStruct
{
	public bool screenshots, relateds;
	public void Clear() { screenshots = relateds = false; }
	public void LoadingDone() { app.manager.SetLoading(false, "Details"); }
}

// One screenshot of the carousel: its title (file name), the holder showing it and the downloaded picture.
public class ScreenshotDownloadStruct
{
	public string title;
	public ScreenshotHolder holder;
	public Sprite sprite;
	public bool failed;
	public ScreenshotDownloadStruct(string title, ScreenshotHolder holder) { this.title = title; this.holder = holder; }
}

// The view of the catalogue: its type and the cell size of its grid.
[Serializable]
public class GalvoDexAppActiveView
{
	public ViewType type;
	public Vector2 gridSizeOverride;
}

// What the web view opens. The callers always pass false for the seventh flag, whose meaning they do not show.
public class WebviewParameters
{
	public string url;
	public GalvoDex3DContainer container;
	public bool isLoginRequired, isLoginTokenRequired, showInExternalBrowser, landscape;

	public WebviewParameters(string url, GalvoDex3DContainer container, bool isLoginRequired, bool isLoginTokenRequired, bool showInExternalBrowser, bool landscape, bool _unused)
	{
		this.url = url; this.container = container; this.isLoginRequired = isLoginRequired;
		this.isLoginTokenRequired = isLoginTokenRequired; this.showInExternalBrowser = showInExternalBrowser; this.landscape = landscape;
	}
}

// A URL parameter.
public class ParameterObject
{
	public string name, value;
	public ParameterObject(string name, string value) { this.name = name; this.value = value; }
}

public static class LanguageData
{
	// The language id as the site's paths name it ("EN").
	public static string GetUppercaseLanguageId(string languageId) { return languageId.ToUpperInvariant(); }
}
