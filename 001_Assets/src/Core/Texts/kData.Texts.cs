using System;

// The right-to-left question for a label shown in the primary or the secondary language.
public partial class kData {
	public virtual bool IsRightToLeft(TextLanguageMode _languageMode) {
		if (_languageMode == TextLanguageMode.Secondary) return Array.IndexOf(kConstants.RTL_LANGUAGES, secondaryLanguageId) >= 0;
		return IsRightToLeft();
	}
}
