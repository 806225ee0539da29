// The services of the screenshot tool.
public partial class kService {
	public static kScreenshotTool screenshotTool;
	public static kControl control;
	public static kMenuButtonBar menuButtonBar;
	public static kDrawTool drawTool;
	public static kVirtualJoystick virtualJoystick;
	public static kValdatroBookJsonInspector valdatroBookJsonInspector;
}
