using UnityEngine;

// The control buttons' and icons' names and keys.
public static partial class kConstants {
	public static readonly KeyCode[] CAMERA_KEYS = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 };
	public static readonly Rect NULLRECT = new Rect(0, 0, 0, 0);
	public const string STRING_TRIPLE_DOTS = "...";
	public const string CB_IMAGE_PREFIX = "ControlButton";
	public const string CB_THUMBNAIL_PREFIX = "ControlButtonThumbnail";
	public const string CI_IMAGE_PREFIX = "ControlIcon";
	public const string SKIN_GUI_CONTROL_ICONS = "GUI/ControlIcons";
	public const string CI_STYLE_IMAGE = "image";
	public const string CI_STYLE_INFO = "info";
	public const string CI_STYLE_MAP = "map";
	public const string CI_STYLE_TABLE = "table";
	public const string CI_STYLE_LAYER = "layer";
	public const string CI_STYLE_CUT = "cut";
	public const string CI_STYLE_DATAFILTER = "dataFilter";
	public const string CI_STYLE_SEARCH = "search";
	public const string CI_STYLE_ADDTASK = "addTask";
	public const string CI_STYLE_VR = "vr";
	public const string CI_STYLE_CUSTOM = "custom";
}
