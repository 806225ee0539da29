// The GalvoDex app's data types and enums, as the app's files use them.
using System;
using UnityEngine;

public enum ViewType { list, tablet, big }
// The value is the image's width in pixels, which is its file name on the server ("960.jpg").
public enum ImageType { icon = 240, small = 480, full = 960 }
public enum CatType { GALVODEX, MOZ }
public enum TriBool { None, False, True }
public enum ButtonValue { positive, negative, neutral }
public enum DialogStyle { elnono, android }

// One catalogue item.
[Serializable]
public partial class GalvoDex3DContainer
{
	public string extraItemName = string.Empty, title = string.Empty, description = string.Empty, lexikonID = string.Empty, sceneId = string.Empty;
	public string categoryPath = string.Empty, sceneFolder = string.Empty, screenshotFolder = string.Empty;
	public bool isFree;
	public CatType category;
	public Texture2D iconImage, smallImage, fullImage;

	public GalvoDex3DContainer() { }

	public GalvoDex3DContainer(string extraItemName, string title, string description, bool isFree, string lexikonID, string sceneId, string categoryPath)
	{
		this.extraItemName = extraItemName; this.title = title; this.description = description; this.isFree = isFree;
		this.lexikonID = lexikonID; this.sceneId = sceneId; this.categoryPath = categoryPath;
		category = categoryPath.StartsWith("MOZ", StringComparison.OrdinalIgnoreCase) ? CatType.MOZ : CatType.GALVODEX;
		sceneFolder = "scenes/" + sceneId;
		screenshotFolder = sceneFolder + "/screenshots";
	}

	public bool IsNullOrEmpty() { return string.IsNullOrEmpty(sceneId); }
}

// One of the app's servers; its site is http://[www.]<serverPrefix>galvodex.<serverPostfix>.
[Serializable]
public class Server
{
	public string id = string.Empty, coreID = string.Empty, serverPrefix = string.Empty, serverPostfix = string.Empty;
	public bool serverActive, useWWW, inAppSubscribe;
	public string[] neighbour = new string[0];
	public float responseTime { get; set; }

	public bool IsNull() { return string.IsNullOrEmpty(id); }
}

// A server ping watched until its time is out.
public class ServerTestStruct
{
	public DownloadStruct download;
	public float timeOut, startTime;
	public bool active;

	public ServerTestStruct(DownloadStruct download, float timeOut)
	{
		this.download = download; this.timeOut = timeOut;
		startTime = Time.time; active = true;
	}
}

[Serializable]
public class InternetStatus
{
	public bool online, @checked, unlimitedDataUsage;
	public NetworkReachability internetType = NetworkReachability.NotReachable;

	public void CheckStatus()
	{
		internetType = !online ? NetworkReachability.NotReachable : app.server.IsMobileNetwork() ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public bool IsWifi() { return internetType == NetworkReachability.ReachableViaLocalAreaNetwork; }
	public bool IsMobile() { return internetType == NetworkReachability.ReachableViaCarrierDataNetwork; }
	// Mobile data that the user allowed the app to use.
	public bool IsMobileAndPlay() { return IsMobile() && unlimitedDataUsage; }
}

// What the app keeps of its user (ValdatroPrefs); played and offline are keys "sceneId#lexikonID" parted by spaces.
[Serializable]
public class UserData
{
	public string played = string.Empty, favorites = string.Empty, offline = string.Empty, serverId = string.Empty, languageId = string.Empty;
}

[Serializable]
public class GalvoDexLoginInfo
{
	public string loginToken = string.Empty;
	public string premiumUntil = string.Empty;  // a date

	public bool IsPremiumUser()
	{
		DateTime until;
		return DateTime.TryParse(premiumUntil, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out until) && until >= DateTime.Today;
	}
}

[Serializable]
public class DialogBoxButton
{
	public string textId, name;
	public ButtonValue value;

	public DialogBoxButton(string textId, string name, ButtonValue value) { this.textId = textId; this.name = name; this.value = value; }
}

[Serializable]
public class PanelButtonConditions { }

[Serializable]
public class GalvoDexAppTextElement { }
