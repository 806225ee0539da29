// Where the scene runs: inside the TelriLia or mozaBook host, or without a network.
public static partial class kGlobals {
	public static bool telrilia;
	public static bool offlineModeActive;
}
