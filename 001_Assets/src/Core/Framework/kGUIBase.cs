// The base of the k-components that draw on the screen.
public partial class kGUIBase : kAsset {
	// Ends an initialization that took more than the Initialize call.
	public virtual void EndInitialization() {
		initialized = true;
	}
}
