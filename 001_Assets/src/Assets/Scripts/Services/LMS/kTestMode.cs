// The test mode service (k.testMode): enabled while the scene runs its automatic test; the keyboard shortcuts are off then.
public partial class kTestMode : kAsset
{
}
