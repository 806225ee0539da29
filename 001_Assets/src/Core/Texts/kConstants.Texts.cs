// The scene labels' resources (in Resources/Texts), names and sizes.
public static partial class kConstants {
	public const string TEXT2D_PREFAB_TEXT = "Texts/Text2D Text";
	public const string TEXT2D_PREFAB_BACKGROUND = "Texts/Text2D Background";
	public const string TEXT2D_PREFAB_FLAG = "Texts/Text2D Flag";
	public const string TEXT2D_PREFAB_HINT = "Texts/Text2D Hint";
	public const string TEXT2D_PREFAB_LINK = "Texts/Text2D Link";
	public const string TEXT2D_OBJECT_TEXT = "Text2D Text";
	public const string TEXT2D_OBJECT_BACKGROUND = "Text2D Background";
	public const string TEXT2D_OBJECT_SELECTION = "Text2D Selection";
	public const string TEXT2D_OBJECT_FLAG = "Text2D Flag";
	public const string TEXT2D_OBJECT_HINT = "Text2D Hint";
	public const string TEXT2D_OBJECT_LINK = "Text2D Link";
	public const string TEXT2D_TEXTURES = "Texts/Text2D/";
	public const int TEXT2D_BG_BORDER_LEFT = 10;
	public const int TEXT2D_BG_BORDER_RIGHT = 10;
	public const int TEXT2D_BG_BORDER_TOP = 10;
	public const int TEXT2D_BG_BORDER_BOTTOM = 10;
	public const float TEXT2D_EDGE_DISTANCE_THRESHOLD = 50f;
	public const float TEXTGAME_HIDDEN_TEXT_WIDTH = 60f;
	public const float TEXTGAME_HIDDEN_TEXT_HEIGHT = 30f;

	public const string TEXT3D_MATERIAL_BACKGROUND = "Texts/Text3D Background";
	public const string TEXT3D_PREFAB_FLAG = "Texts/Text3D Flag";
	public const string TEXT3D_PREFAB_HINT = "Texts/Text3D Hint";
	public const string TEXT3D_PREFAB_LINK = "Texts/Text3D Link";
	public const string TEXT3D_OBJECT_FLAG = "Text3D Flag";
	public const string TEXT3D_OBJECT_HINT = "Text3D Hint";
	public const string TEXT3D_OBJECT_LINK = "Text3D Link";
	public const string TEXT3D_TEXTURES = "Texts/Text3D/";
	public const float TEXT3D_FLAG_SCALE_MODIFIER = 10f;
	public const float TEXT3D_COLLIDER_Y_MODIFIER = 8f;

	public const string SHADER_TEXT3D_NORMAL = "Teltatix/Text3D";
	public const string SHADER_TEXT3D_SHADOWED = "Teltatix/Text3D Shadowed";
	public const string SHADER_TEXT3D_NORMAL_AOT = "Teltatix/Text3D Always On Top";
	public const string SHADER_TEXT3D_BACKGROUND = "Teltatix/Text3D Background";
	public const string SHADER_TEXT3D_BACKGROUND_AOT = "Teltatix/Text3D Background Always On Top";
	public const string SHADER_HINT3D_NORMAL = "Teltatix/Hint3D";
	public const string SHADER_HINT3D_SHADOWED = "Teltatix/Hint3D Shadowed";
}
