using UnityEngine;

public enum PageType { None, Info }

// A page of the scene (shown over it by the page manager), of a page type.
public class kPage : kGUIBase {
	public PageType type = PageType.None;
}
