// The button's text as the language data gives it (text is the one shown).
public partial class ControlButtonStruct {
	public string rawText = string.Empty;
}
