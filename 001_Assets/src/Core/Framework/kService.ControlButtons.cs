// The services of the control buttons.
public partial class kService {
	public static kControlButtons controlButtons;
	public static kControlBar controlBar;
	public static kTestMode testMode;
}
