// The base of the framework's windows.
public partial class kWindow : kGUIBase {
}
