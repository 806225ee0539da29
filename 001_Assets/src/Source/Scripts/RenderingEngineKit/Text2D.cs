/*
 * Draws a text label in screen space over a 3D scene. The label is built from up to six separately
 * instantiated GUI objects: text, background, selection frame, language flag, hint icon and link
 * icon. Start saves the inspector values as originals, creates the companion objects, applies
 * textures, borders and colours, and leaves everything deactivated. Each LateUpdate picks the
 * camera and calls DoPositionAndFadeDistance to project or anchor the label and compute its alpha.
 * It then applies inspector edits detected through the last* snapshots and advances the activation
 * fade. The final alpha is a product of the visibility-point fade, the inner/outer distance band,
 * the screen-edge modifier, the stuck over-run alpha of the first line and the activation fade
 * factor. SetActive shows or hides the label either at once or through FadeIn and FadeOut, which
 * UpdateFade completes frame by frame.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Serializable so the inspector-edited fields persist; the menu attribute exposes the component in
/// the editor's Add Component menu.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Text Elements/Text2D/Text2D")]
public class kText2D : kAsset
{
    public TextAlignment alignment = TextAlignment.Center;
    public bool background = true;
    public Texture2D backgroundTexture;
    public Texture2D backgroundSelectedNormal;
    public Texture2D backgroundSelectedWrong;
    /// <summary>
    /// When useBackgroundAlphaModifier is on, LateUpdate rewrites this alpha every frame from
    /// textColor.a, so inspector edits to the alpha alone do not last; the RGB part is kept.
    /// </summary>
    public Color backgroundColor = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.5f);
    /// <summary>
    /// Border used for a custom backgroundTexture; the built-in backgrounds use skin-scaled
    /// constant borders instead.
    /// </summary>
    public RectSideOffset backgroundBorder = new RectSideOffset(0, 0, 0, 0);
    /// <summary>
    /// Border applied to the selection frame only when a custom backgroundTexture is set.
    /// </summary>
    public RectSideOffset backgroundSelectedBorder = new RectSideOffset(20, 20, 20, 20);
    public DataType dataType = DataType.XML;
    public TextModeExclusion excludedFrom = TextModeExclusion.None;
    /// <summary>
    /// Distance band outside which the label is hidden; an inner or outer value of zero disables
    /// that side of the band.
    /// </summary>
    public FadeDistanceStruct fadeDistance = new FadeDistanceStruct();
    /// <summary>
    /// Slope multiplier for the visibility-point fade: higher values make the label reach full
    /// alpha over a shorter distance.
    /// </summary>
    public float fadeSpeed = 4f;
    /// <summary>
    /// The value present at Start becomes originalFontSize, the base for SetRelativeFontSize and
    /// SkinSizeMultiply; later inspector edits are picked up through lastFontSize.
    /// </summary>
    public int fontSize = 20;
    public FontStyle fontStyle = FontStyle.Normal;
    /// <summary>
    /// When set, the label is anchored to a screen position instead of projected from its world
    /// position, which also disables the distance fades, the edge fade and the stuck clamping.
    /// </summary>
    public bool @fixed = false;
    /// <summary>
    /// PhysicalScreen aligns against Screen.width/height and honours OverrideFixedPositioning; any
    /// other value aligns through the kScreen.rect helpers.
    /// </summary>
    public FixedAlignTo fixedAlignTo = FixedAlignTo.VirtualScreen;
    public HorizontalAlign fixedHorzAlign = HorizontalAlign.Left;
    public VerticalAlign fixedVertAlign = VerticalAlign.Top;
    public UnityEngine.Vector2 fixedOffset = UnityEngine.Vector2.zero;
    /// <summary>
    /// Fades the label out as its projected position nears any screen edge, below
    /// kConstants.TEXT2D_EDGE_DISTANCE_THRESHOLD pixels.
    /// </summary>
    public bool hideOnEdges = false;
    public kHint customHint = null;
    public string hint = string.Empty;
    public float hintMaxWidth = 350f;
    public bool hintShowWhenAnimated = true;
    public float hintUptime = 0f;
    public bool ignoreRightToLeft = false;
    public string jsonDataGroupId = string.Empty;
    public string jsonDataId = string.Empty;
    public int jsonDataIndex = 0;
    public float lineSpacing = 0.95f;
    /// <summary>
    /// Decides whether GetRawText returns the pre-conversion text and whether the label can count
    /// as translatable.
    /// </summary>
    public bool loadFromDataFile = true;
    /// <summary>
    /// Line objects whose visibility and alpha follow this label; lines[0] gates the stuck
    /// behaviour, and the average of all lines is the point toward which a clamped label slides.
    /// </summary>
    public kLine[] lines = new kLine[0];
    public RectSideOffset padding = new RectSideOffset(8, 8, 8, 9);
    /// <summary>
    /// When set on a non-fixed label with a first line, the label is clamped inside the screen
    /// margins instead of leaving the screen.
    /// </summary>
    public bool stuck = false;
    public float stuckFadeout = 0.1f;
    /// <summary>
    /// Left and right margins are scaled by kGlobals.skinSize when clamping, while top and bottom
    /// are used as given.
    /// </summary>
    public RectSideOffset stuckMargins = new RectSideOffset(20, 20, 10, 10);
    public string text = string.Empty;
    public Color textColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
    public bool translatable = true;
    /// <summary>
    /// If assigned, its offset from this transform replaces visibilityPoint as the point that
    /// controls the visibility-point fade.
    /// </summary>
    public Transform visibilityObject = null;
    public Vector3 visibilityPoint = Vector3.zero;
    /// <summary>
    /// Added to the camera-to-visibility-point distance, so a positive value keeps the label fully
    /// visible from farther away.
    /// </summary>
    public float visibilityOffset = 0f;
    public bool visible = true;
    public int xmlParentIndex = 0;
    public int xmlChildIndex = 0;
    public bool ignoreGlobalSettings = false;
    /// <summary>
    /// Camera used for projection; LateUpdate and UpdateFade refresh it, and a camera transition
    /// can substitute one of its two cameras.
    /// </summary>
    private kCameraControl currentCamera = null;
    private UnityEngine.GUIText guiTextComponent = null;
    private UnityEngine.GUITexture guiBackgroundComponent = null;
    private UnityEngine.GUITexture guiSelectionComponent = null;
    private UnityEngine.GUITexture guiFlagComponent = null;
    private UnityEngine.GUITexture guiHintComponent = null;
    private UnityEngine.GUITexture guiLinkComponent = null;
    /// <summary>
    /// Set when the final text alpha drops to 0.001 or less; UpdateGUIEnabledState then disables
    /// every companion so fully transparent labels stop drawing.
    /// </summary>
    private bool isFaded = false;
    private TextLanguageMode languageMode = TextLanguageMode.Primary;
    /// <summary>
    /// The last* fields hold the values last pushed to the GUI text; LateUpdate compares them with
    /// the public fields to detect inspector edits.
    /// </summary>
    private TextAlignment lastAlignment = TextAlignment.Center;
    private int lastFontSize = 0;
    private FontStyle lastFontStyle = FontStyle.Normal;
    private float lastLineSpacing = 0f;
    private bool lastVisible = false;
    private TextHiddenState hidden = TextHiddenState.Visible;
    private TextSelectedState selected = TextSelectedState.None;
    private TextMode mode = TextMode.Common;
    /// <summary>
    /// The original* fields are captured once in Start from the unscaled inspector values, so skin
    /// scaling and resets always start from the same base instead of compounding.
    /// </summary>
    private int originalFontSize = 0;
    private float originalOffsetX = 0f;
    private float originalOffsetY = 0f;
    private float originalHintMaxWidth = 0f;
    private RectSideOffset originalPadding = new RectSideOffset(0, 0, 0, 0);
    /// <summary>
    /// Text exactly as passed to SetText, before right-to-left conversion.
    /// </summary>
    private string rawText = string.Empty;
    private Color originalBackgroundColor;
    private Color originalTextColor;
    private bool originalVisible = false;
    private bool originalBackground = false;
    private bool originalBackgroundTextureColored = false;
    private UnityEngine.Texture originalBackgroundTexture = null;
    private UnityEngine.Vector3 stuckPosition = Vector3.zero;
    private bool isStuck = false;
    private float alphaMultiplierByOverlap = 1f;
    private int overlapOrderPosition = 0;
    private float overlapFadeStart = 0.75f;
    /// <summary>
    /// Activation fade: UpdateFade interpolates alphaFadeFactor from fadeAlphaFrom to fadeAlphaTo
    /// as fadeProgress goes from 0 to 1.
    /// </summary>
    private Text2DFadeState fadeState = Text2DFadeState.None;
    private float fadeProgress = 0f;
    private float fadeAlphaFrom = 0f;
    private float fadeAlphaTo = 0f;
    /// <summary>
    /// Multiplied into the final text and background alpha; 1 means no activation fade is in
    /// progress.
    /// </summary>
    private float alphaFadeFactor = 1f;
    private string translationId = string.Empty;
    private bool hasLink = false;
    private kText2D[] order;
    /// <summary>
    /// Text colour including every alpha factor, as last computed by DoPositionAndFadeDistance.
    /// </summary>
    private UnityEngine.Color currentTextColor;
    /// <summary>
    /// When true, clamping is not computed here; SetStuckPosition supplies the screen position and
    /// the stuck flag.
    /// </summary>
    private bool externalStuckHandling = false;
    private UnityEngine.Vector3 stuckScreenPosition;
    /// <summary>
    /// Pixel position of the label's centre from the last positioning pass, in bottom-up screen
    /// coordinates.
    /// </summary>
    private UnityEngine.Vector3 screenPosition;
    /// <summary>
    /// Scratch values reused so alpha and depth edits need no new locals.
    /// </summary>
    private UnityEngine.Color tempColor;
    private UnityEngine.Vector3 tempVec3;
    private bool updateMaxVisibleAngle = true;
    /// <summary>
    /// Horizontal viewing cone in degrees beyond which a non-fixed label is hidden; recomputed each
    /// pass while updateMaxVisibleAngle is true.
    /// </summary>
    private float maxVisibleAngle = 40f;
    private float angleToCamera;
    private TextLayer textLayer = null;
    /// <summary>
    /// Mask cached between IsVisibleOnCamera calls; with a null camera and no overriding transition
    /// mask, the previous value stays.
    /// </summary>
    private int layerMask = 0;
    private TransitionStruct currentTransition = null;
    /// <summary>
    /// Toggled by SetBackgroundAlphaModifier; enables the per-frame coupling of background alpha to
    /// text alpha in LateUpdate.
    /// </summary>
    private bool useBackgroundAlphaModifier = true;
    private HorizontalAlign overriddenFixedHorzAlign = default(HorizontalAlign);
    private VerticalAlign overriddenFixedVertAlign = default(VerticalAlign);
    /// <summary>
    /// Once set by OverrideFixedPositioning, nothing in this class clears it again.
    /// </summary>
    private bool overrideFixedPositioning = false;
    public override void Start()
    {
        // Originals are snapshotted before any call below mutates fontSize, padding or the
        // offsets, so SkinSizeMultiply can recompute from them repeatedly.
        originalFontSize = fontSize;
        originalBackgroundColor = backgroundColor;
        originalTextColor = textColor;
        originalVisible = visible;
        originalBackground = background;
        originalOffsetX = fixedOffset.x;
        originalOffsetY = fixedOffset.y;
        originalPadding = padding;
        originalHintMaxWidth = hintMaxWidth;
        // Seeding the last* values keeps the first LateUpdate from re-applying settings that
        // CreateGUIText already copied.
        lastAlignment = alignment;
        lastFontSize = fontSize;
        lastFontStyle = fontStyle;
        lastLineSpacing = lineSpacing;
        lastVisible = visible;
        // The companions are separate objects instantiated from Resources prefabs, put on this
        // object's layer and left disabled; this component only moves and colours them.
        CreateGUIText();
        CreateGUIBackground();
        CreateGUIFlag();
        CreateGUIHint();
        CreateGUILink();
        // A custom texture keeps its own inspector border. Otherwise a built-in texture is chosen
        // by whether textManager classes the colour as coloured, and that choice is remembered for
        // ResetBackgroundTexture.
        if (((bool)this.backgroundTexture))
        {
            originalBackgroundTexture = backgroundTexture;
            SetBackgroundTexture(backgroundTexture);
            SetBorder(guiBackgroundComponent, backgroundBorder);
        }
        else
        {
            if (kService.textManager.IsBackgroundColored(backgroundColor))
            {
                originalBackgroundTextureColored = true;
                SetBackgroundTexture(kService.textManager.text2DResources.backgroundColored);
            }
            else
            {
                originalBackgroundTextureColored = false;
                SetBackgroundTexture(kService.textManager.text2DResources.backgroundGrey);
            }
            // Built-in borders are the constants scaled by skin size and floored; a constant of 10
            // at skinSize 1.5 gives 15 pixels. SetBorder may shrink them further for small fonts.
            SetBorder(guiBackgroundComponent, new RectSideOffset(Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_LEFT * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_RIGHT * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_TOP * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_BOTTOM * kGlobals.skinSize)));
        }
        SetTextColor(textColor);
        // The hint and link setters halve the given colour, alpha included, so both icons end up
        // at half the passed value.
        SetHintColor(new UnityEngine.Color(0.92156863f, 0.92156863f, 0.92156863f, 1));
        SetLinkColor(new UnityEngine.Color(0.92156863f, 0.92156863f, 0.92156863f, 1));
        SetBackgroundColor(backgroundColor);
        SetAlignment(alignment);
        SetLineSpacing(lineSpacing);
        // Final step leaves the label and all companions deactivated with no fade; it only appears
        // after SetActive(true).
        SetVisible(visible);
        SetActive(false, true);
    }
    public override void LateUpdate()
    {
        // The current camera is the default; it is replaced only when a running transition makes
        // one of its two cameras the sole renderer of this layer.
        currentCamera = kService.cameraManager.GetCurrentCamera();
        if (kService.cameraManager.IsFading())
        {
            TransitionStruct transition_ = kService.cameraManager.GetCurrentTransition();
            if ((transition_ != null))
            {
                bool isFromCamera = ((transition_.fromCamera != null) && kService.cameraManager.IsLayerOnLayerMask(this.gameObject.layer, transition_.fromCamera.GetComponent<UnityEngine.Camera>().cullingMask));
                bool isToCamera = ((transition_.toCamera != null) && kService.cameraManager.IsLayerOnLayerMask(this.gameObject.layer, transition_.toCamera.GetComponent<UnityEngine.Camera>().cullingMask));
                // If both transition cameras render this layer, or neither does, the current
                // camera is kept.
                if ((isFromCamera != isToCamera))
                {
                    if (isFromCamera)
                    {
                        currentCamera = transition_.fromCamera;
                    }
                    else
                    {
                        if (isToCamera)
                        {
                            currentCamera = transition_.toCamera;
                        }
                    }
                }
            }
        }
        // Positioning runs before the inspector-change checks, so an edit made this frame is
        // pushed to the GUI text after the rectangle for this frame has been taken.
        DoPositionAndFadeDistance();
        // Each check applies an inspector edit through its setter, which also refreshes the
        // matching last* field so it fires only once per change.
        if ((lastAlignment != alignment))
        {
            SetAlignment(this.alignment);
        }
        if ((lastFontSize != fontSize))
        {
            SetFontSize(fontSize);
        }
        if ((lastFontStyle != fontStyle))
        {
            SetFontStyle(fontStyle);
        }
        if ((lastLineSpacing != lineSpacing))
        {
            SetLineSpacing(lineSpacing);
        }
        if ((lastVisible != visible))
        {
            SetVisible(visible);
        }
        // Keeps the background-to-text alpha ratio from Start. With original alphas 0.5
        // (background) and 1 (text) the divider is 0.5, so a text alpha of 0.4 gives a background
        // alpha of 0.2.
        if (useBackgroundAlphaModifier)
        {
            float backgroundColorDivider = 1f;
            if ((originalTextColor.a > 0))
            {
                backgroundColorDivider = originalBackgroundColor.a * 1f / (originalTextColor.a * 1f);
            }
            else
            {
                backgroundColorDivider = originalBackgroundColor.a;
            }
            backgroundColor.a = (textColor.a * backgroundColorDivider);
        }
        UpdateGUIEnabledState();
        // UpdateFade runs after positioning, so the fade factor it computes reaches the colours on
        // the next pass.
        UpdateFade();
    }
    public override void SetBackgroundAlphaModifier(bool _state)
    {
        useBackgroundAlphaModifier = _state;
    }
    /// <summary>
    /// Takes a selection frame from textManager; if none is returned, the method does nothing and
    /// the selected state is still recorded by the caller.
    /// </summary>
    public override void AttachSelectionComponent(Texture2D texture)
    {
        guiSelectionComponent = kService.textManager.GetGUISelectionComponent();
        if (((bool)this.guiSelectionComponent))
        {
            guiSelectionComponent.gameObject.layer = this.gameObject.layer;
            guiSelectionComponent.texture = texture;
            // The inset is first centred on the texture's size; the next positioning pass replaces
            // it with the label rectangle.
            SetPixelInset(guiSelectionComponent, texture);
            if (((bool)this.backgroundTexture))
            {
                SetBorder(guiSelectionComponent, new RectSideOffset(backgroundSelectedBorder.left, backgroundSelectedBorder.right, backgroundSelectedBorder.top, backgroundSelectedBorder.bottom));
            }
            else
            {
                SetBorder(guiSelectionComponent, new RectSideOffset(Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_LEFT * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_RIGHT * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_TOP * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_BOTTOM * kGlobals.skinSize)));
            }
            // Runs a full update at once so the new frame is placed and coloured before it is
            // shown, then matches its active state to this label.
            LateUpdate();
            guiSelectionComponent.gameObject.SetActive(this.gameObject.activeInHierarchy);
            UpdateGUIEnabledState();
        }
    }
    public override void DetachSelectionComponent()
    {
        // Blanks the frame: it is moved off to (-1,-1), made transparent, stripped of its texture,
        // disabled and deactivated before the reference is dropped.
        if (((bool)this.guiSelectionComponent))
        {
            guiSelectionComponent.transform.position = new UnityEngine.Vector3(-1, -1, 0);
            tempColor = guiSelectionComponent.color;
            tempColor.a = 0;
            guiSelectionComponent.color = tempColor;
            guiSelectionComponent.texture = null;
            guiSelectionComponent.enabled = false;
            guiSelectionComponent.gameObject.SetActive(false);
            guiSelectionComponent = null;
        }
    }
    public override void SetText(string _text)
    {
        SetText(_text, true);
    }
    /// <summary>
    /// Empty text turns the background off; otherwise the background is on while
    /// kService.windowExerciseExport reports this label selected, and returns to the inspector
    /// value when it is not.
    /// </summary>
    public override void SetText(string _text, bool _useRTLCache)
    {
        rawText = _text;
        if (kUtils.StringEmpty(_text))
        {
            background = false;
        }
        else
        {
            if (kService.windowExerciseExport.IsTextSelected(this))
            {
                background = true;
            }
            else
            {
                background = originalBackground;
            }
        }
        // Right-to-left conversion applies only when the active language mode is right-to-left and
        // the label does not opt out; the flag chooses the overload that also takes this game
        // object.
        if ((kService.data.IsRightToLeft(languageMode) && !ignoreRightToLeft))
        {
            if (_useRTLCache)
            {
                _text = kConverter.TextToRTL(_text, this.gameObject);
            }
            else
            {
                _text = kConverter.TextToRTL(_text);
            }
        }
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.text = _text;
        }
        // The public field holds the converted text, while rawText keeps the input; SetVisible
        // then re-evaluates line visibility, which depends on whether text is empty.
        text = _text;
        SetVisible(visible);
    }
    public override string GetText()
    {
        return text;
    }
    /// <summary>
    /// Labels not loaded from the data file return their displayed text, which may already be
    /// right-to-left converted.
    /// </summary>
    public override string GetRawText()
    {
        if (!(loadFromDataFile))
        {
            return text;
        }
        return rawText;
    }
    public override void SetHint(string _hint)
    {
        hint = _hint;
    }
    public override string GetHint()
    {
        return hint;
    }
    public override bool HasText()
    {
        return !kUtils.StringEmpty(text);
    }
    public override bool HasHint()
    {
        return !kUtils.StringEmpty(hint);
    }
    /// <summary>
    /// Resets the language to primary and clears any selection first. Common and ExtraVisible show
    /// the text; every other mode hides it, and positioning then uses the fixed placeholder
    /// rectangle.
    /// </summary>
    public override void SetMode(TextMode _mode)
    {
        SetLanguageMode(TextLanguageMode.Primary);
        SetSelectedState(TextSelectedState.None);
        if (((_mode == TextMode.Common) || (_mode == TextMode.ExtraVisible)))
        {
            SetHiddenState(TextHiddenState.Visible);
        }
        else
        {
            SetHiddenState(TextHiddenState.Hidden);
        }
        mode = _mode;
    }
    public override TextMode GetMode()
    {
        return mode;
    }
    /// <summary>
    /// Only Primary and Secondary change the flag texture; any other value just stores the mode.
    /// </summary>
    public override void SetLanguageMode(TextLanguageMode _languageMode)
    {
        if ((_languageMode == TextLanguageMode.Primary))
        {
            SetFlagTexture(kData.language.flags.small);
        }
        else
        {
            if ((_languageMode == TextLanguageMode.Secondary))
            {
                SetFlagTexture(kData.secondaryLanguage.flags.small);
            }
        }
        languageMode = _languageMode;
    }
    public override TextLanguageMode GetLanguageMode()
    {
        return languageMode;
    }
    public override UnityEngine.Color GetCurrentTextColor()
    {
        return currentTextColor;
    }
    /// <summary>
    /// The Normal and Wrong frames come from textManager resources, not from this label's
    /// backgroundSelected fields. Calling again with the same state re-attaches, which
    /// UpdateTextures uses to refresh the frame.
    /// </summary>
    public override void SetSelectedState(TextSelectedState state)
    {
        if ((state == TextSelectedState.None))
        {
            DetachSelectionComponent();
            selected = state;
        }
        else
        {
            if ((state == TextSelectedState.Normal))
            {
                AttachSelectionComponent(kService.textManager.text2DResources.backgroundSelectedNormal);
                selected = state;
            }
            else
            {
                if ((state == TextSelectedState.Wrong))
                {
                    AttachSelectionComponent(kService.textManager.text2DResources.backgroundSelectedWrong);
                    selected = state;
                }
            }
        }
        selected = state;
    }
    public override TextSelectedState GetSelectedState()
    {
        return selected;
    }
    /// <summary>
    /// Visible restores the text only as far as the visible field allows; a value other than
    /// Visible or Hidden is ignored.
    /// </summary>
    public override void SetHiddenState(TextHiddenState state)
    {
        if ((state == TextHiddenState.Visible))
        {
            if (((bool)this.guiTextComponent))
            {
                guiTextComponent.enabled = visible;
            }
            hidden = state;
        }
        else
        {
            if ((state == TextHiddenState.Hidden))
            {
                if (((bool)this.guiTextComponent))
                {
                    guiTextComponent.enabled = false;
                }
                hidden = state;
            }
        }
    }
    public override TextHiddenState GetHiddenState()
    {
        return hidden;
    }
    public override void SetActive(bool _active)
    {
        SetActive(_active, false);
    }
    /// <summary>
    /// Activation first runs a full update so position and alpha are current before anything shows.
    /// </summary>
    public override void SetActive(bool _active, bool setImmediately)
    {
        if (_active)
        {
            LateUpdate();
        }
        // The immediate path cancels any running fade and puts the companions back on this
        // object's layer, which UpdateFade may have changed.
        if (setImmediately)
        {
            SetComponentsLayer(this.gameObject.layer);
            fadeProgress = 0;
            alphaFadeFactor = 1f;
            fadeState = Text2DFadeState.None;
            if (_active)
            {
                SetActiveComponents(true);
            }
            else
            {
                SetActiveComponents(false);
            }
        }
        else
        {
            if (_active)
            {
                FadeIn();
            }
            else
            {
                FadeOut();
            }
        }
        // Deactivating also resets the mode, dropping any selection and secondary language; with a
        // fade this happens at the start of the fade-out.
        if (!(_active))
        {
            SetMode(mode);
        }
        UpdateGUIEnabledState();
    }
    /// <summary>
    /// Lines are shown only when the label is visible and has text, so empty labels hide their
    /// lines.
    /// </summary>
    public override void SetVisible(bool _visible, bool withLines)
    {
        visible = _visible;
        lastVisible = _visible;
        if (withLines)
        {
            for (int i = 0; (i < lines.Length); i++)
            {
                if (((bool)this.lines[i]))
                {
                    lines[i].SetVisible(!kUtils.StringEmpty(text) && _visible);
                }
            }
        }
        UpdateGUIEnabledState();
    }
    public override void SetVisible(bool _visible)
    {
        SetVisible(_visible, true);
    }
    public override UnityEngine.GUIText GetGUITextComponent()
    {
        return guiTextComponent;
    }
    public override UnityEngine.GUITexture GetGUIBackgroundComponent()
    {
        return guiBackgroundComponent;
    }
    public override UnityEngine.GUITexture GetGUISelectionComponent()
    {
        return guiSelectionComponent;
    }
    public override UnityEngine.GUITexture GetGUIFlagComponent()
    {
        return guiFlagComponent;
    }
    public override UnityEngine.GUITexture GetGUIHintComponent()
    {
        return guiHintComponent;
    }
    public override UnityEngine.GUITexture GetGUILinkComponent()
    {
        return guiLinkComponent;
    }
    public override void SetFontSize(int _fontSize)
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.fontSize = _fontSize;
        }
        fontSize = _fontSize;
        lastFontSize = _fontSize;
    }
    public override void SetFontStyle(UnityEngine.FontStyle _fontStyle)
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.fontStyle = _fontStyle;
        }
        fontStyle = _fontStyle;
        lastFontStyle = _fontStyle;
    }
    /// <summary>
    /// Percentage of the original size, scaled by skin size. An original of 20 at 150 percent and
    /// skinSize 1 gives 30.
    /// </summary>
    public override void SetRelativeFontSize(int relativeFontSize)
    {
        SetFontSize(Mathf.RoundToInt(((originalFontSize * 0.01f) * relativeFontSize) * kGlobals.skinSize));
    }
    public override int GetOriginalFontSize()
    {
        return originalFontSize;
    }
    public override UnityEngine.Color GetOriginalBackgroundColor()
    {
        return originalBackgroundColor;
    }
    public override UnityEngine.Color GetOriginalTextColor()
    {
        return originalTextColor;
    }
    public override bool GetStoredVisible()
    {
        return originalVisible;
    }
    public override void StoreVisible()
    {
        originalVisible = visible;
    }
    public override bool GetOriginalBackground()
    {
        return originalBackground;
    }
    /// <summary>
    /// Uses the background rectangle while the background shows, otherwise the text rectangle; with
    /// no text component the rectangle is empty.
    /// </summary>
    public override UnityEngine.Rect GetScreenRect()
    {
        if (this.IsBackgroundVisible() && (bool)this.guiBackgroundComponent)
        {
            return guiBackgroundComponent.GetScreenRect();
        }
        else
        {
            if (!(((bool)this.guiTextComponent)))
            {
                return new UnityEngine.Rect(0, 0, 0, 0);
            }
        }
        return guiTextComponent.GetScreenRect();
    }
    /// <summary>
    /// Widens the rectangle for enabled icons. Flag and link extend it to the left by their widths
    /// and the hint to the right. A background at x 100 and width 200, with a 24-pixel flag and
    /// 16-pixel hint, gives x 76 and width 240.
    /// </summary>
    public override UnityEngine.Rect GetScreenRectWithIcons()
    {
        UnityEngine.Rect screenRect_ = new UnityEngine.Rect(0, 0, 0, 0);
        if (this.IsBackgroundVisible() && (bool)this.guiBackgroundComponent)
        {
            screenRect_ = guiBackgroundComponent.GetScreenRect();
        }
        else
        {
            if (((bool)this.guiTextComponent))
            {
                screenRect_ = guiTextComponent.GetScreenRect();
            }
        }
        if (((guiFlagComponent != null) && this.guiFlagComponent.enabled))
        {
            screenRect_ = new UnityEngine.Rect(screenRect_.left - guiFlagComponent.pixelInset.width, screenRect_.top, screenRect_.width + guiFlagComponent.pixelInset.width, screenRect_.height);
        }
        if (((guiLinkComponent != null) && this.guiLinkComponent.enabled))
        {
            screenRect_ = new UnityEngine.Rect(screenRect_.left - guiLinkComponent.pixelInset.width, screenRect_.top, screenRect_.width + guiLinkComponent.pixelInset.width, screenRect_.height);
        }
        if (((guiHintComponent != null) && this.guiHintComponent.enabled))
        {
            screenRect_.width = screenRect_.width + guiHintComponent.pixelInset.width;
        }
        return screenRect_;
    }
    public override UnityEngine.Vector3 GetScreenPosition()
    {
        return screenPosition;
    }
    /// <summary>
    /// The built-in background is chosen again from the current colour and selection. A selected
    /// label uses the grey texture even with a coloured background.
    /// </summary>
    public override void UpdateTextures()
    {
        if (!(((bool)this.backgroundTexture)))
        {
            Texture2D backgroundTexture_ = null;
            if ((kService.textManager.IsBackgroundColored(backgroundColor) && !kService.windowExerciseExport.IsTextSelected(this)))
            {
                backgroundTexture_ = kService.textManager.text2DResources.backgroundColored;
            }
            else
            {
                backgroundTexture_ = kService.textManager.text2DResources.backgroundGrey;
            }
            if (((bool)backgroundTexture_))
            {
                SetBackgroundTexture(backgroundTexture_);
            }
        }
        // Re-applying the stored selection state reattaches the frame with current resource
        // textures.
        SetSelectedState(selected);
        Texture2D hintTexture_ = kService.textManager.text2DResources.hintTexture;
        if ((((bool)hintTexture_) && ((bool)this.guiHintComponent)))
        {
            guiHintComponent.texture = hintTexture_;
            SetPixelInset(guiHintComponent, hintTexture_);
        }
        Texture2D linkTexture_ = kService.textManager.text2DResources.GetLinkTexture();
        if ((((bool)linkTexture_) && ((bool)this.guiLinkComponent)))
        {
            guiLinkComponent.texture = linkTexture_;
            SetPixelInset(guiLinkComponent, linkTexture_);
        }
    }
    public override void UpdateFont()
    {
        SetFont(kSkinManager.skin.fontRegular);
    }
    /// <summary>
    /// The background shows on a visible label if it is enabled, if the mode is not Common, or if
    /// the label is selected.
    /// </summary>
    public override bool IsBackgroundVisible()
    {
        bool isVisible_ = visible;
        if (isVisible_)
        {
            bool showBackground_ = background;
            if (!showBackground_)
            {
                showBackground_ = (mode != TextMode.Common);
            }
            if (!showBackground_)
            {
                showBackground_ = (selected != TextSelectedState.None);
            }
            isVisible_ = showBackground_;
        }
        return isVisible_;
    }
    /// <summary>
    /// Translatable needs the flag, data-file loading, two different language ids and a mode other
    /// than Game; the flag icon and positioning shift depend on it.
    /// </summary>
    public override bool IsTranslatable()
    {
        bool isTranslatable_ = translatable;
        if (isTranslatable_)
        {
            isTranslatable_ = loadFromDataFile;
        }
        if (isTranslatable_)
        {
            isTranslatable_ = kService.data.languageId != kService.data.secondaryLanguageId;
        }
        if (isTranslatable_)
        {
            isTranslatable_ = mode != TextMode.Game;
        }
        return isTranslatable_;
    }
    public override bool IsStuck()
    {
        return isStuck;
    }
    public override void SetExternalStuckHandling(bool _externalStuckHandling)
    {
        externalStuckHandling = _externalStuckHandling;
    }
    /// <summary>
    /// Only used when external stuck handling is on; the position is in screen pixels and the flag
    /// replaces the internally computed one.
    /// </summary>
    public override void SetStuckPosition(UnityEngine.Vector3 _stuckPosition, bool _isStuck)
    {
        stuckScreenPosition = _stuckPosition;
        isStuck = _isStuck;
    }
    /// <summary>
    /// Returns the world point of the last clamped position; it is not cleared when the label stops
    /// being stuck.
    /// </summary>
    public override UnityEngine.Vector3 GetStuckPosition()
    {
        return stuckPosition;
    }
    /// <summary>
    /// Font size becomes a percentage of kGlobals.fontSize times skin size. An original of 20 at
    /// 100 percent and skinSize 1.5 gives 30. Offsets and hint width scale from their originals.
    /// </summary>
    public override void SkinSizeMultiply()
    {
        SetFontSize(Mathf.RoundToInt(((((originalFontSize * 0.01f) * kGlobals.fontSize) * kGlobals.skinSize))));
        hintMaxWidth = originalHintMaxWidth * kGlobals.skinSize;
        fixedOffset.x = originalOffsetX * kGlobals.skinSize;
        fixedOffset.y = originalOffsetY * kGlobals.skinSize;
        // Padding and borders are rescaled only for the built-in background; a custom texture
        // keeps its inspector padding and border.
        if (!((bool)this.backgroundTexture))
        {
            padding.left = Mathf.FloorToInt(originalPadding.left * kGlobals.skinSize);
            padding.right = Mathf.FloorToInt(originalPadding.right * kGlobals.skinSize);
            padding.top = Mathf.FloorToInt(originalPadding.top * kGlobals.skinSize);
            padding.bottom = Mathf.FloorToInt(originalPadding.bottom * kGlobals.skinSize);
            SetBorder(guiBackgroundComponent, new RectSideOffset(Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_LEFT * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_RIGHT * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_TOP * kGlobals.skinSize), Mathf.FloorToInt(kConstants.TEXT2D_BG_BORDER_BOTTOM * kGlobals.skinSize)));
        }
    }
    public override string GetTranslationId()
    {
        return translationId;
    }
    public override void SetTranslationId(string _translationId)
    {
        translationId = _translationId;
    }
    /// <summary>
    /// Must follow SetTranslationId, since hasLink is computed from the id stored at call time.
    /// </summary>
    public override void CheckLinks()
    {
        hasLink = kService.links.HasLink(translationId);
    }
    /// <summary>
    /// Takes effect only when fixedAlignTo is PhysicalScreen; the virtual-screen branch reads
    /// fixedHorzAlign and fixedVertAlign directly.
    /// </summary>
    public override void OverrideFixedPositioning(HorizontalAlign _fixedHorzAlign, VerticalAlign _fixedVertAlign)
    {
        overriddenFixedHorzAlign = _fixedHorzAlign;
        overriddenFixedVertAlign = _fixedVertAlign;
        overrideFixedPositioning = true;
    }
    /// <summary>
    /// Computes the label rectangle, the anchor position and all depths and alphas for the text and
    /// its companions in one pass. The rectangle's x and y are offsets from the anchor centre, so
    /// the background is centred on it.
    /// </summary>
    private void DoPositionAndFadeDistance()
    {
        int i = default(int);
        UnityEngine.Rect screenRect_ = guiTextComponent.GetScreenRect();
        if ((((bool)this.guiTextComponent && (bool)this.guiBackgroundComponent) && (bool)this.currentCamera))
        {
            bool isRightToLeft_ = kService.data.IsRightToLeft(languageMode);
            UnityEngine.Vector3 visibilityOffset_ = (bool)visibilityObject ? visibilityObject.position - this.transform.position : visibilityPoint;
            UnityEngine.Vector3 newPosition_ = default(UnityEngine.Vector3);
            if (this.IsBackgroundVisible())
            {
                // A custom texture adds 13 by 5 pixels plus padding and shifts by the padding
                // difference. A 100 by 20 text with padding 8,8,8,9 becomes 129 by 42 at x -63.5,
                // y -22.5.
                if ((bool)this.backgroundTexture)
                {
                    screenRect_.width = screenRect_.width + (13 + padding.left + padding.right);
                    screenRect_.height = screenRect_.height + (5 + padding.top + padding.bottom);
                    screenRect_.x = 0 - (screenRect_.width * 0.5f) + 1 - padding.left + padding.right;
                    screenRect_.y = 0 - (screenRect_.height * 0.5f) - 0.5f + padding.top - padding.bottom;
                }
                else
                {
                    // The built-in background adds 30 by 23 pixels scaled by skin size, centred
                    // with a one-pixel nudge.
                    screenRect_.width = screenRect_.width + (30f) * kGlobals.skinSize;
                    screenRect_.height = screenRect_.height + (23f) * kGlobals.skinSize;
                    screenRect_.x = 0 - (screenRect_.width * 0.5f) + 1;
                    screenRect_.y = 0 - (screenRect_.height * 0.5f) - 1;
                }
            }
            else
            {
                screenRect_.x = 0 - (screenRect_.width * 0.5f);
                screenRect_.y = 0 - (screenRect_.height * 0.5f);
            }
            // Hidden text replaces the rectangle with a constant placeholder size so the
            // background keeps a fixed shape.
            if ((hidden != TextHiddenState.Visible))
            {
                screenRect_.width = kConstants.TEXTGAME_HIDDEN_TEXT_WIDTH * kGlobals.skinSize;
                screenRect_.height = kConstants.TEXTGAME_HIDDEN_TEXT_HEIGHT * kGlobals.skinSize;
                screenRect_.x = 0 - (screenRect_.width * 0.5f) + 1;
                screenRect_.y = 0 - (screenRect_.height * 0.5f) - 1;
            }
            UnityEngine.Vector2 newScreenPosition_ = default(UnityEngine.Vector2);
            // Fixed labels first compute the rectangle's top-left corner in top-down screen
            // pixels; it is converted to a centre point and flipped below.
            if (@fixed)
            {
                newScreenPosition_ = UnityEngine.Vector2.zero;
                if ((fixedAlignTo == FixedAlignTo.PhysicalScreen))
                {
                    HorizontalAlign overrideHAlign_ = !(overrideFixedPositioning) ? fixedHorzAlign : overriddenFixedHorzAlign;
                    VerticalAlign overrideVAlign_ = !(overrideFixedPositioning) ? fixedVertAlign : overriddenFixedVertAlign;
                    // Horizontal None follows reading direction: left-aligned in left-to-right
                    // languages and right-aligned in right-to-left ones.
                    if (((overrideHAlign_ == HorizontalAlign.Left) || overrideHAlign_ == HorizontalAlign.None && !kService.data.IsRightToLeft()))
                    {
                        newScreenPosition_.x = fixedOffset.x;
                    }
                    else
                    {
                        if ((overrideHAlign_ == HorizontalAlign.Center))
                        {
                            newScreenPosition_.x = (UnityEngine.Screen.width * 0.5f) - (screenRect_.width * 0.5f);
                        }
                        else
                        {
                            if (overrideHAlign_ == HorizontalAlign.Right || overrideHAlign_ == HorizontalAlign.None && kService.data.IsRightToLeft())
                            {
                                newScreenPosition_.x = (UnityEngine.Screen.width - (screenRect_.width + fixedOffset.x));
                            }
                        }
                    }
                    // With an override to Bottom the label sits fixedOffset.y above the bottom
                    // edge; otherwise Top and None measure from the top.
                    if (overrideFixedPositioning && (overrideVAlign_ == VerticalAlign.Bottom))
                    {
                        newScreenPosition_.y = (UnityEngine.Screen.height - (screenRect_.height + fixedOffset.y));
                    }
                    else
                    {
                        if (overrideVAlign_ == VerticalAlign.Top || (overrideVAlign_ == VerticalAlign.None))
                        {
                            newScreenPosition_.y = fixedOffset.y;
                        }
                        else
                        {
                            if ((overrideVAlign_ == VerticalAlign.Center))
                            {
                                newScreenPosition_.y = (UnityEngine.Screen.height * 0.5f) - (screenRect_.height * 0.5f);
                            }
                            else
                            {
                                if ((overrideVAlign_ == VerticalAlign.Bottom))
                                {
                                    newScreenPosition_.y = (UnityEngine.Screen.height - (screenRect_.height + fixedOffset.y));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Virtual-screen alignment goes through the kScreen.rect helpers, with offsets
                    // and sizes floored to whole pixels.
                    if (fixedHorzAlign == HorizontalAlign.Left || fixedHorzAlign == HorizontalAlign.None && !kService.data.IsRightToLeft())
                    {
                        newScreenPosition_.x = kScreen.rect.Left(Mathf.FloorToInt(fixedOffset.x));
                    }
                    else
                    {
                        if ((fixedHorzAlign == HorizontalAlign.Center))
                        {
                            newScreenPosition_.x = kScreen.rect.HorzCenter(Mathf.FloorToInt(screenRect_.width));
                        }
                        else
                        {
                            if (fixedHorzAlign == HorizontalAlign.Right || fixedHorzAlign == HorizontalAlign.None && kService.data.IsRightToLeft())
                            {
                                newScreenPosition_.x = kScreen.rect.Right(Mathf.FloorToInt(screenRect_.width + fixedOffset.x));
                            }
                        }
                    }
                    if (fixedVertAlign == VerticalAlign.Top || (fixedVertAlign == VerticalAlign.None))
                    {
                        newScreenPosition_.y = kScreen.rect.Top(Mathf.FloorToInt(fixedOffset.y));
                    }
                    else
                    {
                        if ((fixedVertAlign == VerticalAlign.Center))
                        {
                            newScreenPosition_.y = kScreen.rect.VertCenter(Mathf.FloorToInt(screenRect_.height));
                        }
                        else
                        {
                            if ((fixedVertAlign == VerticalAlign.Bottom))
                            {
                                newScreenPosition_.y = kScreen.rect.Bottom(Mathf.FloorToInt(screenRect_.height + fixedOffset.y));
                            }
                        }
                    }
                }
                // signFixed_ moves the label away from the side where the flag or hint sits. The
                // flag width plus 15 applies at the leading edge when translatable, and the
                // negated hint width plus 15 at the trailing edge. Right-to-left mirrors the
                // sides; lineFixed_ stays 0.
                float signFixed_ = 0;
                float lineFixed_ = 0;
                if (isRightToLeft_)
                {
                    if (this.IsTranslatable() && (fixedHorzAlign == HorizontalAlign.Right || (fixedHorzAlign == HorizontalAlign.None)))
                    {
                        signFixed_ = guiFlagComponent.pixelInset.width + 15f;
                    }
                    else
                    {
                        if (this.HasHint() && (fixedHorzAlign == HorizontalAlign.Left))
                        {
                            signFixed_ = -(guiHintComponent.pixelInset.width + 15f);
                        }
                    }
                    // Subtracting the rectangle offset turns the corner into the centre, and
                    // Screen.height minus y flips to bottom-up coordinates. Corner x 10 with
                    // rectangle x -63.5 gives a centre at 73.5 before the sign shift.
                    newPosition_ = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector3(newScreenPosition_.x - screenRect_.x - signFixed_, UnityEngine.Screen.height - (newScreenPosition_.y - screenRect_.y + lineFixed_), 0));
                }
                else
                {
                    if (this.IsTranslatable() && (fixedHorzAlign == HorizontalAlign.Left || (fixedHorzAlign == HorizontalAlign.None)))
                    {
                        signFixed_ = guiFlagComponent.pixelInset.width + 15f;
                    }
                    else
                    {
                        if (this.HasHint() && (fixedHorzAlign == HorizontalAlign.Right))
                        {
                            signFixed_ = -(guiHintComponent.pixelInset.width + 15f);
                        }
                    }
                    newPosition_ = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector3(newScreenPosition_.x - screenRect_.x + signFixed_, UnityEngine.Screen.height - (newScreenPosition_.y - screenRect_.y + lineFixed_), 0));
                }
            }
            else
            {
                // Non-fixed labels project their world position; the viewport z is positive only
                // in front of the camera, which the alpha step uses.
                newPosition_ = this.currentCamera.GetComponent<UnityEngine.Camera>().WorldToViewportPoint(this.transform.position);
            }
            screenPosition = this.currentCamera.GetComponent<UnityEngine.Camera>().ViewportToScreenPoint(newPosition_);
            UnityEngine.Vector2 stuckOverRun_;
            UnityEngine.Vector3 screenPosition_;
            UnityEngine.Vector3 oldScreenPosition_;
            float minXStuck_;
            float maxXStuck_;
            float minYStuck_;
            float maxYStuck_;
            // Stuck clamping applies only to non-fixed labels with a first line, and internally
            // only without external handling. The horizontal limits include margins, half the
            // rectangle and an enabled link icon.
            if (((stuck && (lines.Length > 0) && (bool)this.lines[0]) && !@fixed))
            {
                if (!(this.externalStuckHandling))
                {
                    stuckOverRun_ = new UnityEngine.Vector2(0, 0);
                    screenPosition_ = screenPosition;
                    oldScreenPosition_ = this.currentCamera.GetComponent<UnityEngine.Camera>().WorldToScreenPoint(kUtils.AveragePosition(lines));
                    minXStuck_ = kScreen.rect.left + (stuckMargins.left * kGlobals.skinSize) + (screenRect_.width * 0.5f) + (((guiLinkComponent == null || !(this.guiLinkComponent.enabled)) ? 0 : guiLinkComponent.pixelInset.width));
                    maxXStuck_ = kScreen.rect.right - (stuckMargins.right * kGlobals.skinSize) - (screenRect_.width * 0.5f) - (((guiLinkComponent == null || !(this.guiLinkComponent.enabled)) ? 0 : guiLinkComponent.pixelInset.width));
                    isStuck = false;
                    // When clamped, y slides toward the lines' average screen point by the
                    // over-run fraction. A label at x -50 with a limit of 100 and the lines at x
                    // 300 gives (50+100)/(50+300) ≈ 0.43 of the way.
                    if ((screenPosition.x < minXStuck_))
                    {
                        screenPosition.x = minXStuck_;
                        stuckOverRun_.x = (-screenPosition_.x + minXStuck_) / (-screenPosition_.x + oldScreenPosition_.x);
                        screenPosition.y = Mathf.Lerp(screenPosition.y, oldScreenPosition_.y, stuckOverRun_.x);
                        screenPosition_ = screenPosition;
                        isStuck = true;
                    }
                    else
                    {
                        if ((screenPosition.x > maxXStuck_))
                        {
                            screenPosition.x = maxXStuck_;
                            stuckOverRun_.x = (screenPosition_.x - maxXStuck_) / (screenPosition_.x - oldScreenPosition_.x);
                            screenPosition.y = Mathf.Lerp(screenPosition.y, oldScreenPosition_.y, stuckOverRun_.x);
                            screenPosition_ = screenPosition;
                            isStuck = true;
                        }
                    }
                    // Vertical limits are built in top-down terms and flipped with
                    // kUtils.ReverseY; the same over-run interpolation then moves x toward the
                    // lines' point.
                    minYStuck_ = kUtils.ReverseY(kScreen.rect.top + stuckMargins.top + (screenRect_.height * 0.5f));
                    maxYStuck_ = kUtils.ReverseY(kScreen.rect.bottom - stuckMargins.bottom - (screenRect_.height * 0.5f));
                    if ((screenPosition.y > minYStuck_))
                    {
                        screenPosition.y = minYStuck_;
                        stuckOverRun_.y = (-screenPosition_.y + minYStuck_) / (-screenPosition_.y + oldScreenPosition_.y);
                        screenPosition.x = Mathf.Lerp(screenPosition.x, oldScreenPosition_.x, stuckOverRun_.y);
                        isStuck = true;
                    }
                    else
                    {
                        if ((screenPosition.y < maxYStuck_))
                        {
                            screenPosition.y = maxYStuck_;
                            stuckOverRun_.y = (screenPosition_.y - maxYStuck_) / (screenPosition_.y - oldScreenPosition_.y);
                            screenPosition.x = Mathf.Lerp(screenPosition.x, oldScreenPosition_.x, stuckOverRun_.y);
                            isStuck = true;
                        }
                    }
                    // The clamped position is converted back to a world point so GetStuckPosition
                    // can report it.
                    if (this.isStuck)
                    {
                        newPosition_ = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(screenPosition);
                        stuckPosition = this.currentCamera.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(newPosition_);
                    }
                }
                // External handling overrides the position only while SetStuckPosition has marked
                // the label stuck.
                if ((externalStuckHandling && isStuck))
                {
                    screenPosition = stuckScreenPosition;
                    newPosition_ = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(stuckScreenPosition);
                    stuckPosition = this.currentCamera.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(newPosition_);
                }
            }
            // Text, background, selection and hint share the viewport anchor; background and
            // selection take the computed rectangle as their inset.
            guiTextComponent.transform.position = newPosition_;
            guiBackgroundComponent.transform.position = newPosition_;
            guiBackgroundComponent.pixelInset = screenRect_;
            if ((bool)this.guiSelectionComponent)
            {
                guiSelectionComponent.transform.position = newPosition_;
                guiSelectionComponent.pixelInset = screenRect_;
            }
            guiHintComponent.transform.position = newPosition_;
            // Icons sit 2 skin-scaled pixels below the centre, beside the rectangle or the
            // placeholder width. Left-to-right puts the flag and link left and the hint right;
            // right-to-left mirrors them. The flag moves past the link by 1.2 link widths when a
            // link exists.
            if (isRightToLeft_)
            {
                guiFlagComponent.transform.position = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector2(screenPosition.x + ((screenRect_.width * 0.5f) + ((!(hasLink) ? 0 : guiLinkComponent.pixelInset.width * 1.2f)) + (guiFlagComponent.pixelInset.width * 0.5f)), screenPosition.y - (2 * kGlobals.skinSize)));
                guiHintComponent.transform.position = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector2(screenPosition.x - (((hidden != TextHiddenState.Hidden) ? screenRect_.width : kConstants.TEXTGAME_HIDDEN_TEXT_WIDTH * kGlobals.skinSize) * 0.5f + (guiHintComponent.pixelInset.width * 0.5f + 4 * kGlobals.skinSize)), screenPosition.y - (2 * kGlobals.skinSize)));
                guiLinkComponent.transform.position = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector2(screenPosition.x + (((hidden != TextHiddenState.Hidden) ? screenRect_.width : kConstants.TEXTGAME_HIDDEN_TEXT_WIDTH * kGlobals.skinSize) * 0.5f + guiLinkComponent.pixelInset.width * ((!(this.background) && selected == TextSelectedState.None) ? 0.75f : 0.5f)), screenPosition.y - (2 * kGlobals.skinSize)));
            }
            else
            {
                guiFlagComponent.transform.position = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector2(screenPosition.x - ((screenRect_.width * 0.5f) + ((!(hasLink) ? 0 : guiLinkComponent.pixelInset.width * 1.2f)) + (guiFlagComponent.pixelInset.width * 0.5f)), screenPosition.y - (2 * kGlobals.skinSize)));
                guiHintComponent.transform.position = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector2(screenPosition.x + (((hidden != TextHiddenState.Hidden) ? screenRect_.width : kConstants.TEXTGAME_HIDDEN_TEXT_WIDTH * kGlobals.skinSize) * 0.5f + (guiHintComponent.pixelInset.width - 4 * kGlobals.skinSize)), screenPosition.y - (2 * kGlobals.skinSize)));
                guiLinkComponent.transform.position = this.currentCamera.GetComponent<UnityEngine.Camera>().ScreenToViewportPoint(new UnityEngine.Vector2(screenPosition.x - (((hidden != TextHiddenState.Hidden) ? screenRect_.width : kConstants.TEXTGAME_HIDDEN_TEXT_WIDTH * kGlobals.skinSize) * 0.5f + guiLinkComponent.pixelInset.width * ((!(this.background) && selected == TextSelectedState.None) ? 0.75f : 0.5f)), screenPosition.y - (2 * kGlobals.skinSize)));
            }
            // The camera distance becomes a negative z depth below; fixed labels use a tiny
            // constant and skip the distance fades.
            float wantedDistance_ = !(@fixed) ? UnityEngine.Vector3.Distance(this.transform.position, this.currentCamera.transform.position) : 0.0001f;
            float visibilityPointDistance_ = UnityEngine.Vector3.Distance(this.transform.position + visibilityOffset_, this.currentCamera.transform.position);
            float lineDistance_ = UnityEngine.Vector3.Distance(this.transform.position, this.transform.position + visibilityOffset_);
            if (updateMaxVisibleAngle)
            {
                // The cone is the field of view scaled by the aspect ratio: 60 degrees at 1920 by
                // 1080 gives about 106.7.
                maxVisibleAngle = this.currentCamera.camera.fieldOfView * ((Screen.width + (float)(0)) / UnityEngine.Screen.height);
            }
            // The widest angle of the label or any active line is used, so the label hides when
            // any of them leaves the cone.
            angleToCamera = UnityEngine.Vector3.Angle(this.currentCamera.transform.forward, this.transform.position - this.currentCamera.transform.position);
            for (i = 0; (i < lines.Length); ++i)
            {
                if ((((lines[i] != null) && this.lines[i].gameObject.activeInHierarchy)))
                {
                    angleToCamera = Mathf.Max(angleToCamera, UnityEngine.Vector3.Angle(this.currentCamera.transform.forward, this.lines[i].transform.position - this.currentCamera.transform.position));
                }
            }
            visibilityPointDistance_ = visibilityPointDistance_ + visibilityOffset;
            // Depths are offsets from the same base: background 0.001 behind the text, selection
            // 0.001 in front, and icons 0.0001 in front. The stacking stays fixed while nearer
            // labels get larger z.
            tempVec3 = this.guiTextComponent.transform.localPosition;
            tempVec3.z = -wantedDistance_;
            guiTextComponent.transform.localPosition = tempVec3;
            tempVec3 = this.guiBackgroundComponent.transform.localPosition;
            tempVec3.z = (-wantedDistance_ - 0.001f);
            guiBackgroundComponent.transform.localPosition = tempVec3;
            if ((bool)this.guiSelectionComponent)
            {
                tempVec3 = this.guiSelectionComponent.transform.localPosition;
                tempVec3.z = (-wantedDistance_ + 0.001f);
                guiSelectionComponent.transform.localPosition = tempVec3;
            }
            tempVec3 = this.guiFlagComponent.transform.localPosition;
            tempVec3.z = (-wantedDistance_ + 0.0001f);
            guiFlagComponent.transform.localPosition = tempVec3;
            tempVec3 = this.guiHintComponent.transform.localPosition;
            tempVec3.z = (-wantedDistance_ + 0.0001f);
            guiHintComponent.transform.localPosition = tempVec3;
            tempVec3 = this.guiLinkComponent.transform.localPosition;
            tempVec3.z = (-wantedDistance_ + 0.0001f);
            guiLinkComponent.transform.localPosition = tempVec3;
            currentTextColor = textColor;
            UnityEngine.Color currentBackgroundColor_ = backgroundColor;
            float fadeDistanceEdgeModifier_ = 1f;
            if (@fixed)
            {
                currentTextColor.a = textColor.a;
                currentBackgroundColor_.a = backgroundColor.a;
            }
            else
            {
                // Non-fixed labels behind the camera or outside the viewing cone become fully
                // transparent.
                if ((((newPosition_.z <= 0) || (angleToCamera > maxVisibleAngle))))
                {
                    currentTextColor.a = 0;
                    currentBackgroundColor_.a = 0;
                }
                else
                {
                    // Full alpha up to the line length short of the visibility point and zero
                    // beyond it; in between alpha rises linearly by fadeSpeed. With line length 2,
                    // point distance 10 and fadeSpeed 4, a distance of 9.9 gives 0.2.
                    if ((wantedDistance_ <= visibilityPointDistance_ - lineDistance_))
                    {
                        currentTextColor.a = textColor.a;
                        currentBackgroundColor_.a = backgroundColor.a;
                    }
                    else
                    {
                        if ((wantedDistance_ >= visibilityPointDistance_))
                        {
                            currentTextColor.a = 0;
                            currentBackgroundColor_.a = 0;
                        }
                        else
                        {
                            currentTextColor.a = Mathf.Clamp(textColor.a / (float)(lineDistance_) * (float)((visibilityPointDistance_ - wantedDistance_)) * fadeSpeed, 0, textColor.a);
                            currentBackgroundColor_.a = Mathf.Clamp(backgroundColor.a / (float)(lineDistance_) * (float)((visibilityPointDistance_ - wantedDistance_)) * fadeSpeed, 0, backgroundColor.a);
                        }
                    }
                    // The inner fade band spans 20 percent of inner beyond it and the outer band
                    // 40 percent of outer inside it. With inner 5, distance 5.5 halves alpha; with
                    // outer 10, distance 9 quarters it.
                    if (((fadeDistance.inner > 0) || (fadeDistance.outer > 0)))
                    {
                        float innerDistance_ = fadeDistance.inner * 0.2f;
                        float outerDistance_ = fadeDistance.outer * 0.4f;
                        if (((fadeDistance.outer > 0) && wantedDistance_ > fadeDistance.outer) || (fadeDistance.inner > 0) && wantedDistance_ < fadeDistance.inner)
                        {
                            currentTextColor.a = 0;
                            currentBackgroundColor_.a = 0;
                        }
                        else
                        {
                            if ((((wantedDistance_ > fadeDistance.inner) && wantedDistance_ < fadeDistance.inner + innerDistance_) && (fadeDistance.inner > 0)))
                            {
                                currentTextColor.a = currentTextColor.a / innerDistance_ * (wantedDistance_ - fadeDistance.inner);
                                currentBackgroundColor_.a = currentBackgroundColor_.a / innerDistance_ * (wantedDistance_ - fadeDistance.inner);
                            }
                            else
                            {
                                if ((((wantedDistance_ < fadeDistance.outer) && wantedDistance_ > fadeDistance.outer - outerDistance_) && (fadeDistance.outer > 0)))
                                {
                                    currentTextColor.a = currentTextColor.a / outerDistance_ * (fadeDistance.outer - wantedDistance_);
                                    currentBackgroundColor_.a = currentBackgroundColor_.a / outerDistance_ * (fadeDistance.outer - wantedDistance_);
                                }
                            }
                        }
                    }
                    // Edge distances are measured left, right, top and bottom; the nearest below
                    // the threshold is normalised between 0 and the threshold into a multiplier.
                    if (hideOnEdges)
                    {
                        float[] distances_ = new float[0];
                        distances_ = ((float[])(RuntimeServices.AddArrays(typeof(float), distances_, new float[]{screenPosition.x})));
                        distances_ = ((float[])(RuntimeServices.AddArrays(typeof(float), distances_, new float[]{UnityEngine.Screen.width - screenPosition.x})));
                        distances_ = ((float[])(RuntimeServices.AddArrays(typeof(float), distances_, new float[]{UnityEngine.Screen.height - screenPosition.y})));
                        distances_ = ((float[])(RuntimeServices.AddArrays(typeof(float), distances_, new float[]{screenPosition.y})));
                        float nearestEdge_ = kUtils.GetMinimumValue(distances_);
                        if ((nearestEdge_ < kConstants.TEXT2D_EDGE_DISTANCE_THRESHOLD))
                        {
                            fadeDistanceEdgeModifier_ = kUtils.NormalizeMinMax(nearestEdge_, 0, kConstants.TEXT2D_EDGE_DISTANCE_THRESHOLD);
                        }
                    }
                }
            }
            currentTextColor.a = currentTextColor.a * fadeDistanceEdgeModifier_;
            currentBackgroundColor_.a = currentBackgroundColor_.a * fadeDistanceEdgeModifier_;
            // A stuck label also takes the over-run alpha reported by its first line.
            if (((stuck && (lines.Length > 0) && (bool)this.lines[0]) && !@fixed))
            {
                currentTextColor.a = currentTextColor.a * lines[0].GetStuckOverRunAlpha();
                currentBackgroundColor_.a = currentBackgroundColor_.a * lines[0].GetStuckOverRunAlpha();
            }
            currentTextColor.a = currentTextColor.a * alphaFadeFactor;
            currentBackgroundColor_.a = currentBackgroundColor_.a * alphaFadeFactor;
            SetTextColor(currentTextColor);
            SetBackgroundColor(currentBackgroundColor_);
            // Lines get the full text alpha, while selection and icons get half of it, matching
            // the halved icon colours.
            SetLinesAlpha(currentTextColor.a);
            SetSelectionAlpha(currentTextColor.a * 0.5f);
            SetFlagAlpha(currentTextColor.a * 0.5f);
            SetHintAlpha(currentTextColor.a * 0.5f);
            SetLinkAlpha(currentTextColor.a * 0.5f);
            isFaded = currentTextColor.a <= 0.001f;
        }
    }
    /// <summary>
    /// Instantiates the text prefab, names it after this object, copies the text settings and
    /// leaves it disabled for UpdateGUIEnabledState; a missing prefab or component is logged as an
    /// error.
    /// </summary>
    private void CreateGUIText()
    {
        UnityEngine.GameObject component_ = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)Resources.Load(kConstants.TEXT2D_PREFAB_TEXT, typeof(UnityEngine.GameObject)));
        if (((bool)component_))
        {
            component_.name = kConstants.TEXT2D_OBJECT_TEXT + " (" + this.gameObject.name + ")";
            component_.layer = this.gameObject.layer;
            kService.temporary.Attach(component_, this.gameObject.name);
            guiTextComponent = component_.GetComponent<UnityEngine.GUIText>();
            guiTextComponent.text = text;
            guiTextComponent.alignment = alignment;
            guiTextComponent.fontSize = fontSize;
            guiTextComponent.fontStyle = fontStyle;
            guiTextComponent.lineSpacing = lineSpacing;
            guiTextComponent.enabled = false;
        }
        if (!(((bool)component_)) || !(((bool)this.guiTextComponent)))
        {
            UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT2D_TEXT_CREATE_FAILED, this);
        }
    }
    /// <summary>
    /// Same pattern for the background; its texture and border are assigned later by Start.
    /// </summary>
    private void CreateGUIBackground()
    {
        UnityEngine.GameObject component_ = null;
        component_ = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)Resources.Load(kConstants.TEXT2D_PREFAB_BACKGROUND, typeof(UnityEngine.GameObject)));
        if (((bool)component_))
        {
            component_.name = kConstants.TEXT2D_OBJECT_BACKGROUND + " (" + this.gameObject.name + ")";
            component_.layer = this.gameObject.layer;
            kService.temporary.Attach(component_, this.gameObject.name);
            guiBackgroundComponent = component_.GetComponent<UnityEngine.GUITexture>();
            guiBackgroundComponent.enabled = false;
        }
        if (!(((bool)component_)) || !(((bool)this.guiBackgroundComponent)))
        {
            UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT2D_BACKGROUND_CREATE_FAILED, this);
        }
    }
    /// <summary>
    /// Same pattern for the flag; SetLanguageMode gives it a texture.
    /// </summary>
    private void CreateGUIFlag()
    {
        UnityEngine.GameObject component_ = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)Resources.Load(kConstants.TEXT2D_PREFAB_FLAG, typeof(UnityEngine.GameObject)));
        if (((bool)component_))
        {
            component_.name = kConstants.TEXT2D_OBJECT_FLAG + " (" + this.gameObject.name + ")";
            component_.layer = this.gameObject.layer;
            kService.temporary.Attach(component_, this.gameObject.name);
            guiFlagComponent = component_.GetComponent<UnityEngine.GUITexture>();
            guiFlagComponent.enabled = false;
        }
        if (!(((bool)component_)) || !(((bool)this.guiFlagComponent)))
        {
            UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT2D_FLAG_CREATE_FAILED, this);
        }
    }
    /// <summary>
    /// Same pattern for the hint icon; UpdateTextures gives it a texture.
    /// </summary>
    private void CreateGUIHint()
    {
        UnityEngine.GameObject component_ = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)Resources.Load(kConstants.TEXT2D_PREFAB_HINT, typeof(UnityEngine.GameObject)));
        if (((bool)component_))
        {
            component_.name = kConstants.TEXT2D_OBJECT_HINT + " (" + this.gameObject.name + ")";
            component_.layer = this.gameObject.layer;
            kService.temporary.Attach(component_, this.gameObject.name);
            guiHintComponent = component_.GetComponent<UnityEngine.GUITexture>();
            guiHintComponent.enabled = false;
        }
        if (!(((bool)component_)) || !(((bool)this.guiHintComponent)))
        {
            UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT2D_HINT_CREATE_FAILED, this);
        }
    }
    /// <summary>
    /// Same pattern for the link icon, without an error log on failure.
    /// </summary>
    private void CreateGUILink()
    {
        UnityEngine.GameObject component_ = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)Resources.Load(kConstants.TEXT2D_PREFAB_LINK, typeof(UnityEngine.GameObject)));
        if (((bool)component_))
        {
            component_.name = kConstants.TEXT2D_OBJECT_LINK + " (" + this.gameObject.name + ")";
            component_.layer = this.gameObject.layer;
            kService.temporary.Attach(component_, this.gameObject.name);
            guiLinkComponent = component_.GetComponent<UnityEngine.GUITexture>();
            guiLinkComponent.enabled = false;
        }
    }
    /// <summary>
    /// Derives each companion's enabled flag from the label state, its own active state and the
    /// faded flag. The hint also checks the animated-camera rule, and the link needs hasLink plus
    /// the global link and related visibility.
    /// </summary>
    private void UpdateGUIEnabledState()
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.enabled = visible && guiTextComponent.gameObject.activeInHierarchy && hidden == TextHiddenState.Visible && !isFaded;
        }
        if (((bool)this.guiBackgroundComponent))
        {
            guiBackgroundComponent.enabled = IsBackgroundVisible() && guiBackgroundComponent.gameObject.activeInHierarchy && !isFaded;
        }
        if (((bool)this.guiSelectionComponent))
        {
            guiSelectionComponent.enabled = IsBackgroundVisible() && guiSelectionComponent.gameObject.activeInHierarchy && !isFaded;
        }
        if (((bool)this.guiFlagComponent))
        {
            guiFlagComponent.enabled = visible && IsTranslatable() && guiFlagComponent.gameObject.activeInHierarchy && !isFaded;
        }
        if (((bool)this.guiHintComponent))
        {
            guiHintComponent.enabled = visible && HasHint() && guiHintComponent.gameObject.activeInHierarchy && !isFaded && IsHintShowingAtCurrentCamera();
        }
        if (((bool)this.guiLinkComponent))
        {
            guiLinkComponent.enabled = visible && hasLink && kService.links.GetVisible() && guiLinkComponent.gameObject.activeInHierarchy && !isFaded && kGlobals.relatedVisible;
        }
    }
    /// <summary>
    /// Only activates or deactivates the icon objects; their enabled flags still come from
    /// UpdateGUIEnabledState, whose active check keeps deactivated ones off.
    /// </summary>
    public override void SetNonTextComponentsVisible(bool _state)
    {
        if (((bool)this.guiFlagComponent))
        {
            guiFlagComponent.gameObject.SetActive(_state);
        }
        if (((bool)this.guiHintComponent))
        {
            guiHintComponent.gameObject.SetActive(_state);
        }
        if (((bool)this.guiLinkComponent))
        {
            guiLinkComponent.gameObject.SetActive(_state);
        }
    }
    /// <summary>
    /// A null texture clears the background but keeps the previous inset.
    /// </summary>
    public override void SetBackgroundTexture(Texture2D texture)
    {
        if (((bool)this.guiBackgroundComponent))
        {
            guiBackgroundComponent.texture = texture;
            if (((bool)texture))
            {
                SetPixelInset(guiBackgroundComponent, texture);
            }
        }
    }
    /// <summary>
    /// Restores the custom texture from Start, or the built-in colored or grey texture chosen
    /// there.
    /// </summary>
    public override void ResetBackgroundTexture()
    {
        UnityEngine.Texture textureToSet_ = originalBackgroundTexture;
        if (textureToSet_ == null)
        {
            if (originalBackgroundTextureColored)
            {
                textureToSet_ = kService.textManager.text2DResources.backgroundColored;
            }
            else
            {
                textureToSet_ = kService.textManager.text2DResources.backgroundGrey;
            }
        }
        if (((bool)this.guiBackgroundComponent))
        {
            guiBackgroundComponent.texture = textureToSet_;
            if (((bool)textureToSet_))
            {
                SetPixelInset(guiBackgroundComponent, (UnityEngine.Texture2D)textureToSet_);
            }
        }
    }
    public override void SetTextColor(UnityEngine.Color color)
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.material.color = color;
        }
    }
    public override void SetBackgroundColor(UnityEngine.Color color)
    {
        if (((bool)this.guiBackgroundComponent))
        {
            guiBackgroundComponent.color = color;
        }
    }
    /// <summary>
    /// Division by 2 halves every channel, alpha included.
    /// </summary>
    private void SetHintColor(UnityEngine.Color color)
    {
        if (((bool)this.guiHintComponent))
        {
            guiHintComponent.color = color / 2f;
        }
    }
    /// <summary>
    /// Multiplies every channel by 0.5, alpha included.
    /// </summary>
    private void SetLinkColor(UnityEngine.Color color)
    {
        if (((bool)this.guiLinkComponent))
        {
            guiLinkComponent.color = color * 0.5f;
        }
    }
    /// <summary>
    /// Sets both line and symbol alpha on each line present.
    /// </summary>
    private void SetLinesAlpha(float alpha)
    {
        for (int i = 0; (i < lines.Length); i++)
        {
            if (((bool)this.lines[i]))
            {
                lines[i].SetLineAlpha(alpha);
                lines[i].SetSymbolsAlpha(alpha);
            }
        }
    }
    private void SetSelectionAlpha(float alpha)
    {
        if (((bool)this.guiSelectionComponent))
        {
            tempColor = guiSelectionComponent.color;
            tempColor.a = alpha;
            guiSelectionComponent.color = tempColor;
        }
    }
    private void SetFlagAlpha(float alpha)
    {
        if (((bool)this.guiFlagComponent))
        {
            tempColor = guiFlagComponent.color;
            tempColor.a = alpha;
            guiFlagComponent.color = tempColor;
        }
    }
    private void SetHintAlpha(float alpha)
    {
        if (((bool)this.guiHintComponent))
        {
            tempColor = guiHintComponent.color;
            tempColor.a = alpha;
            guiHintComponent.color = tempColor;
        }
    }
    private void SetLinkAlpha(float alpha)
    {
        if (((bool)this.guiLinkComponent))
        {
            tempColor = guiLinkComponent.color;
            tempColor.a = alpha;
            guiLinkComponent.color = tempColor;
        }
    }
    private void SetAlignment(UnityEngine.TextAlignment _alignment)
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.alignment = _alignment;
        }
        alignment = _alignment;
        lastAlignment = _alignment;
    }
    private void SetLineSpacing(float _lineSpacing)
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.lineSpacing = _lineSpacing;
        }
        lineSpacing = _lineSpacing;
        lastLineSpacing = _lineSpacing;
    }
    private void SetFlagTexture(UnityEngine.Texture2D texture)
    {
        if ((bool)this.guiFlagComponent && (bool)(texture))
        {
            guiFlagComponent.texture = texture;
            SetPixelInset(guiFlagComponent, texture);
        }
    }
    /// <summary>
    /// Centres the inset on the anchor with integer halves: a 25 by 16 texture gives an inset at
    /// -12, -8.
    /// </summary>
    private void SetPixelInset(UnityEngine.GUITexture _guiTexture, UnityEngine.Texture2D texture)
    {
        if (((bool)_guiTexture && (bool)texture))
        {
            _guiTexture.pixelInset = new UnityEngine.Rect(-(((texture).width / 2)), -(((texture).height / 2)), (texture).width, (texture).height);
        }
    }
    /// <summary>
    /// With the built-in background, equal borders shrink in proportion for fonts below 15
    /// skin-scaled pixels. Font 12 at skinSize 1 gives factor 0.8, so a 10-pixel border becomes 8.
    /// </summary>
    private void SetBorder(UnityEngine.GUITexture _guiTexture, RectSideOffset border)
    {
        float borderNormalization_ = 1f;
        if (((!(backgroundTexture) && (border.left == border.right) && (border.left == border.top) && (border.left == border.bottom) && !(fontSize >= (15f) * kGlobals.skinSize))))
        {
            borderNormalization_ = fontSize * 1f / ((15f) * kGlobals.skinSize);
        }
        if (((bool)_guiTexture))
        {
            _guiTexture.border = new UnityEngine.RectOffset(Mathf.FloorToInt(border.left * borderNormalization_), Mathf.FloorToInt(border.right * borderNormalization_), Mathf.FloorToInt(border.top * borderNormalization_), Mathf.FloorToInt(border.bottom * borderNormalization_));
        }
    }
    /// <summary>
    /// Material and font are replaced together so the text colour, which is set on the material,
    /// applies to the new font.
    /// </summary>
    private void SetFont(UnityEngine.Font _font)
    {
        if ((bool)this.guiTextComponent && (bool)_font)
        {
            guiTextComponent.font = _font;
            guiTextComponent.material = _font.material;
        }
    }
    /// <summary>
    /// Hides the hint only on cameras flagged Animated, and only when hintShowWhenAnimated is
    /// false; without a current camera the hint is allowed.
    /// </summary>
    private bool IsHintShowingAtCurrentCamera()
    {
        bool showHint_ = true;
        kCameraControl currentCamera_ = kService.cameraManager.GetCurrentCamera();
        if (((bool)currentCamera_ && currentCamera_.HasFlag(CameraFlag.Animated) && !(hintShowWhenAnimated)))
        {
            showHint_ = false;
        }
        return showHint_;
    }
    /// <summary>
    /// Repeated calls while already fading out do nothing. The factor runs from the text's current
    /// material alpha to 0, so a text at alpha 0.6 fades from 0.6.
    /// </summary>
    private void FadeOut()
    {
        if ((fadeState != Text2DFadeState.FadingOut))
        {
            fadeProgress = 0;
            if (((bool)this.guiTextComponent))
            {
                fadeAlphaFrom = guiTextComponent.material.color.a;
            }
            fadeAlphaTo = 0;
            fadeState = Text2DFadeState.FadingOut;
            alphaFadeFactor = 1f;
            DoPositionAndFadeDistance();
        }
    }
    /// <summary>
    /// Starts from a factor of 0, applies it at once and activates the companions, so the label
    /// appears transparent and brightens.
    /// </summary>
    private void FadeIn()
    {
        if ((fadeState != Text2DFadeState.FadingIn))
        {
            fadeProgress = 0;
            fadeAlphaFrom = 0;
            fadeAlphaTo = 1f;
            fadeState = Text2DFadeState.FadingIn;
            alphaFadeFactor = 0;
            DoPositionAndFadeDistance();
            SetActiveComponents(true);
        }
    }
    /// <summary>
    /// Toggles this object and every existing companion together.
    /// </summary>
    private void SetActiveComponents(bool _active)
    {
        this.gameObject.SetActive(_active);
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.gameObject.SetActive(_active);
        }
        if (((bool)this.guiBackgroundComponent))
        {
            guiBackgroundComponent.gameObject.SetActive(_active);
        }
        if (((bool)this.guiSelectionComponent))
        {
            guiSelectionComponent.gameObject.SetActive(_active);
        }
        if (((bool)this.guiFlagComponent))
        {
            guiFlagComponent.gameObject.SetActive(_active);
        }
        if (((bool)this.guiHintComponent))
        {
            guiHintComponent.gameObject.SetActive(_active);
        }
        if (((bool)this.guiLinkComponent))
        {
            guiLinkComponent.gameObject.SetActive(_active);
        }
    }
    private void SetComponentsLayer(int _layer)
    {
        if (((bool)this.guiTextComponent))
        {
            guiTextComponent.gameObject.layer = _layer;
        }
        if (((bool)this.guiBackgroundComponent))
        {
            guiBackgroundComponent.gameObject.layer = _layer;
        }
        if (((bool)this.guiSelectionComponent))
        {
            guiSelectionComponent.gameObject.layer = _layer;
        }
        if (((bool)this.guiFlagComponent))
        {
            guiFlagComponent.gameObject.layer = _layer;
        }
        if (((bool)this.guiHintComponent))
        {
            guiHintComponent.gameObject.layer = _layer;
        }
        if (((bool)this.guiLinkComponent))
        {
            guiLinkComponent.gameObject.layer = _layer;
        }
    }
    /// <summary>
    /// Progress advances by the frame time times textManager.fadeSpeed; a speed of 2 completes in
    /// half a second. Mathf.Lerp clamps, so overshoot ends at the target.
    /// </summary>
    private void UpdateFade()
    {
        currentCamera = kService.cameraManager.GetCurrentCamera();
        if (((fadeState == Text2DFadeState.FadingIn) || (fadeState == Text2DFadeState.FadingOut)))
        {
            fadeProgress += UnityEngine.Time.deltaTime * kService.textManager.fadeSpeed;
            alphaFadeFactor = Mathf.Lerp(fadeAlphaFrom, fadeAlphaTo, fadeProgress);
            // While fading, the companions move to the lowest layer the current camera renders, so
            // the fade shows on that camera.
            if (((bool)currentCamera))
            {
                int newLayer_ = 0;
                for (int i = 0; (i < 32); i++)
                {
                    if ((kUtils.IsLayerInLayerMask(i, currentCamera.GetComponent<UnityEngine.Camera>().cullingMask)))
                    {
                        newLayer_ = i;
                        break;
                    }
                }
                SetComponentsLayer(newLayer_);
            }
            // On completion a fade-out deactivates everything; any fade then restores the factor
            // to 1 and the layer to this object's layer.
            if (fadeProgress >= 1f)
            {
                if ((fadeState == Text2DFadeState.FadingOut))
                {
                    SetActiveComponents(false);
                }
                fadeState = Text2DFadeState.None;
                fadeProgress = 0;
                alphaFadeFactor = 1f;
                SetComponentsLayer(this.gameObject.layer);
            }
        }
        else
        {
            alphaFadeFactor = 1f;
        }
    }
    /// <summary>
    /// Passes the layer to every line present as well.
    /// </summary>
    public override void SetTextLayer(TextLayer _textLayer)
    {
        textLayer = _textLayer;
        for (int i2 = 0; (i2 < lines.Length); i2++)
        {
            if (((bool)this.lines[i2]))
                lines[i2].SetTextLayer(_textLayer);
        }
    }
    /// <summary>
    /// A text layer decides visibility when set. Otherwise the camera's culling mask is used,
    /// replaced by a non-zero transition mask; a null camera is never visible.
    /// </summary>
    public override bool IsVisibleOnCamera(kCameraControl _cameraControl)
    {
        bool isVisible_;
        if ((textLayer != null))
        {
            isVisible_ = textLayer.IsVisibleOnCamera(_cameraControl);
        }
        else
        {
            {
                if (!(_cameraControl == null))
                    layerMask = _cameraControl.GetComponent<UnityEngine.Camera>().cullingMask;
                currentTransition = kService.cameraManager.GetCurrentTransition();
                if ((currentTransition != null) && (currentTransition.layerMask != 0))
                    layerMask = currentTransition.layerMask;
                if ((!(_cameraControl == null) && kUtils.IsLayerInLayerMask(gameObject.layer, layerMask)))
                    isVisible_ = true;
                else
                    isVisible_ = false;
            }
        }
        return isVisible_;
    }
    public override void OnDrawGizmos()
    {
        UnityEngine.Gizmos.DrawIcon(this.transform.position, "Gizmo Text Object");
    }
    /// <summary>
    /// Draws a line to the visibility point and lines to each entry of lines, but only when a
    /// visibility offset exists.
    /// </summary>
    public override void OnDrawGizmosSelected()
    {
        UnityEngine.Vector3 visibilityOffset_ = (bool)visibilityObject ? visibilityObject.position - this.transform.position : visibilityPoint;
        if (visibilityOffset_ != UnityEngine.Vector3.zero)
        {
            UnityEngine.Gizmos.color = new UnityEngine.Color(0.6039216f, 0.3019608f, 0.85882354f);
            UnityEngine.Gizmos.DrawLine(this.transform.position, this.transform.position + visibilityOffset_);
            UnityEngine.Gizmos.DrawIcon(this.transform.position + visibilityOffset_, "Gizmo Visibility Point");
            UnityEngine.Gizmos.color = new UnityEngine.Color(0, 0, 0);
            for (int i_ = 0; (i_ < lines.Length); i_++)
            {
                UnityEngine.Gizmos.DrawLine(this.transform.position, this.lines[i_].transform.position);
            }
        }
    }
    public override void Main()
    {
    }
}
