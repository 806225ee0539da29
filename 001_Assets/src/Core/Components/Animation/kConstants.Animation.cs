// kConstants' member that AnimationListItem reads: the name of the silent placeholder clip a sound list may hold.
public partial class kConstants
{
	public const string DUMMY_AUDIO_CLIP_NAME = "DummyAudioClip";
}
