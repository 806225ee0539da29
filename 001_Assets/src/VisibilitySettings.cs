// The visibility a render switcher last gave its cameras, objects and texts (RenderSwitcherCameraData, RenderSwitcherObjectData).
public enum VisibilitySettings
{
	None
}
