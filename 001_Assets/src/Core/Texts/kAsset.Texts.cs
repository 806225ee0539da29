using UnityEngine;

// The scene labels' members of the k-components' base (kText2D and kText3D override them).
public partial class kAsset {
	public virtual void OnBecameVisible() {}
	public virtual void OnBecameInvisible() {}
	public virtual void SetBackgroundAlphaModifier(bool _state) {}
	public virtual void AttachSelectionComponent(Texture2D texture) {}
	public virtual void DetachSelectionComponent() {}
	public virtual void SetText(string _text) {}
	public virtual void SetText(string _text, bool _useRTLCache) {}
	public virtual string GetText() { return string.Empty; }
	public virtual string GetRawText() { return string.Empty; }
	public virtual bool HasText() { return false; }
	public virtual void SetHint(string _hint) {}
	public virtual string GetHint() { return string.Empty; }
	public virtual bool HasHint() { return false; }
	public virtual TextMesh GetTextMesh() { return null; }
	public virtual void SetMode(TextMode _mode) {}
	public virtual TextMode GetMode() { return TextMode.Common; }
	public virtual void SetLanguageMode(TextLanguageMode _languageMode) {}
	public virtual TextLanguageMode GetLanguageMode() { return TextLanguageMode.Primary; }
	public virtual Color GetCurrentTextColor() { return Color.white; }
	public virtual void SetSelectedState(TextSelectedState state) {}
	public virtual TextSelectedState GetSelectedState() { return TextSelectedState.None; }
	public virtual void SetHiddenState(TextHiddenState state) {}
	public virtual TextHiddenState GetHiddenState() { return TextHiddenState.Visible; }
	public virtual bool GetStoredVisible() { return false; }
	public virtual void StoreVisible() {}
	public virtual bool IsVisibleForCamera() { return false; }
	public virtual void SetActive(bool _active) {}
	public virtual void SetActive(bool _active, bool setImmediately) {}
	public virtual void SetVisible(bool _visible, bool withLines) {}
	public virtual void SetVisible(bool _visible) {}
	public virtual void SetNonTextComponentsVisible(bool _state) {}
	public virtual GUIText GetGUITextComponent() { return null; }
	public virtual GUITexture GetGUIBackgroundComponent() { return null; }
	public virtual GUITexture GetGUISelectionComponent() { return null; }
	public virtual GUITexture GetGUIFlagComponent() { return null; }
	public virtual GUITexture GetGUIHintComponent() { return null; }
	public virtual GUITexture GetGUILinkComponent() { return null; }
	public virtual void SetFontSize(int _fontSize) {}
	public virtual void SetFontStyle(FontStyle _fontStyle) {}
	public virtual void SetRelativeFontSize(int relativeFontSize) {}
	public virtual int GetOriginalFontSize() { return 0; }
	public virtual void SetOriginalFontSize(int _fontSize) {}
	public virtual Color GetOriginalBackgroundColor() { return Color.white; }
	public virtual Color GetOriginalTextColor() { return Color.white; }
	public virtual bool GetOriginalBackground() { return false; }
	public virtual void UpdateCollider() {}
	public virtual GameObject GetFlagObject() { return null; }
	public virtual GameObject GetHintObject() { return null; }
	public virtual GameObject GetLinkObject() { return null; }
	public virtual Rect GetScreenRect() { return new Rect(0, 0, 0, 0); }
	public virtual Rect GetScreenRectWithIcons() { return new Rect(0, 0, 0, 0); }
	public virtual Vector3 GetScreenPosition() { return Vector3.zero; }
	public virtual void UpdateTextures() {}
	public virtual void UpdateFont() {}
	public virtual bool IsBackgroundVisible() { return false; }
	public virtual bool IsTranslatable() { return false; }
	public virtual bool IsStuck() { return false; }
	public virtual void SetExternalStuckHandling(bool _externalStuckHandling) {}
	public virtual void SetStuckPosition(Vector3 _stuckPosition, bool _isStuck) {}
	public virtual Vector3 GetStuckPosition() { return Vector3.zero; }
	public virtual void SkinSizeMultiply() {}
	public virtual string GetTranslationId() { return string.Empty; }
	public virtual void SetTranslationId(string _translationId) {}
	public virtual void CheckLinks() {}
	public virtual void OverrideFixedPositioning(HorizontalAlign _fixedHorzAlign, VerticalAlign _fixedVertAlign) {}
	public virtual void SetBackgroundTexture(Texture2D texture) {}
	public virtual void ResetBackgroundTexture() {}
	public virtual void SetTextColor(Color color) {}
	public virtual void SetBackgroundColor(Color color) {}
	public virtual void SetShaderType(Text3DShaderType shaderType) {}
	public virtual bool GetOriginalShadow() { return false; }
	public virtual bool GetShadow() { return false; }
	public virtual void SetShadow(bool _shadow) {}
	public virtual void SetOriginalShadow() {}
	public virtual Vector3 CalcColliderSize(int lineCount) { return Vector3.zero; }
	public virtual Vector3 CalcColliderSize() { return Vector3.zero; }
	public virtual bool Has2DBehavior() { return false; }
	public virtual void SetTextLayer(TextLayer _textLayer) {}
	public virtual bool IsVisibleOnCamera(kCameraControl _cameraControl) { return false; }
}
