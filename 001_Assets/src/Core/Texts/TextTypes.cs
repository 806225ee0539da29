using System;
using UnityEngine;

// The scene labels' kinds and settings.
public enum TextMode { Common, ExtraVisible, Game }
public enum TextLanguageMode { Primary, Secondary }
public enum TextHiddenState { Visible, Hidden }
public enum TextSelectedState { None, Normal, Wrong }
public enum TextModeExclusion { None, AllModes }
public enum DataType { XML, JSON }
public enum UpdateIn { Update, LateUpdate }
public enum Text3DShaderType { Normal, Shadowed, NormalAlwaysOnTop }
public enum Text3DFadeState { None, FadingIn, FadingOut }
public enum Text2DFadeState { None, FadingIn, FadingOut }
public enum CameraFlag { Animated }
public enum FixedAlignTo { VirtualScreen, PhysicalScreen }
public enum HorizontalAlign { None, Left, Center, Right }
public enum VerticalAlign { None, Top, Center, Bottom }
public enum FreeExclude { GUIElement, Text2D, Text3D }

// Pixels by side (padding, margins, borders): a value, copied on assignment.
[Serializable]
public struct RectSideOffset {
	public int left, right, top, bottom;

	public RectSideOffset(int left, int right, int top, int bottom) {
		this.left = left; this.right = right; this.top = top; this.bottom = bottom;
	}
}

// The distances from the camera inside which (inner) and beyond which (outer) a label is faded out; 0 is no limit.
[Serializable]
public class FadeDistanceStruct {
	public float inner;
	public float outer;
}

// The panel drawn behind a 3D label: its offsets, its tesselation along the text, and how much it grows around the text.
[Serializable]
public class Text3DBackgroundStruct {
	public bool offsetXYRelativeToTextSize;
	public Vector2 offsetXY = Vector2.zero;
	public float shaderOffsetZ;
	public float offsetZ;
	public int tesselation;
	public bool autoTesselation = true;
	public bool growRelativeToTextSize = true;
	public Vector2 growBackground = new Vector2(0.3f, 0.1f);
	public Vector2 growBorder = new Vector2(0.2f, 0.2f);
}
