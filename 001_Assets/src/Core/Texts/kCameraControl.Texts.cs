// The flags of a camera the labels ask about (an animated camera hides the hint icons of labels that ask so).
public partial class kCameraControl {
	public CameraFlag[] flags = new CameraFlag[0];

	public virtual bool HasFlag(CameraFlag flag) {
		return System.Array.IndexOf(flags, flag) >= 0;
	}
}
