// The scene labels' services: the text manager, its hint, links, temporary objects, windows and exercise window.
public partial class kService {
	public static kTextManager textManager;
	public static kHint textHint;
	public static kLinks links;
	public static kTemporary temporary;
	public static kWindowManager windowManager;
	public static kWindow windowExerciseExport;
}
