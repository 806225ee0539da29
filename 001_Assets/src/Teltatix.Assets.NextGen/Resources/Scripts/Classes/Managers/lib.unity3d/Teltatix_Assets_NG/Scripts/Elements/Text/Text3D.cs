/*
 * Renders a 3D TextMesh label and keeps several companion pieces in step with it: flag, hint and
 * link child objects instantiated from prefabs, a BoxCollider that is rebuilt to fit the text, and
 * a background mesh drawn with Graphics.DrawMesh each frame. Awake caches the TextMesh and clones
 * the background material. Start records the "original" values, creates the children, pushes
 * shader settings and then starts a fade-out. Update picks the camera, rescales text that has 2D
 * behavior and applies hidden states deferred by a fade. LateUpdate applies distance fading and
 * facing, repositions children, re-applies changed public fields, draws the background and
 * advances the fade.
 */
using UnityEngine;
using System;

[AddComponentMenu("Teltatix Assets NG/Text Elements/Text3D/Text3D")]
[RequireComponent(typeof(TextMesh))]
[RequireComponent(typeof(MeshRenderer))]
[Serializable]
//Text3D element
public class kText3D : kAsset
{
	/// <summary>
	/// Turns the background on or off, but SetText overwrites it on every call, and
	/// IsBackgroundVisible also shows the background when mode is not Common or something is
	/// selected.
	/// </summary>
	public bool 					background						= false;
	/// <summary>
	/// Its alpha is recomputed each LateUpdate from textColor's alpha while
	/// useBackgroundAlphaModifier is on, so only its RGB part stays as set.
	/// </summary>
	public Color					backgroundColor					= new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Text3DBackgroundStruct	backgroundSettings				= new Text3DBackgroundStruct();
	/// <summary>
	/// Passed to the text shader as "_value". Any nonzero value turns off Has2DBehavior, and the
	/// same value curves where the flag, link and hint children are placed.
	/// </summary>
	public float					bendValue						= 0;
	public DataType					dataType						= DataType.XML;
	/// <summary>
	/// Only the AllModes value matters in this class: it keeps the label's own collider disabled.
	/// </summary>
	public TextModeExclusion		excludedFrom					= TextModeExclusion.None;
	/// <summary>
	/// When set, DoFacing turns the label toward currentCamera, in Update or LateUpdate depending
	/// on facingUpdateIn.
	/// </summary>
	public bool						facing							= false;
	/// <summary>
	/// Makes DoFacing orbit the label around its parent toward the camera. This requires
	/// transform.parent to be non-null.
	/// </summary>
	public bool						facingParented					= false;
	public bool						facingYAxisOnly					= false;
	public UpdateIn					facingUpdateIn					= UpdateIn.Update;
	/// <summary>
	/// If both inner and outer are zero or less, DoFadeDistance skips distance fading entirely.
	/// </summary>
	public FadeDistanceStruct		fadeDistance					= new FadeDistanceStruct();
	public kHint					customHint;
	public string					hint							= String.Empty;
	public float					hintMaxWidth					= 350f;
	/// <summary>
	/// When false, the hint's collider and object are turned off while the current camera has the
	/// Animated flag.
	/// </summary>
	public bool						hintShowWhenAnimated			= true;
	public float					hintUptime						= 1;
	public bool						ignoreRightToLeft				= false;
	public bool						isTrigger						= false;
	public string					jsonDataGroupId					= String.Empty;
	public string					jsonDataId						= String.Empty;
	public int						jsonDataIndex					= 0;
	public bool						loadFromDataFile				= true;
	/// <summary>
	/// Entries may be null; each loop over lines checks an entry before calling into it.
	/// </summary>
	public kLine[]					lines							= new kLine[0];
	public Color					textColor						= Color.white;
	public bool						shadow							= false;
	public Color					shadowColor						= Color.black;
	/// <summary>
	/// The three components are remapped by SetShadowOffset into the shader's offset vector and
	/// scaled by character size times font size.
	/// </summary>
	public Vector3					shadowOffset					= new Vector3(0.4f, 0.4f);
	public bool						translatable					= true;
	public bool						visible							= true;
	public int						xmlParentIndex					= 0;
	public int						xmlChildIndex					= 0;
	public bool						ignoreGlobalSettings			= false;


	/// <summary>
	/// A per-instance copy made in Awake, so border, fill and color changes made here do not reach
	/// other labels sharing the loaded material.
	/// </summary>
	private Material				backgroundMaterial				= null;
	/// <summary>
	/// Rebuilt together with the collider by AddCollider and destroyed by RemoveCollider.
	/// DoDrawBackground draws nothing while it is null.
	/// </summary>
	private Mesh					backgroundMesh					= null;
	private kCameraControl			currentCamera					= null;
	private GameObject				flagObject						= null;
	private GameObject				hintObject						= null;
	private GameObject				linkObject						= null;
	/// <summary>
	/// Becomes true when the effective text alpha drops to 0.001 or below. While it is true,
	/// UpdateColliderEnabledState disables the label's collider and hides the children.
	/// </summary>
	private bool					isFaded							= false;
	private TextLanguageMode		languageMode					= TextLanguageMode.Primary;
	/// <summary>
	/// This and the other last* fields hold the value last applied to the shader or collider.
	/// LateUpdate compares them with the public fields so changes to those fields get applied.
	/// </summary>
	private float					lastBendValue					= 0;
	private bool					lastIsTrigger					= false;
	private bool					lastShadow						= false;
	private Vector3					lastShadowOffset				= Vector3.zero;
	private bool					lastVisible						= false;
	/// <summary>
	/// Renderer visibility is the combination of this and visible: both must allow it for the text
	/// to draw.
	/// </summary>
	private TextHiddenState			hidden							= TextHiddenState.Visible;
	private TextSelectedState		selected						= TextSelectedState.None;
	private TextMode				mode							= TextMode.Common;
	/// <summary>
	/// The base size for SetRelativeFontSize and ResizeTextMesh. Start captures it from the
	/// TextMesh.
	/// </summary>
	private int						originalFontSize				= 0;
	private bool					originalBackground				= false;
	private Color					originalBackgroundColor			= new Color();
	private Color					originalTextColor				= new Color();
	private bool 					originalVisible					= false;
	private bool					originalShadow					= false;
	private float 					originalHintMaxWidth			= 0;
	private TextMesh 				textMesh						= null;
	private string					rawText							= String.Empty;
	private bool					originalBackgroundTextureColored= false;
	private Texture 				originalBackgroundTexture		= null;
	/// <summary>
	/// Moves None → FadingIn/FadingOut through FadeIn/FadeOut and returns to None inside UpdateFade
	/// once fadeProgress reaches 1.
	/// </summary>
	private Text3DFadeState			fadeState						= Text3DFadeState.None;
	private float					fadeProgress					= 0;
	private float					fadeAlphaFrom					= 0;
	private float					fadeAlphaTo						= 0;
	/// <summary>
	/// A multiplier in 0..1 that DoFadeDistance applies on top of the distance fade. It stays 1
	/// when no fade is running.
	/// </summary>
	private float 					alphaFadeFactor 				= 1f;
	private string					textMeshText					= String.Empty; //text after line breaking and other modifications;
	private string					translationId					= String.Empty; //id for links like {q1}
	private bool					hasLink							= false;
	/// <summary>
	/// Set when SetHiddenState is called during a fade. Update applies delayHiddenStateSetState
	/// once fadeState is back to None, and only the last deferred request survives.
	/// </summary>
	private bool					delayHiddenStateSetByFade		= false;
	private TextHiddenState			delayHiddenStateSetState		= TextHiddenState.Visible;
	/// <summary>
	/// These three are assigned only when the label has a parent at creation time; otherwise they
	/// keep their zero default.
	/// </summary>
	private Vector3					originalHintScale				= new Vector3(); //so hint scale won't be changed with distance
	private Vector3					originalLinkScale				= new Vector3(); //so link scale won't be changed with distance
	private Vector3					originalFlagScale				= new Vector3(); //so flag scale won't be changed with distance
	private float 					viewRectCompensation			= 1f; //compensation for resized viewport aka splitscreen
	/// <summary>
	/// The world-space height of the camera view at the label's distance, computed by
	/// ResizeTextMesh.
	/// </summary>
	private float					worldScreenHeight				= 1f;
	/// <summary>
	/// Scratch values shared by many methods. Each user overwrites them before reading, so they
	/// carry no state between calls.
	/// </summary>
	private Vector3					tempPos							= new Vector3();
	private Color					tempColor						= new Color();
	/// <summary>
	/// Kept current by Unity's OnBecameVisible/OnBecameInvisible callbacks, so it reflects whether
	/// any camera renders the text.
	/// </summary>
	private bool 					visibleForCamera				= false;
	/// <summary>
	/// When set, IsVisibleOnCamera defers to this layer instead of checking this object's own layer
	/// mask.
	/// </summary>
	private TextLayer				textLayer						= null;
	/// <summary>
	/// Controls whether LateUpdate ties the background alpha to the text alpha.
	/// </summary>
	private bool					useBackgroundAlphaModifier		= true;
	/// <summary>
	/// ANDed into the enabled state of the flag, hint and link colliders, so hiding them here
	/// outlasts later collider updates.
	/// </summary>
	private bool					nonTextComponentsVisible		= true;


	/// <summary>
	/// Runs before Start, so textMesh and backgroundMaterial already exist when Start's setters use
	/// them.
	/// </summary>
	public override void Awake()
	{
		textMesh = GetComponent<TextMesh>();

		//background material
		backgroundMaterial = (Material)Instantiate((Material)Resources.Load(kConstants.TEXT3D_MATERIAL_BACKGROUND, typeof(Material)));
	}


	/// <summary>
	/// Originals are captured before any setter runs, because the setters write back to the public
	/// fields. Children must be created before SetShadow, which reaches into hintObject.
	/// </summary>
	public override void Start()
	{
		//set defaults
		if(textMesh)
			originalFontSize = textMesh.fontSize;
		// These originals are what the GetOriginal* methods return and what SetOriginalShadow
		// restores. After this point only StoreVisible and SetOriginalFontSize change any of them.
		originalVisible = visible;
		originalBackground = background;
		originalBackgroundColor = backgroundColor;
		originalTextColor = textColor;
		originalHintMaxWidth = hintMaxWidth;
		originalShadow = shadow;
		lastBendValue = bendValue;
		lastIsTrigger = isTrigger;
		lastShadow = shadow;
		lastShadowOffset = shadowOffset;
		lastVisible = visible;


		//create children
		CreateFlagObject();
		// The flag is created first; CreateHintObject and CreateLinkObject also read textMesh
		// sizes when the label has a parent.
		CreateHintObject();
		CreateLinkObject();


		//set textures from skin
		originalBackgroundTextureColored = k.textManager.IsBackgroundColored(backgroundColor);
		// The choice between colored and grey is remembered, so ResetBackgroundTexture can fall
		// back on the same texture when originalBackgroundTexture is null.
		if(k.textManager.IsBackgroundColored(backgroundColor))
			SetBackgroundTexture(k.textManager.text3DResources.backgroundColored);
		else
			SetBackgroundTexture(k.textManager.text3DResources.backgroundGrey);


		//set shader settings
		SetShadow(shadow);
		SetShadowColor(shadowColor);
		SetTextColor(textColor);
		// Hint and link both start at this color. SetHintColor and SetLinkColor halve its RGB
		// before applying it.
		SetHintColor(new Color(0.9215687f, 0.9215687f, 0.9215687f, 1f));
		SetLinkColor(new Color(0.9215687f, 0.9215687f, 0.9215687f, 1f));
		SetBackgroundColor(backgroundColor);
		// SetBendValue also repositions the children, which has no effect yet because the collider
		// is only built later by UpdateCollider.
		SetBendValue(bendValue);
		SetVisible(visible);


		//finalize
		SetActive(false);
	}


	/// <summary>
	/// For labels with 2D behavior during a camera transition, the camera is taken from the
	/// transition. During flying it is the interpolated camera. During fading it is toCamera once
	/// the fade is past its faded-out point, and fromCamera otherwise.
	/// </summary>
	public override void LateUpdate()
	{
		//update my current camera
		if(Has2DBehavior())
		{
			//flying processing
			if(k.cameraManager.IsFlying() && k.cameraManager.GetCurrentTransition().flyingStruct.interpolatedCamera != null)
				currentCamera = k.cameraManager.GetCurrentTransition().flyingStruct.interpolatedCamera;

			//fading processing
			if(k.cameraManager.IsFading())
			{
				if(k.cameraManager.GetCurrentTransition().fadedOut && k.cameraManager.GetCurrentTransition().fadingStruct.toCamera != null)
					currentCamera = k.cameraManager.GetCurrentTransition().fadingStruct.toCamera;
				else if(k.cameraManager.GetCurrentTransition().fadingStruct.fromCamera != null)
					currentCamera = k.cameraManager.GetCurrentTransition().fadingStruct.fromCamera;
			}
		}

		// Runs before the collider state update, so isFaded is current when colliders are enabled
		// or disabled below.
		DoFadeDistance();

		//facing
		if(facing && facingUpdateIn == UpdateIn.LateUpdate)
			DoFacing();

		//hint position update
		UpdateHintPosition();

		//refresh shader if properties changed
		if(lastBendValue != bendValue)
			SetBendValue(bendValue);
		if(lastIsTrigger != isTrigger)
			SetIsTrigger(isTrigger);
		if(lastShadow != shadow)
			SetShadow(shadow);
		if(lastShadowOffset != shadowOffset)
			SetShadowOffset(shadowOffset);
		if(lastVisible != visible)
			SetVisible(visible);

		//draw mesh if it's visible
		if(IsBackgroundVisible())
			DoDrawBackground();

		//update background alpha controlled by text alpha
		if(useBackgroundAlphaModifier && originalTextColor.a > 0)
			backgroundColor.a = textColor.a*(originalBackgroundColor.a*1f/(originalTextColor.a*1f));

		//update collider enabled state
		UpdateColliderEnabledState();

		//update fade
		UpdateFade();
	}


	public override void Update()
	{
		//update camera
		if(k.cameraManager.GetCurrentTransition() == null)
			currentCamera = k.cameraManager.GetCurrentCamera();

		//resize textmesh
		ResizeTextMesh();

		//facing
		if(facing && facingUpdateIn == UpdateIn.Update)
			DoFacing();

		//set hidden state delayed by fade
		if(fadeState == Text3DFadeState.None && delayHiddenStateSetByFade)
		{
			SetHiddenState(delayHiddenStateSetState);
			delayHiddenStateSetByFade = false;
		}
	}


	public override void SetBackgroundAlphaModifier(bool _state)
	{
		useBackgroundAlphaModifier = _state;
	}


	/// <summary>
	/// Defaults to the cached right-to-left conversion.
	/// </summary>
	public override void SetText(string _text)
	{
		SetText(_text, true);
	}


	/// <summary>
	/// If textMesh is missing, nothing is stored, including rawText.
	/// </summary>
	public override void SetText(string _text, bool _useRTLCache)
	{
		if(textMesh)
		{
			//raw text with escape sequences, links, etc
			rawText = _text;

			//if text is empty - don't show the background
			if(kUtils.StringEmpty(_text))
				background = false;
			else if(k.windowExerciseExport.IsTextSelected(this))  
				background = true;
			else 
				background = originalBackground;

			//convert to rtl
			if(k.data.IsRightToLeft(languageMode) && !ignoreRightToLeft)
				if(_useRTLCache)
					_text = kConverter.TextToRTL(_text, new object[]{gameObject, _text});
				else 
					_text = kConverter.TextToRTL(_text);

			//acquire processed text for 3d mesh and set it
			textMeshText = _text;
			textMesh.text = _text;

			//update collider size depending on new text
			UpdateCollider();

			//update flag position
			UpdateFlagPosition();
			
			//update link position
			UpdateLinkPosition();

			//update hint with new scale
			UpdateHintPosition();
		}
	}


	public override string GetText()
	{
		return textMeshText;
	}
	
	
	public override string GetRawText()
	{
		return rawText;
	}


	public override bool HasText()
	{
		// Based on the converted text, so a label counts as empty when its TextMesh component is
		// missing.
		return textMesh && !kUtils.StringEmpty(textMeshText);
	}


	public override void SetHint(string _hint)
	{
		hint = _hint;
	}


	public override string GetHint()
	{
		return hint;
	}


	public override bool HasHint()
	{
		return !kUtils.StringEmpty(hint);
	}


	public override TextMesh GetTextMesh()
	{
		return textMesh;
	}


	/// <summary>
	/// Resets language to Primary and clears selection. Common and ExtraVisible modes show the
	/// text; every other mode hides it, and the hide is deferred if a fade is running.
	/// </summary>
	public override void SetMode(TextMode _mode)
	{
		SetLanguageMode(TextLanguageMode.Primary);
		SetSelectedState(TextSelectedState.None);
		if(_mode == TextMode.Common || _mode == TextMode.ExtraVisible)
			SetHiddenState(TextHiddenState.Visible);
		else
			SetHiddenState(TextHiddenState.Hidden);

		mode = _mode;
	}


	public override TextMode GetMode()
	{
		return mode;
	}


	/// <summary>
	/// Only Primary and Secondary swap the flag texture; any other value is stored without touching
	/// the flag.
	/// </summary>
	public override void SetLanguageMode(TextLanguageMode _languageMode)
	{
		switch(_languageMode)
		{
			case TextLanguageMode.Primary:
				SetFlagTexture(kData.language.flags.large);
				break;
			case TextLanguageMode.Secondary:
				SetFlagTexture(kData.secondaryLanguage.flags.large);
				break;
		}

		languageMode = _languageMode;
	}


	public override TextLanguageMode GetLanguageMode()
	{
		return languageMode;
	}


	/// <summary>
	/// The border texture on the background material shows the selection. Without
	/// backgroundMaterial the state is not stored, but the children are still repositioned.
	/// </summary>
	public override void SetSelectedState(TextSelectedState state)
	{
		if(backgroundMaterial)
		{
			switch(state)
			{
			case TextSelectedState.None:
				backgroundMaterial.SetTexture("_Border", null);
				selected = state;
				break;
			case TextSelectedState.Normal:
				backgroundMaterial.SetTexture("_Border", kService.textManager.text3DResources.backgroundSelectedNormal);
				selected = state;
				break;
			case TextSelectedState.Wrong:
				backgroundMaterial.SetTexture("_Border", kService.textManager.text3DResources.backgroundSelectedWrong);
				selected = state;
				break;
			}
		}

		UpdateFlagPosition();
		UpdateLinkPosition();
		UpdateHintPosition();
	}


	public override TextSelectedState GetSelectedState()
	{
		return selected;
	}


	/// <summary>
	/// During a fade the request is queued instead of applied, so the fade's own activation changes
	/// are not overridden. Visible enables the renderer only if visible is also true.
	/// </summary>
	public override void SetHiddenState(TextHiddenState state)
	{
		if(fadeState == Text3DFadeState.None)
		{
			switch(state)
			{
			case TextHiddenState.Visible:
				if(GetComponent<Renderer>())
					GetComponent<Renderer>().enabled = visible ? true : false;
				hidden = state;
				break;
			case TextHiddenState.Hidden:
				if(GetComponent<Renderer>())
					GetComponent<Renderer>().enabled = false;
				hidden = state;
				break;
			}

			UpdateFlagPosition();
			UpdateLinkPosition();
			UpdateHintPosition();
			// CalcColliderSize returns a fixed placeholder box for hidden text, so the collider is
			// rebuilt whenever the hidden state changes.
			UpdateCollider();

		}
		else
		{
			delayHiddenStateSetByFade = true;
			delayHiddenStateSetState = state;
		}
	}


	public override TextHiddenState GetHiddenState()
	{
		return hidden;
	}


	public override bool GetStoredVisible()
	{
		return originalVisible;
	}


	/// <summary>
	/// Makes the current visible value the one GetStoredVisible returns.
	/// </summary>
	public override void StoreVisible()
	{
		originalVisible = visible;
	}


	public override void OnBecameVisible()
	{
		visibleForCamera = true;
	}


	public override void OnBecameInvisible()
	{
		visibleForCamera = false;
	}


	/// <summary>
	/// Needs both the renderer-visibility flag and the label's forward axis pointing away from the
	/// camera position. That is the orientation DoFacing gives a non-parented label.
	/// </summary>
	public override bool IsVisibleForCamera()
	{
		Transform mainCamTransform = k.cameraManager.GetCurrentCamera().transform;
		
		if(visibleForCamera && Vector3.Dot(transform.forward, transform.position - mainCamTransform.position) > 0)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// Starts from the renderer's current alpha, so a fade-out that interrupts a fade-in continues
	/// from where it is. UpdateFade then moves alphaFadeFactor from that value to 0.
	/// </summary>
	private void FadeOut()
	{
		fadeProgress = 0;
		fadeAlphaFrom = GetComponent<Renderer>().material.color.a;
		fadeAlphaTo = 0;
		fadeState = Text3DFadeState.FadingOut;
		alphaFadeFactor = 1f;
		DoFadeDistance();
	}


	/// <summary>
	/// alphaFadeFactor is zeroed and applied before the object is activated, so the first visible
	/// frame is transparent instead of flashing at full alpha.
	/// </summary>
	private void FadeIn()
	{
		fadeProgress = 0;
		fadeAlphaFrom = 0;
		fadeAlphaTo = 1f;
		fadeState = Text3DFadeState.FadingIn;
		alphaFadeFactor = 0;
		DoFadeDistance();
		gameObject.SetActive(true);
	}


	/// <summary>
	/// Progress grows by deltaTime times fadeSpeed. For example, fadeSpeed 2 at 0.1 s per frame
	/// adds 0.2 per frame and finishes in five frames. Mathf.Lerp clamps progress above 1.
	/// </summary>
	private void UpdateFade()
	{
		if(fadeState == Text3DFadeState.FadingIn || fadeState == Text3DFadeState.FadingOut)
		{
			fadeProgress += Time.deltaTime*k.textManager.fadeSpeed;
			alphaFadeFactor = Mathf.Lerp(fadeAlphaFrom, fadeAlphaTo, fadeProgress);

			if(fadeProgress >= 1)
			{
				// A finished fade-out deactivates the object. This is the only deferred
				// deactivation path, so LateUpdate stops running from here on.
				if(fadeState == Text3DFadeState.FadingOut)
					gameObject.SetActive(false);

				fadeState = Text3DFadeState.None;
				fadeProgress = 0;
				alphaFadeFactor = 1f;
			}
		}
		else
			alphaFadeFactor = 1f;
	}


	public override void SetActive(bool _active)
	{
		SetActive(_active, false);
	}
	

	/// <summary>
	/// When activating, Update and LateUpdate run first so camera, size, alpha and child layout are
	/// current before the object is shown.
	/// </summary>
	public override void SetActive(bool _active, bool setImmediately)
	{
		if(_active)
		{
			Update();
			LateUpdate();
		}
		
		if(setImmediately)
		{
			gameObject.SetActive(_active);
			fadeProgress = 0;
			alphaFadeFactor = 1f;
			fadeState = Text3DFadeState.None;
		}
		else
		{
			if(_active)
				FadeIn();
			else
				FadeOut();
		}

		// Deactivating resets mode-related state (language, selection, hidden state) through
		// SetMode with the current mode. If a fade was just started, the hidden state change is
		// deferred.
		if(!_active)
			SetMode(mode);

		if(_active)
		{
			// These calls need the object active: UpdateCollider does nothing while the object is
			// inactive in the hierarchy.
			UpdateCollider();
			UpdateFlagPosition();
			UpdateLinkPosition();
			UpdateHintPosition();
		}

		//update collider
		UpdateColliderEnabledState();
	}


	/// <summary>
	/// The renderer is enabled only if _visible is true and hidden is Visible. lastVisible is set
	/// too, so LateUpdate does not re-apply the same value.
	/// </summary>
	public override void SetVisible(bool _visible, bool withLines)
	{
		//set text visible
		if(GetComponent<Renderer>())
			GetComponent<Renderer>().enabled = _visible ? hidden == TextHiddenState.Visible : false;

		visible = _visible;
		lastVisible = _visible;
		
		//set children visible
		if(withLines)
		{
			// withLines also pushes the visibility to every non-null line.
			for(int i=0; i<lines.Length; i++)
				if(lines[i])
					lines[i].SetVisible(_visible);
		}

		UpdateColliderEnabledState();
	}


	public override void SetVisible(bool _visible)
	{
		SetVisible(_visible, false);
	}
	

	/// <summary>
	/// Turns the children and their colliders on or off at once. The flag is also stored, because
	/// UpdateColliderEnabledState would otherwise turn them back on.
	/// </summary>
	public override void SetNonTextComponentsVisible(bool _state)
	{
		nonTextComponentsVisible = _state;
		if(flagObject)
		{
			flagObject.SetActive(_state);
			flagObject.GetComponent<Collider>().enabled = _state;
		}
	
		if(hintObject)
		{
			hintObject.SetActive(_state);
			hintObject.GetComponent<Collider>().enabled = _state;
		}
	
		if(linkObject)
		{
			linkObject.SetActive(_state);
			linkObject.GetComponent<Collider>().enabled = _state;
		}
	}


	public override void SetFontSize(int _fontSize)
	{
		if(textMesh)
			textMesh.fontSize = _fontSize;
	}


	/// <summary>
	/// relativeFontSize is a percentage of originalFontSize. For example, 40 at 150 gives
	/// Mathf.RoundToInt(0.4*150) = 60. The collider and children are then refitted to the new size.
	/// </summary>
	public override void SetRelativeFontSize(int relativeFontSize)
	{
		if(textMesh)
		{
			textMesh.fontSize = Mathf.RoundToInt((originalFontSize*0.01f)*relativeFontSize);

			UpdateCollider();
			UpdateFlagPosition();
			UpdateLinkPosition();
			UpdateHintPosition();
		}
	}


	public override int GetOriginalFontSize()
	{
		return originalFontSize;
	}


	public override void SetOriginalFontSize(int _fontSize)
	{
		originalFontSize = _fontSize;
	}


	public override Color GetOriginalBackgroundColor()
	{
		return originalBackgroundColor;
	}


	public override Color GetOriginalTextColor()
	{
		return originalTextColor;
	}


	public override bool GetOriginalBackground()
	{
		return originalBackground;
	}


	/// <summary>
	/// Rebuilding (rather than resizing) is how the collider follows the text. AddCollider only
	/// creates a collider when none exists, so the removal must come first.
	/// </summary>
	public override void UpdateCollider()
	{
		if(gameObject.activeInHierarchy)
		{
			RemoveCollider();
			AddCollider();
		}
	}


	public override GameObject GetFlagObject()
	{
		return flagObject;
	}


	public override GameObject GetHintObject()
	{
		return hintObject;
	}


	public override GameObject GetLinkObject()
	{
		return linkObject;
	}


	/// <summary>
	/// Projects the four corners of the collider-sized box through the current camera and returns
	/// their screen-space bounds. rect.y is the topmost screen y, with height measured downward.
	/// For example, corner y values from 100 to 140 give y 140 and height 40. The result is all
	/// zeros without a camera or collider.
	/// </summary>
	public override Rect GetScreenRect()
	{
		Rect rect = new Rect(0, 0, 0, 0);
		kCameraControl curCam = kService.cameraManager.GetCurrentCamera();
		if(curCam && GetComponent<Collider>())
		{
			Vector3 colliderSize = CalcColliderSize();
			Vector3 colliderCenter = transform.position;
			Quaternion colliderRotation = transform.rotation;
			float tempX = colliderSize.x*0.5f;
			float tempY = colliderSize.y*0.5f;
			float alignX = 0;

			// A left-anchored TextMesh has its pivot on the left edge, so the box center is
			// shifted right by half the width; right anchors shift it left.
			switch(textMesh.anchor)
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				alignX = tempX;
				break;

			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				alignX = 0;
				break;

			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				alignX = -tempX;
				break;
			}

			Vector3 tla = curCam.GetComponent<Camera>().WorldToScreenPoint(colliderCenter + transform.right*alignX + colliderRotation*Vector3.Scale(new Vector3(-tempX, tempY), kUtils.GetObjectParentsScale(transform)));
			Vector3 bla = curCam.GetComponent<Camera>().WorldToScreenPoint(colliderCenter + transform.right*alignX + colliderRotation*Vector3.Scale(new Vector3(-tempX, -tempY), kUtils.GetObjectParentsScale(transform)));
			Vector3 tra = curCam.GetComponent<Camera>().WorldToScreenPoint(colliderCenter + transform.right*alignX + colliderRotation*Vector3.Scale(new Vector3(tempX, tempY), kUtils.GetObjectParentsScale(transform)));
			Vector3 bra = curCam.GetComponent<Camera>().WorldToScreenPoint(colliderCenter + transform.right*alignX + colliderRotation*Vector3.Scale(new Vector3(tempX, -tempY), kUtils.GetObjectParentsScale(transform)));
			float[] xs = new float[]{tla.x, bla.x, tra.x, bra.x};
			float[] ys = new float[]{tla.y, bla.y, tra.y, bra.y};

			rect.x = kUtils.GetMinimumValue(xs);
			rect.y = kUtils.GetMaximumValue(ys);
			rect.width = kUtils.GetMaximumValue(xs) - rect.x;
			rect.height = rect.y - kUtils.GetMinimumValue(ys);
		}

		return rect;
	}


	/// <summary>
	/// Picks colored or grey fill from the current backgroundColor. The selected state is
	/// re-applied so the border texture is refreshed as well. Null textures from the resources
	/// leave the existing ones in place.
	/// </summary>
	public override void UpdateTextures()
	{
		//get textures from k
		Texture2D newTexture = null;
		if(kService.textManager.IsBackgroundColored(this.backgroundColor))
			newTexture = kService.textManager.text3DResources.backgroundColored;
		else
			newTexture = kService.textManager.text3DResources.backgroundGrey;


		//process background and border
		if(newTexture)
			SetBackgroundTexture(newTexture);
		
		SetSelectedState(selected);


		//process hint
		Texture2D newHintTexture = k.textManager.text3DResources.hintTexture;
		if(newHintTexture)
			SetHintTexture(newHintTexture);


		//process link
		Texture2D newLinkTexture = k.textManager.text3DResources.GetLinkTexture();
		if(newLinkTexture)
			SetLinkTexture(newLinkTexture);
	}


	public override void UpdateFont()
	{
		SetFont(kSkinManager.skin.fontRegular);
	}


	public override bool IsBackgroundVisible()
	{
		// A visible label shows a background when background is set, when the mode is not Common,
		// or when anything is selected.
		return visible && (background || mode != TextMode.Common || selected != TextSelectedState.None);
	}


	public override bool IsTranslatable()
	{
		// All four must hold. For example, a label with loadFromDataFile false, or a primary
		// language equal to the secondary one, is never translatable. That also hides its flag
		// collider.
		return translatable && loadFromDataFile && kService.data.languageId != kService.data.secondaryLanguageId && mode != TextMode.Game;
	}


	/// <summary>
	/// Always scales from the width captured at Start, so repeated calls do not compound.
	/// </summary>
	public override void SkinSizeMultiply()
	{
		//multiply per custom component settings
		hintMaxWidth = originalHintMaxWidth*kGlobals.skinSize;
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
	/// Only refreshes hasLink; the link becomes visible at the next UpdateColliderEnabledState.
	/// </summary>
	public override void CheckLinks()
	{
		hasLink = k.links.HasLink(translationId);
	}




	#region Methods - Private - Setup
	/// <summary>
	/// The flag is scaled by character size times font size over a modifier. With a parent, the
	/// parents' scale is multiplied in and the label's own local scale is divided out per axis and
	/// multiplied back by its y scale. For example, base 1, parents 2 and uniform own scale 0.5
	/// give 2, then 4, then 2.
	/// </summary>
	private void CreateFlagObject()
	{
		//create flag
		flagObject = (GameObject)Instantiate((GameObject)Resources.Load(kConstants.TEXT3D_PREFAB_FLAG, typeof(GameObject)));
		// Captured before scaling, so an axis whose own local scale is zero keeps the prefab's
		// unscaled value.
		tempPos = flagObject.transform.localScale;
		if(flagObject && textMesh)
		{
			flagObject.name = kConstants.TEXT3D_OBJECT_FLAG;
			flagObject.layer = gameObject.layer;
			flagObject.transform.parent = gameObject.transform;
			flagObject.transform.position = Vector3.zero;
			flagObject.transform.rotation = Quaternion.identity;
			flagObject.transform.localPosition = Vector3.zero;
			flagObject.transform.localRotation = Quaternion.identity;
			flagObject.transform.localScale = flagObject.transform.localScale*(textMesh.characterSize*textMesh.fontSize/kConstants.TEXT3D_FLAG_SCALE_MODIFIER);
			if(transform.parent)
			{
				//compensate scale
				flagObject.transform.localScale = Vector3.Scale(flagObject.transform.localScale, kUtils.GetObjectParentsScale(transform.parent));
				if(transform.localScale.x != 0)
					tempPos.x = flagObject.transform.localScale.x/transform.localScale.x;
				if(transform.localScale.y != 0)
					tempPos.y = flagObject.transform.localScale.y/transform.localScale.y;
				if(transform.localScale.z != 0)
					tempPos.z = flagObject.transform.localScale.z/transform.localScale.z;
				flagObject.transform.localScale = tempPos;
				flagObject.transform.localScale = flagObject.transform.localScale*transform.localScale.y;

				//store transform as original
				originalFlagScale = flagObject.transform.localScale;
			}
			// Children start inactive with colliders off; UpdateColliderEnabledState is what turns
			// them on.
			flagObject.SetActive(false);
			flagObject.GetComponent<Collider>().enabled = false;
		}
		if(!flagObject)
			UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT3D_FLAG_CREATE_FAILED, this);
	}


	/// <summary>
	/// Same placement and parent-scale compensation as the flag. The size factor (character size
	/// times font size over 6) is applied only when the label has a parent.
	/// </summary>
	private void CreateHintObject()
	{
		//create hint
		hintObject = (GameObject)Instantiate((GameObject)Resources.Load(kConstants.TEXT3D_PREFAB_HINT, typeof(GameObject)));
		if(hintObject)
		{
			hintObject.name = kConstants.TEXT3D_OBJECT_HINT;
			hintObject.layer = gameObject.layer;
			hintObject.transform.parent = gameObject.transform;
			hintObject.transform.position = Vector3.zero;
			hintObject.transform.rotation = Quaternion.identity;
			hintObject.transform.localPosition = Vector3.zero;
			hintObject.transform.localRotation = Quaternion.identity;
			tempPos = hintObject.transform.localScale;
			if(transform.parent)
			{
				//compensate scale
				hintObject.transform.localScale = Vector3.Scale(hintObject.transform.localScale, kUtils.GetObjectParentsScale(transform.parent));
				if(transform.localScale.x != 0)
					tempPos.x = hintObject.transform.localScale.x/transform.localScale.x;
				if(transform.localScale.y != 0)
					tempPos.y = hintObject.transform.localScale.y/transform.localScale.y;
				if(transform.localScale.z != 0)
					tempPos.z = hintObject.transform.localScale.z/transform.localScale.z;
				hintObject.transform.localScale = tempPos;
				hintObject.transform.localScale = hintObject.transform.localScale*transform.localScale.y;

				hintObject.transform.localScale = hintObject.transform.localScale*(textMesh.characterSize*textMesh.fontSize*(1/6f));

				//store transform as original
				originalHintScale = hintObject.transform.localScale;
			}
			hintObject.SetActive(false);
			hintObject.GetComponent<Collider>().enabled = false;
		}
		if(!hintObject)
			UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT3D_HINT_CREATE_FAILED, this);
	}


	/// <summary>
	/// Mirrors the hint setup, with character size times font size over 8 as the size factor.
	/// </summary>
	private void CreateLinkObject()
	{
		//create link
		linkObject = (GameObject)Instantiate((GameObject)Resources.Load(kConstants.TEXT3D_PREFAB_LINK, typeof(GameObject)));
		if(linkObject)
		{
			linkObject.name = kConstants.TEXT3D_OBJECT_LINK;
			linkObject.layer = gameObject.layer;
			linkObject.transform.parent = gameObject.transform;
			linkObject.transform.position = Vector3.zero;
			linkObject.transform.rotation = Quaternion.identity;
			linkObject.transform.localPosition = Vector3.zero;
			linkObject.transform.localRotation = Quaternion.identity;
			tempPos = linkObject.transform.localScale;
			if(transform.parent)
			{
				//compensate scale
				linkObject.transform.localScale = Vector3.Scale(linkObject.transform.localScale, kUtils.GetObjectParentsScale(transform.parent));
				if(transform.localScale.x != 0)
					tempPos.x = linkObject.transform.localScale.x/transform.localScale.x;
				if(transform.localScale.y != 0)
					tempPos.y = linkObject.transform.localScale.y/transform.localScale.y;
				if(transform.localScale.z != 0)
					tempPos.z = linkObject.transform.localScale.z/transform.localScale.z;
				linkObject.transform.localScale = tempPos;
				linkObject.transform.localScale = linkObject.transform.localScale*transform.localScale.y;

				linkObject.transform.localScale = linkObject.transform.localScale*(textMesh.characterSize*textMesh.fontSize*(1/8f));

				//store transform as original
				originalLinkScale = linkObject.transform.localScale;
			}
			linkObject.SetActive(false);
			linkObject.GetComponent<Collider>().enabled = false;
		}
		if(!linkObject)
			UnityEngine.Debug.LogError(kLogMessages.ERR_TEXT3D_HINT_CREATE_FAILED, this);
	}
	#endregion




	#region Methods - Private - Updates
	/// <summary>
	/// Works on copies of the public colors, so those fields stay as set and only the materials
	/// receive the faded values. Labels beyond outer or closer than inner get zero alpha. The band
	/// just past inner fades over 20% of inner, and the band just inside outer fades over 40% of
	/// outer.
	/// </summary>
	private void DoFadeDistance()
	{
		Color tempTextColor = textColor;
		Color tempShadowColor = shadowColor;
		Color tempBackgroundColor = backgroundColor;

		//process fading
		if(currentCamera)
		{
			//skip processing if inner and outer are not set
			if(fadeDistance.inner > 0 || fadeDistance.outer > 0)
			{
				float distance = Vector3.Distance(transform.position, currentCamera.transform.position);
				float innerGap = fadeDistance.inner*0.2f;
				float outerGap = fadeDistance.outer*0.4f;
				
				//objects outer to pass inner check should be hidden
				if(fadeDistance.outer > 0 && distance > fadeDistance.outer || fadeDistance.inner > 0 && distance < fadeDistance.inner)
				{
					tempTextColor.a = 0;
					tempShadowColor.a = 0;
					tempBackgroundColor.a = 0;
				}
				//objects inner and under gap size are processed for inner gap
				else if(distance > fadeDistance.inner && distance < fadeDistance.inner + innerGap && fadeDistance.inner > 0)
				{
					float dist = distance-fadeDistance.inner;
					tempTextColor.a = tempTextColor.a/innerGap*dist;
					tempShadowColor.a = tempShadowColor.a/innerGap*dist;
					tempBackgroundColor.a = tempBackgroundColor.a/innerGap*dist;
				}
				//objects over gap size are ignored
				else if(distance < fadeDistance.outer && distance > fadeDistance.outer - outerGap && fadeDistance.outer > 0)
				{
					float dist = fadeDistance.outer-distance;
					tempTextColor.a = tempTextColor.a/outerGap*dist;
					tempShadowColor.a = tempShadowColor.a/outerGap*dist;
					tempBackgroundColor.a = tempBackgroundColor.a/outerGap*dist;
				}
			}
		}

		// Applied even without a camera, so fade-in and fade-out still work when distance fading
		// is skipped.
		tempTextColor.a *= alphaFadeFactor;
		tempShadowColor.a *= alphaFadeFactor;
		tempBackgroundColor.a *= alphaFadeFactor;

		SetTextColor(tempTextColor);
		SetShadowColor(tempShadowColor);
		SetBackgroundColor(tempBackgroundColor);
		// Lines and children all follow the text alpha, so they fade together with the label.
		SetLinesAlpha(tempTextColor.a);
		SetFlagAlpha(tempTextColor.a);
		SetHintAlpha(tempTextColor.a);
		SetLinkAlpha(tempTextColor.a);
		
		isFaded = (tempTextColor.a > 0.001f) ? false : true;
	}


	/// <summary>
	/// Does nothing without a camera. In parented mode the label is moved toward the camera around
	/// its parent, keeping its current distance, and rotated to look from the camera toward the
	/// parent. Otherwise it takes the camera's forward direction and can keep its own height so it
	/// stays upright.
	/// </summary>
	private void DoFacing()
	{
		if(currentCamera)
		{
			if(facingParented)
			{
				Vector3 towards = currentCamera.transform.position - transform.parent.position;
				transform.localPosition = towards.normalized * Vector3.Distance(transform.position, transform.parent.position);
			}

			if(facingParented)
				transform.rotation = Quaternion.LookRotation(transform.parent.position - currentCamera.transform.position, currentCamera.transform.rotation * Vector3.up);
			else
			{
				Vector3 lookAtPoint = transform.position + currentCamera.transform.rotation*Vector3.forward;
				if(facingYAxisOnly)
					lookAtPoint.y = transform.position.y;
				transform.LookAt(lookAtPoint, currentCamera.transform.rotation*Vector3.up);
			}
		}
	}


	/// <summary>
	/// Needs text, collider, mesh and material. The mesh is centered on the transform, shifted for
	/// the anchor and by the configured XY and Z offsets, and drawn on this object's layer.
	/// </summary>
	private void DoDrawBackground()
	{
		//quick checks
		if(textMesh && GetComponent<Collider>() && backgroundMesh && backgroundMaterial)
		{
			float textMeshTextLineCount = kUtils.GetLineCount(textMeshText);

			// Passing the floored line count keeps the box identical to the one CalcColliderSize
			// gives for layout.
			Vector3 cs = Vector3.Scale(CalcColliderSize(Mathf.FloorToInt(textMeshTextLineCount)), kUtils.GetObjectParentsScale(transform));

			// In relative mode the offset is measured in line heights. For example, box height 3
			// with 3 lines makes offsetXY (0.5, 0.2) become (0.5, 0.2) world units.
			Vector2 currentOffsetXY = (!backgroundSettings.offsetXYRelativeToTextSize) ? backgroundSettings.offsetXY : Vector2.Scale(backgroundSettings.offsetXY, new Vector2(cs.y/textMeshTextLineCount, cs.y/textMeshTextLineCount));

			backgroundMaterial.SetFloat("_ShaderOffsetZ", backgroundSettings.shaderOffsetZ);

			//compensate collider size for text anchor
			float alignX = 0;
			switch(textMesh.anchor)
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				alignX = cs.x*0.5f;
				break;

			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				alignX = 0;
				break;

			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				alignX = -cs.x*0.5f;
				break;
			}

			Graphics.DrawMesh(backgroundMesh, transform.position + (currentOffsetXY.x + alignX)*transform.right + currentOffsetXY.y*transform.up + (backgroundSettings.offsetZ)*transform.forward, transform.rotation, backgroundMaterial, gameObject.layer);
		}
	}


	public override void SetBackgroundTexture(Texture2D texture)
	{
		if(backgroundMaterial)
			backgroundMaterial.SetTexture("_Fill", texture);
	}


	/// <summary>
	/// Uses originalBackgroundTexture if set; otherwise falls back to the colored or grey texture
	/// chosen at Start.
	/// </summary>
	public override void ResetBackgroundTexture()
	{
		Texture newTexture = originalBackgroundTexture;
		if(newTexture == null)
			if(originalBackgroundTextureColored)
				newTexture = k.textManager.text3DResources.backgroundColored;
			else
				newTexture = k.textManager.text3DResources.backgroundGrey;


		if(backgroundMaterial)
			backgroundMaterial.SetTexture("_Fill", newTexture);
	}


	/// <summary>
	/// Does nothing, not even storing the value, unless the renderer has a material; in that case
	/// LateUpdate keeps retrying each frame.
	/// </summary>
	private void SetBendValue(float _bendValue)
	{
		if(GetComponent<Renderer>() && GetComponent<Renderer>().material)
		{
			GetComponent<Renderer>().material.SetFloat("_value", _bendValue);
		
			//background, hint and flag properties
			Vector3 parentsScale = kUtils.GetObjectParentsScale(transform);
			if(parentsScale.x == 0)
				parentsScale.x = 1f;
			if(backgroundMaterial)
				backgroundMaterial.SetFloat("_value", (1/parentsScale.x)*_bendValue);


			//update flag
			UpdateFlagPosition();


			//update link
			UpdateLinkPosition();


			//update hint
			UpdateHintPosition();


			//store values
			bendValue = _bendValue;
			lastBendValue = _bendValue;
		}
	}


	/// <summary>
	/// Swaps shaders by name on the text, the hint and the background. SetShadow only ever picks
	/// Normal or Shadowed; NormalAlwaysOnTop is reached only by calling this directly.
	/// </summary>
	public override void SetShaderType(Text3DShaderType shaderType)
	{
		if(textMesh && GetComponent<Renderer>() && GetComponent<Renderer>().material)
		{
			switch(shaderType)
			{
			case Text3DShaderType.Normal:
				GetComponent<Renderer>().material.shader = Shader.Find(kConstants.SHADER_TEXT3D_NORMAL);
				hintObject.GetComponent<Renderer>().material.shader = Shader.Find(kConstants.SHADER_HINT3D_NORMAL);
				backgroundMaterial.shader = Shader.Find(kConstants.SHADER_TEXT3D_BACKGROUND);
				break;
			
			case Text3DShaderType.Shadowed:
				GetComponent<Renderer>().material.shader = Shader.Find(kConstants.SHADER_TEXT3D_SHADOWED);
				hintObject.GetComponent<Renderer>().material.shader = Shader.Find(kConstants.SHADER_HINT3D_SHADOWED);
				backgroundMaterial.shader = Shader.Find(kConstants.SHADER_TEXT3D_BACKGROUND);
				break;

			case Text3DShaderType.NormalAlwaysOnTop:
				GetComponent<Renderer>().material.shader = Shader.Find(kConstants.SHADER_TEXT3D_NORMAL_AOT);
				hintObject.GetComponent<Renderer>().material.shader = Shader.Find(kConstants.SHADER_HINT3D_NORMAL);
				backgroundMaterial.shader = Shader.Find(kConstants.SHADER_TEXT3D_BACKGROUND_AOT);
				break;
			}
		}
	}


	public override bool GetOriginalShadow()
	{
		return originalShadow;
	}


	public override bool GetShadow()
	{
		return shadow;
	}


	/// <summary>
	/// The offset is re-pushed after the shader swap so the new shader receives it.
	/// </summary>
	public override void SetShadow(bool _shadow)
	{
		SetShaderType((_shadow == false) ? Text3DShaderType.Normal : Text3DShaderType.Shadowed);

		//hack, because right shadow isn't drawn by create text mesh on creation, it draws a weird shadow
		SetShadowOffset(shadowOffset);

		lastShadow = _shadow;
		shadow = _shadow;
	}


	/// <summary>
	/// Restores the shadow on/off state captured at Start, keeping the current offset.
	/// </summary>
	public override void SetOriginalShadow()
	{
		SetShaderType((originalShadow == false) ? Text3DShaderType.Normal : Text3DShaderType.Shadowed);

		//hack, because right shadow isn't drawn by create text mesh on creation, it draws a weird shadow
		SetShadowOffset(shadowOffset);

		lastShadow = originalShadow;
		shadow = originalShadow;
	}


	/// <summary>
	/// The offset is pushed only while shadow is on, but the fields are always updated. The shader
	/// vector is built as (-x, -z, y) times character size times font size over 100. For example,
	/// (0.4, 0.4, 0) at 0.1 and 100 gives (-0.04, 0, 0.04, 0).
	/// </summary>
	private void SetShadowOffset(Vector3 _shadowOffset)
	{
		//for all my lines recalc shadow offset properly
		if(shadow && textMesh)
		{
			Vector4 offset4 = new Vector4(-_shadowOffset.x*textMesh.characterSize*textMesh.fontSize/100f, -_shadowOffset.z*textMesh.characterSize*textMesh.fontSize/100f, _shadowOffset.y*textMesh.characterSize*textMesh.fontSize/100f, 0);
			GetComponent<Renderer>().material.SetVector("_Offset", offset4);
			hintObject.GetComponent<Renderer>().material.SetVector("_ShadowOffset", offset4);
		}
		lastShadowOffset = _shadowOffset;
		shadowOffset = _shadowOffset;
	}


	/// <summary>
	/// The border color's alpha follows the text alpha only while something is selected. When
	/// nothing is selected it is 0, so no border shows.
	/// </summary>
	private void SetTextColor(Color color)
	{
		//set text color
		if(GetComponent<Renderer>() && GetComponent<Renderer>().material)
			GetComponent<Renderer>().material.color = color;


		//set background color
		if(backgroundMaterial)
		{
			Color bC = backgroundMaterial.GetColor("_BColor");
			bC.a = selected != TextSelectedState.None ? color.a : 0;
			backgroundMaterial.SetColor("_BColor", bC);
		}
	}


	private void SetShadowColor(Color color)
	{
		//set text shadow color
		if(GetComponent<Renderer>() && GetComponent<Renderer>().material)
			GetComponent<Renderer>().material.SetColor("_Shadow", color);


		//set hint shadow color
		hintObject.GetComponent<Renderer>().material.SetColor("_Shadow", color);
	}


	private void SetBackgroundColor(Color color)
	{
		if(backgroundMaterial)
			backgroundMaterial.SetColor("_FColor", color);
	}


	/// <summary>
	/// RGB is halved while alpha is kept, so the hint is drawn darker than the color it is given.
	/// </summary>
	private void SetHintColor(Color color)
	{
		//set hint material color
		if(hintObject && hintObject.GetComponent<Renderer>() && hintObject.GetComponent<Renderer>().material)
			hintObject.GetComponent<Renderer>().material.color = new Color(color.r*0.5f, color.g*0.5f, color.b*0.5f, color.a);
	}


	private void SetLinkColor(Color color)
	{
		//set link material color
		if(linkObject && linkObject.GetComponent<Renderer>() && linkObject.GetComponent<Renderer>().material)
			linkObject.GetComponent<Renderer>().material.color = new Color(color.r*0.5f, color.g*0.5f, color.b*0.5f, color.a);
	}


	/// <summary>
	/// Both the line and its symbols get the same alpha.
	/// </summary>
	private void SetLinesAlpha(float alpha)
	{
		for(int i=0; i<lines.Length; i++)
			if(lines[i])
			{
				lines[i].SetLineAlpha(alpha);
				lines[i].SetSymbolsAlpha(alpha);
			}
	}


	/// <summary>
	/// Only alpha changes; the flag keeps its RGB tint.
	/// </summary>
	private void SetFlagAlpha(float alpha)
	{
		if(flagObject && flagObject.GetComponent<Renderer>() && flagObject.GetComponent<Renderer>().material)
		{
			tempColor = flagObject.GetComponent<Renderer>().material.color;
			tempColor.a = alpha;
			flagObject.GetComponent<Renderer>().material.color = tempColor;
		}
	}


	private void SetHintAlpha(float alpha)
	{
		if(hintObject && hintObject.GetComponent<Renderer>() && hintObject.GetComponent<Renderer>().material)
		{
			tempColor = hintObject.GetComponent<Renderer>().material.color;
			tempColor.a = alpha;
			hintObject.GetComponent<Renderer>().material.color = tempColor;
		}
	}


	private void SetLinkAlpha(float alpha)
	{
		if(linkObject && linkObject.GetComponent<Renderer>() && linkObject.GetComponent<Renderer>().material)
		{
			tempColor = linkObject.GetComponent<Renderer>().material.color;
			tempColor.a = alpha;
			linkObject.GetComponent<Renderer>().material.color = tempColor;
		}
	}


	private void SetFlagTexture(Texture2D texture)
	{
		if(flagObject && flagObject.GetComponent<Renderer>() && flagObject.GetComponent<Renderer>().material)
			flagObject.GetComponent<Renderer>().material.mainTexture = texture;
	}


	private void SetHintTexture(Texture2D texture)
	{
		if(hintObject && hintObject.GetComponent<Renderer>() && hintObject.GetComponent<Renderer>().material)
			hintObject.GetComponent<Renderer>().material.mainTexture = texture;
	}

	/// <summary>
	/// Besides the texture, the link's tint is reset to half the text color while its current alpha
	/// is kept.
	/// </summary>
	private void SetLinkTexture(Texture2D texture)
	{
		if(linkObject && linkObject.GetComponent<Renderer>() && linkObject.GetComponent<Renderer>().material)
		{
			linkObject.GetComponent<Renderer>().material.mainTexture = texture;
			linkObject.GetComponent<Renderer>().material.color = new Color(textColor.r*0.5f, textColor.g*0.5f, textColor.b*0.5f, linkObject.GetComponent<Renderer>().material.color.a);
		}
	}


	/// <summary>
	/// lastIsTrigger is updated so LateUpdate does not re-apply the same value. AddCollider copies
	/// isTrigger onto each new collider.
	/// </summary>
	private void SetIsTrigger(bool _isTrigger)
	{
		if(GetComponent<Collider>())
			GetComponent<Collider>().isTrigger = _isTrigger;

		lastIsTrigger = _isTrigger;
		isTrigger = _isTrigger;
	}


	/// <summary>
	/// Assigning the font's material replaces the renderer material and every property on it.
	/// </summary>
	private void SetFont(Font _font)
	{
		if(textMesh && _font)
		{
			//set textMesh font
			textMesh.font = _font;

			//set textMesh material
			GetComponent<Renderer>().material = _font.material;

			//refresh shader to avoid it's disappearing after changing material
			RefreshShader();
		}
	}

	
	/// <summary>
	/// Re-applies every shader-backed setting from the public fields. SetShadow goes first because
	/// it picks the shader the later properties are set on.
	/// </summary>
	private void RefreshShader()
	{
		SetShadow(shadow);
		SetShadowColor(shadowColor);
		SetTextColor(textColor);
		SetBackgroundColor(backgroundColor);
		SetBendValue(bendValue);
		SetVisible(visible);
	}
	#endregion
	




	#region Methods - Private - Colliders
	/// <summary>
	/// Only builds when no collider exists, so it must follow RemoveCollider to refit. The new
	/// collider's center y is halved.
	/// </summary>
	private void AddCollider()
	{
		//create collider if not exist
		if(!GetComponent<Collider>())
		{
			//add collider
			gameObject.AddComponent<BoxCollider>();
			GetComponent<Collider>().isTrigger = isTrigger;


			//calc size and position of the collider
			tempPos = (GetComponent<Collider>() as BoxCollider).center;
			tempPos.y = (GetComponent<Collider>() as BoxCollider).center.y*0.5f;
			(GetComponent<Collider>() as BoxCollider).center = tempPos;
			// The background mesh is built from the visible-line box in world-scaled units, so it
			// is rebuilt whenever the collider is.
			Vector3 boxColliderSize = Vector3.Scale(CalcColliderSize(), kUtils.GetObjectParentsScale(transform));

		
			//background mesh		
			backgroundMesh = CreateBackgroundMesh(boxColliderSize);
		}
	}


	/// <summary>
	/// DestroyImmediate (rather than the end-of-frame Destroy) is what lets AddCollider, in the
	/// same call, see no collider and build a new one.
	/// </summary>
	private void RemoveCollider()
	{
		//remove text mesh collider
		if(GetComponent<Collider>())
		{
			DestroyImmediate(GetComponent<Collider>());
			DestroyImmediate(backgroundMesh);
			backgroundMesh = null;
		}
	}


	/// <summary>
	/// The label's own collider needs visible, active, not faded and not excluded from all modes.
	/// Each child's collider additionally needs its own condition, and the child object is
	/// activated exactly when its collider is enabled.
	/// </summary>
	private void UpdateColliderEnabledState()
	{
		//update own collider state
		if(GetComponent<Collider>())
			GetComponent<Collider>().enabled = visible && gameObject.activeInHierarchy && !isFaded && excludedFrom != TextModeExclusion.AllModes;


		//update flag collider state
		if(flagObject && flagObject.GetComponent<Collider>())
		{
			flagObject.GetComponent<Collider>().enabled = visible && IsTranslatable() && gameObject.activeInHierarchy && !isFaded && nonTextComponentsVisible;
			flagObject.SetActive(flagObject.GetComponent<Collider>().enabled);
		}


		//update hint collider state
		if(hintObject && hintObject.GetComponent<Collider>())
		{
			hintObject.GetComponent<Collider>().enabled = visible && HasHint() && gameObject.activeInHierarchy && !isFaded && IsHintShowingAtCurrentCamera() && nonTextComponentsVisible;
			hintObject.SetActive(hintObject.GetComponent<Collider>().enabled);
		}


		//update link collider state
		if(linkObject && linkObject.GetComponent<Collider>())
		{
			linkObject.GetComponent<Collider>().enabled = visible && hasLink && k.links.GetVisible() && gameObject.activeInHierarchy && !isFaded && nonTextComponentsVisible;
			linkObject.SetActive(linkObject.GetComponent<Collider>().enabled);
		}
	}


	/// <summary>
	/// Hidden text gets a placeholder box twice as wide as tall, scaled from character size times
	/// font size. Visible text uses the collider size with a third of one line's height removed.
	/// For example, height 3 with 3 lines gives 3 - 1*0.333 = 2.667. Zero lines or no collider
	/// gives a zero box.
	/// </summary>
	public override Vector3 CalcColliderSize(int lineCount)
	{
		Vector3 boxColliderSize = Vector3.zero;

		//collider size
		if(hidden != TextHiddenState.Visible)
		{
			float boxColliderY = (textMesh.characterSize*textMesh.fontSize)/kConstants.TEXT3D_COLLIDER_Y_MODIFIER;
			boxColliderSize = new Vector3(2*boxColliderY, boxColliderY);
		}
		else if(textMesh && GetComponent<Collider>() && lineCount > 0)
		{
			boxColliderSize = (GetComponent<Collider>() as BoxCollider).size;
			boxColliderSize.y = boxColliderSize.y-boxColliderSize.y*1/(lineCount*1f)*0.333f;
		}

		return boxColliderSize;
	}


	public override Vector3 CalcColliderSize()
	{
		return CalcColliderSize(kUtils.GetLineCount(textMeshText));
	}
	#endregion




	#region Methods - Private - Updates - Children
	/// <summary>
	/// Puts the flag beside the text on the side where reading starts (left, or right for
	/// right-to-left languages), past the link when there is one. It then curves and rotates the
	/// flag to follow the bend. The gap is 30% of one line's height.
	/// </summary>
	private void UpdateFlagPosition()
	{
		//check if this textMesh has a collider and flag exist and has collider
		if(GetComponent<Collider>() && flagObject && flagObject.GetComponent<Collider>())
		{
			//cast to box colliders
			BoxCollider flagCollider = flagObject.GetComponent<Collider>() as BoxCollider;
			// Read unconditionally, so this method needs linkObject to exist whenever the flag
			// does.
			BoxCollider linkCollider = linkObject.GetComponent<Collider>() as BoxCollider;
		
 			//ying corner for left, yang for right, right no bend, left no bend
			Vector2 pA = new Vector2(0, 0);
			Vector2 pB = new Vector2(0, 0);

			bool rightToLeft = k.data.IsRightToLeft(languageMode);
			float textMeshTextLineCount = kUtils.GetLineCount(textMeshText);
			Vector2 boxColliderSize = CalcColliderSize();
			float gap = boxColliderSize.y/textMeshTextLineCount*0.3f;

			switch(textMesh.anchor)
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				if(rightToLeft)
					pA.x = boxColliderSize.x + flagCollider.size.x*flagObject.transform.localScale.x*0.5f + gap + (hasLink ? (linkCollider.size.x*linkObject.transform.localScale.x + gap) : 0);
				else
					pA.x = -gap - flagCollider.size.x*flagObject.transform.localScale.x*0.5f - (hasLink ? (linkCollider.size.x*linkObject.transform.localScale.x + gap) : 0);
				break;

			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				if(rightToLeft)
					pA.x = boxColliderSize.x*0.5f + flagCollider.size.x*flagObject.transform.localScale.x*0.5f + gap + (hasLink ? (linkCollider.size.x*linkObject.transform.localScale.x + gap) : 0);
				else
					pA.x = -boxColliderSize.x*0.5f - flagCollider.size.x*flagObject.transform.localScale.x*0.5f - gap - (hasLink ? (linkCollider.size.x*linkObject.transform.localScale.x + gap) : 0);
				break;

			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				if(rightToLeft)
					pA.x = flagCollider.size.x*flagObject.transform.localScale.x*0.5f + gap + (hasLink ? (linkCollider.size.x*linkObject.transform.localScale.x + gap) : 0);
				else
					pA.x = -boxColliderSize.x - flagCollider.size.x*flagObject.transform.localScale.x*0.5f - gap - (hasLink ? (linkCollider.size.x*linkObject.transform.localScale.x + gap) : 0);
				break;
			}


			//pB
			pB.x = pA.x*0.9f;
			//pA
			pA.y += Mathf.Pow(pA.x, 2)*bendValue/20f; //effect of tail on bended text
			// Pulls the point toward the center by x squared times |bend|/30. For example, pA.x -2
			// with bend 0.3 gains y 4*0.3/20 = 0.06 and moves to x -1.96.
			pA.x -= (pA.x/Mathf.Abs(pA.x))*Mathf.Pow(pA.x, 2)*Mathf.Abs(bendValue/30f);
			//pB
			pB.y += Mathf.Pow(pB.x, 2)*bendValue/20f; //effect of tail on bended text
			pB.x -= (pB.x/Mathf.Abs(pB.x))*Mathf.Pow(pB.x, 2)*Mathf.Abs(bendValue/30f);


			tempPos = flagObject.transform.localEulerAngles;
			if(bendValue >= 0)
			{
				tempPos.y = 90 - Mathf.Rad2Deg*Mathf.Asin(Mathf.Abs(pA.x-pB.x)/Vector2.Distance(pA, pB)); //arcsin, degree = pi/180
				if(rightToLeft)
					tempPos.y *= -1;
			}
			else
			{
				tempPos.y = -(90 - Mathf.Rad2Deg*Mathf.Asin(Mathf.Abs(pA.x-pB.x)/Vector2.Distance(pA, pB))); //arcsin, degree = pi/180
				if(rightToLeft)
					tempPos.y *= -1;
			}
			flagObject.transform.localEulerAngles = tempPos;


			tempPos = flagObject.transform.localPosition;
			tempPos.x = pA.x;
			// The bent height goes into local z, not y.
			tempPos.z = pA.y;
			flagObject.transform.localPosition = tempPos;
		}
	}


	/// <summary>
	/// Same layout as the flag, but placed directly beside the text, so the flag (which adds the
	/// link's width) ends up outside it.
	/// </summary>
	private void UpdateLinkPosition()
	{
		//check if this textMesh has a collider and link exist and has collider
		if(GetComponent<Collider>() && linkObject && linkObject.GetComponent<Collider>())
		{
			//cast to box collider
			BoxCollider linkCollider = linkObject.GetComponent<Collider>() as BoxCollider;

			//ying corner for left, yang for right, right no bend, left no bend
			Vector2 pA = new Vector2(0, 0);
			Vector2 pB = new Vector2(0, 0);

			bool rightToLeft = kService.data.IsRightToLeft(languageMode);
			float textMeshTextLineCount = kUtils.GetLineCount(textMeshText);
			Vector2 boxColliderSize = CalcColliderSize();
			float gap = boxColliderSize.y/textMeshTextLineCount*0.3f;

			switch(textMesh.anchor)
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				if(rightToLeft)
					pA.x = boxColliderSize.x + linkCollider.size.x*linkObject.transform.localScale.x*0.5f + gap;
				else
					pA.x = -linkCollider.size.x*linkObject.transform.localScale.x*0.5f - gap;
				break;

			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				if(rightToLeft)
					pA.x = boxColliderSize.x*0.5f + linkCollider.size.x*linkObject.transform.localScale.x*0.5f + gap;
				else
					pA.x = -boxColliderSize.x*0.5f - linkCollider.size.x*linkObject.transform.localScale.x*0.5f - gap;
				break;

			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				if(rightToLeft)
					pA.x = linkCollider.size.x*linkObject.transform.localScale.x*0.5f + gap;
				else
					pA.x = -boxColliderSize.x - linkCollider.size.x*linkObject.transform.localScale.x*0.5f - gap;
				break;
			}


			//pB
			pB.x = pA.x*0.9f;
			//pA
			pA.y += Mathf.Pow(pA.x, 2)*bendValue/20f; //effect of tail on bended text
			pA.x -= (pA.x/Mathf.Abs(pA.x))*Mathf.Pow(pA.x, 2)*Mathf.Abs(bendValue/30f);
			//pB
			pB.y += Mathf.Pow(pB.x, 2)*bendValue/20f; //effect of tail on bended text
			pB.x -= (pB.x/Mathf.Abs(pB.x))*Mathf.Pow(pB.x, 2)*Mathf.Abs(bendValue/30f);


			tempPos = linkObject.transform.localEulerAngles;
			if(bendValue >= 0)
			{
				tempPos.y = 90 - Mathf.Rad2Deg*Mathf.Asin(Mathf.Abs(pA.x-pB.x)/Vector2.Distance(pA, pB)); //arcsin, degree = pi/180
				if(rightToLeft)
					tempPos.y *= -1;
			}
			else
			{
				tempPos.y = -(90 - Mathf.Rad2Deg*Mathf.Asin(Mathf.Abs(pA.x-pB.x)/Vector2.Distance(pA, pB))); //arcsin, degree = pi/180
				if(rightToLeft)
					tempPos.y *= -1;
			}
			linkObject.transform.localEulerAngles = tempPos;


			tempPos = linkObject.transform.localPosition;
			tempPos.x = pA.x;
			tempPos.z = pA.y;
			linkObject.transform.localPosition = tempPos;
		}
	}


	/// <summary>
	/// Only runs for a non-empty hint. It goes on the opposite side from the flag, with a gap of
	/// half a line's height and 40% of the hint's width as its offset. Its yaw sign is the reverse
	/// of the flag's, so it bends the other way.
	/// </summary>
	private void UpdateHintPosition()
	{
		//check if this textMesh has a collider and hint exist and has collider
		if(hint != String.Empty && GetComponent<Collider>() && hintObject && hintObject.GetComponent<Collider>())
		{
			//cast to box collider
			BoxCollider hintCollider = hintObject.GetComponent<Collider>() as BoxCollider;

			//ying corner for left, yang for right, right no bend, left no bend
			Vector2 pA = new Vector2(0, 0);
			Vector2 pB = new Vector2(0, 0);

			bool rightToLeft = kService.data.IsRightToLeft(languageMode);
			float textMeshTextLineCount = kUtils.GetLineCount(textMeshText);
			Vector2 boxColliderSize = CalcColliderSize();
			float gap = boxColliderSize.y/textMeshTextLineCount*0.5f;

			switch(textMesh.anchor)
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				if(rightToLeft)
					pA.x = -gap;
				else
					pA.x = boxColliderSize.x + hintCollider.size.x*hintObject.transform.localScale.x*0.4f + gap;
				break;

			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				if(rightToLeft)
					pA.x = -boxColliderSize.x*0.5f - gap;
				else
					pA.x = boxColliderSize.x*0.5f + hintCollider.size.x*hintObject.transform.localScale.x*0.4f + gap;
				break;

			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				if(rightToLeft)
					pA.x = -boxColliderSize.x - gap;
				else
					pA.x = hintCollider.size.x*hintObject.transform.localScale.x*0.4f + gap;
				break;
			}
				

			//pB
			pB.x = pA.x*0.9f;
			//pA
			pA.y += Mathf.Pow(pA.x, 2)*bendValue/20f; //effect of tail on bended text
			pA.x -= (pA.x/Mathf.Abs(pA.x))*Mathf.Pow(pA.x, 2)*Mathf.Abs(bendValue/30f);
			//pB
			pB.y += Mathf.Pow(pB.x, 2)*bendValue/20f; //effect of tail on bended text
			pB.x -= (pB.x/Mathf.Abs(pB.x))*Mathf.Pow(pB.x, 2)*Mathf.Abs(bendValue/30f);


			tempPos = hintObject.transform.localEulerAngles;
			if(bendValue >= 0)
			{
				tempPos.y = -(90 - Mathf.Rad2Deg*Mathf.Asin(Mathf.Abs(pA.x-pB.x)/Vector2.Distance(pA, pB))); //arcsin, degree = pi/180
				if(rightToLeft)
					tempPos.y *= -1;
			}
			else
			{
				tempPos.y = 90 - Mathf.Rad2Deg*Mathf.Asin(Mathf.Abs(pA.x-pB.x)/Vector2.Distance(pA, pB)); //arcsin, degree = pi/180
				if(rightToLeft)
					tempPos.y *= -1;
			}
			hintObject.transform.localEulerAngles = tempPos;



			tempPos = hintObject.transform.localPosition;
			tempPos.x = pA.x;
			tempPos.z = pA.y;
			hintObject.transform.localPosition = tempPos;
		}
	}


	/// <summary>
	/// Returns false only when the current camera is Animated and hintShowWhenAnimated is off;
	/// without a camera it returns true.
	/// </summary>
	private bool IsHintShowingAtCurrentCamera()
	{
		//check if hint show on animation is allowed
		bool showHint = true;
		kCameraControl curCam = kService.cameraManager.GetCurrentCamera();
		if(curCam && curCam.HasFlag(CameraFlag.Animated) && !hintShowWhenAnimated)
			showHint = false;

		return showHint;
	}


	/// <summary>
	/// Builds a grid of four rows (outer top border, fill top, fill bottom, outer bottom border)
	/// across tesselation+4 columns. The outer columns map to texture u 0 and 1, and all inner ones
	/// to 0.5, so the border corners stay fixed while the middle stretches. For example,
	/// tesselation 0 gives 16 vertices and 9 quads.
	/// </summary>
	private Mesh CreateBackgroundMesh(Vector3 size) //background is drawn in order around collider of the text mesh
	{
		//tesselation
		backgroundSettings.tesselation = Mathf.Clamp(backgroundSettings.tesselation, 0, 100);
		// Manual tesselation is clamped to 0..100 and written back. Auto mode uses the longest
		// line's length capped at 40, so wider text gets more columns to bend with.
		int tesselation = (!backgroundSettings.autoTesselation) ? backgroundSettings.tesselation : Mathf.Clamp(kUtils.GetLongestLineLength(textMeshText), 0, 40);


		Mesh mesh = new Mesh();
		//vertices.length = 3 cells + middle part cells*4 sides
		Vector3[] vertices = new Vector3[16 + tesselation*4];
		//uv.length = 3 cells + middle part cells*4 sides
		Vector2[] uv = new Vector2[16 + tesselation*4];
		//triangles.length = cells*2 triangles*3 
		int[] triangles = new int[(3*6 + tesselation*6)*3];


		//create data (vertexes, uv mapping and triangles)
		int i = 0;


		//grow values
		Vector2 growSizeValue = new Vector2();
		Vector2 borderSizeValue = new Vector2();
		if(backgroundSettings.growRelativeToTextSize)
		{
			float textMeshTextLineCount = kUtils.GetLineCount(textMeshText);
			// In relative mode, grow and border sizes are in line heights. For example, box height
			// 3 over 3 lines makes growBackground (0.2, 0.1) become (0.2, 0.1) units.
			growSizeValue = Vector2.Scale(backgroundSettings.growBackground, new Vector2(size.y/textMeshTextLineCount, size.y/textMeshTextLineCount));
			borderSizeValue = Vector2.Scale(backgroundSettings.growBorder, new Vector2(size.y/textMeshTextLineCount, size.y/textMeshTextLineCount));
		}
		else
		{
			growSizeValue = backgroundSettings.growBackground;
			borderSizeValue = backgroundSettings.growBorder;
		}


		//left upper cell
		vertices[0]								= new Vector3(-size.x*0.5f - growSizeValue.x - borderSizeValue.x,  	 		  size.y*0.5f + growSizeValue.y + borderSizeValue.y, 0);
		vertices[1]								= new Vector3(-size.x*0.5f - growSizeValue.x - borderSizeValue.x,  	 		  size.y*0.5f + growSizeValue.y, 0);
		vertices[2]								= new Vector3(-size.x*0.5f - growSizeValue.x - borderSizeValue.x,  	 		 -size.y*0.5f - growSizeValue.y, 0);
		vertices[3]								= new Vector3(-size.x*0.5f - growSizeValue.x - borderSizeValue.x,  	 		 -size.y*0.5f - growSizeValue.y - borderSizeValue.y, 0);
		vertices[4]								= new Vector3(-size.x*0.5f - growSizeValue.x,  		 						  size.y*0.5f + growSizeValue.y + borderSizeValue.y, 0);
		vertices[5]								= new Vector3(-size.x*0.5f - growSizeValue.x,  						 	  size.y*0.5f + growSizeValue.y, 0);
		vertices[6]								= new Vector3(-size.x*0.5f - growSizeValue.x,  							    -size.y*0.5f - growSizeValue.y, 0);
		vertices[7]								= new Vector3(-size.x*0.5f - growSizeValue.x,  						 	 -size.y*0.5f - growSizeValue.y - borderSizeValue.y, 0);


		//middle cells
		float cellSizeX = (size.x + growSizeValue.x*2)/(tesselation + 1);
		int j = 0;
		// Writes columns 2 through tesselation+2. The last of these lands on the right fill edge,
		// which the right-cell block below writes again with the same coordinates.
		for(i=0, j=0; i<tesselation+1; i++) //0-tesselation
		{
			//make cell
			vertices[(i+1)*4+4]					= new Vector3(-size.x*0.5f - growSizeValue.x + cellSizeX*(i+1),  		  size.y*0.5f + growSizeValue.y + borderSizeValue.y, 0);
			vertices[(i+1)*4+5]					= new Vector3(-size.x*0.5f - growSizeValue.x + cellSizeX*(i+1),  		  size.y*0.5f + growSizeValue.y, 0);
			vertices[(i+1)*4+6]					= new Vector3(-size.x*0.5f - growSizeValue.x + cellSizeX*(i+1),  		 -size.y*0.5f - growSizeValue.y, 0);
			vertices[(i+1)*4+7]					= new Vector3(-size.x*0.5f - growSizeValue.x + cellSizeX*(i+1),  		 -size.y*0.5f - growSizeValue.y - borderSizeValue.y, 0);
		}


		//right upper cell
		vertices[vertices.Length-8]				= new Vector3(size.x*0.5f + growSizeValue.x,  		  						  size.y*0.5f + growSizeValue.y + borderSizeValue.y, 0);
		vertices[vertices.Length-7]				= new Vector3(size.x*0.5f + growSizeValue.x,  						 	  size.y*0.5f + growSizeValue.y, 0);
		vertices[vertices.Length-6]				= new Vector3(size.x*0.5f + growSizeValue.x,  							    -size.y*0.5f - growSizeValue.y, 0);
		vertices[vertices.Length-5]				= new Vector3(size.x*0.5f + growSizeValue.x,  						 	 -size.y*0.5f - growSizeValue.y - borderSizeValue.y, 0);
		vertices[vertices.Length-4]				= new Vector3(size.x*0.5f + growSizeValue.x + borderSizeValue.x,  		  size.y*0.5f + growSizeValue.y + borderSizeValue.y, 0);
		vertices[vertices.Length-3]				= new Vector3(size.x*0.5f + growSizeValue.x + borderSizeValue.x,  		  size.y*0.5f + growSizeValue.y, 0);
		vertices[vertices.Length-2]				= new Vector3(size.x*0.5f + growSizeValue.x + borderSizeValue.x,  		 -size.y*0.5f - growSizeValue.y, 0);
		vertices[vertices.Length-1]				= new Vector3(size.x*0.5f + growSizeValue.x + borderSizeValue.x,  		 -size.y*0.5f - growSizeValue.y - borderSizeValue.y, 0);


		//set uv
		uv[0] = new Vector2(0, 1);
		uv[1] = new Vector2(0, 0.5f);
		uv[2] = new Vector2(0, 0.5f);
		uv[3] = new Vector2(0, 0);

		uv[4] = new Vector2(0.5f, 1);
		uv[5] = new Vector2(0.5f, 0.5f);
		uv[6] = new Vector2(0.5f, 0.5f);
		uv[7] = new Vector2(0.5f, 0);

		for(i=0, j=0; i<tesselation+1; i++) //0-tesselation
		{
			uv[(i+1)*4+4] = new Vector2(0.5f, 1);
			uv[(i+1)*4+5] = new Vector2(0.5f, 0.5f);
			uv[(i+1)*4+6] = new Vector2(0.5f, 0.5f);
			uv[(i+1)*4+7] = new Vector2(0.5f, 0);
		}

		uv[uv.Length-8] = new Vector2(0.5f, 1);
		uv[uv.Length-7] = new Vector2(0.5f, 0.5f);
		uv[uv.Length-6] = new Vector2(0.5f, 0.5f);
		uv[uv.Length-5] = new Vector2(0.5f, 0);

		uv[uv.Length-4] = new Vector2(1, 1);
		uv[uv.Length-3] = new Vector2(1, 0.5f);
		uv[uv.Length-2] = new Vector2(1, 0.5f);
		uv[uv.Length-1] = new Vector2(1, 0);


		//set triangles for left part
		j=0;
		for(i=0; i<3; i++)
		{
			j = i*6;
			triangles[j+0] = i+0; 
			triangles[j+1] = i+4; 
			triangles[j+2] = i+1;
			triangles[j+3] = i+4; 
			triangles[j+4] = i+5; 
			triangles[j+5] = i+1;
		}

		//set triangles for middle part
		j=0;
		// Quad index i = 3*column + row maps to vertex 4*column + row by adding floor(i/3). For
		// example, i 5 gives vertex 6 (column 1, row 2). The range covers columns 1 to
		// tesselation+2, each paired with the column to its right.
		for(i=3; i<(tesselation+1)*3+6; i++)
		{
			j = i*6; 
			triangles[j+0] = i + Mathf.FloorToInt(i/3);
			triangles[j+1] = i+4 + Mathf.FloorToInt(i/3);
			triangles[j+2] = i+1 + Mathf.FloorToInt(i/3);
			triangles[j+3] = i+4 + Mathf.FloorToInt(i/3);
			triangles[j+4] = i+5 + Mathf.FloorToInt(i/3);
			triangles[j+5] = i+1 + Mathf.FloorToInt(i/3); 
		}


		mesh.Clear(); 
		mesh.vertices = vertices; 
		mesh.uv = uv; 
		mesh.triangles = triangles; 
		mesh.RecalculateNormals();
		mesh.Optimize();

		return mesh;
	}


	public override bool Has2DBehavior()
	{
		// Only unbent facing labels are treated as 2D. They are rescaled to a constant screen size
		// and follow transition cameras.
		return facing && bendValue == 0;
	}
	#endregion




	#region Methods - Private - Other
	/// <summary>
	/// Sets font size from the original, skin size and a fixed factor. Character size is then
	/// derived from the visible world height at the label's distance over screen height, so for a
	/// fixed font size the world size grows with distance and the on-screen size stays the same. It
	/// runs every Update and rebuilds the collider each time.
	/// </summary>
	private void ResizeTextMesh()
	{
		if(textMesh && Has2DBehavior() && currentCamera != null && currentCamera.target != null)
		{
			//compensate distance to the camera
			worldScreenHeight = Vector3.Distance(currentCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, 0, Vector3.Distance(currentCamera.transform.position, transform.position))), currentCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, currentCamera.GetComponent<Camera>().pixelHeight, Vector3.Distance(currentCamera.transform.position, transform.position))));
			textMesh.fontSize = Mathf.FloorToInt(originalFontSize*kGlobals.skinSize*1.4f);
			// Example: worldScreenHeight 10 and font size 56 on a 1120-pixel screen give 0.5.
			viewRectCompensation = worldScreenHeight*textMesh.fontSize/Screen.height;
			textMesh.characterSize = viewRectCompensation/(textMesh.fontSize/10f)*0.71428573f;

			float scale = 0;

			//resize hint
			scale = textMesh.fontSize*textMesh.characterSize*0.15f;
			hintObject.transform.localScale = new Vector3(scale, scale, scale);

			//resize flag
			tempPos = flagObject.transform.localPosition;
			flagObject.transform.localScale = new Vector3(scale, scale, scale);
			if(GetComponent<Collider>() != null)
				tempPos.x = (GetComponent<Collider>() as BoxCollider).size.x*(-0.5f) - scale*0.75f; //collider size is the same as first text line size
			flagObject.transform.localPosition = tempPos;
			tempPos = linkObject.transform.localPosition;
			//resize link
			scale = textMesh.fontSize*textMesh.characterSize*0.15f;
			linkObject.transform.localScale = new Vector3(scale, scale, scale);
			if(GetComponent<Collider>() != null)
				tempPos.x = (GetComponent<Collider>() as BoxCollider).size.x*(-0.5f) - scale*0.75f - (!IsTranslatable() ? 0 : flagObject.transform.localScale.x); //collider size is the same as first text line size
			linkObject.transform.localPosition = tempPos;
			
			//resize collider
			UpdateCollider();
		}
	}


	/// <summary>
	/// The layer is passed to every non-null line, so they all answer visibility the same way.
	/// </summary>
	public override void SetTextLayer(TextLayer _textLayer)
	{
		textLayer = _textLayer;

		for(int i=0; i<lines.Length; i++)
			if(lines[i])
				lines[i].SetTextLayer(_textLayer);
	}


	/// <summary>
	/// A set text layer decides visibility. Otherwise the answer is whether this object's layer is
	/// in the camera's culling mask, and false for a null camera.
	/// </summary>
	public override bool IsVisibleOnCamera(kCameraControl _cameraControl)
	{
		if(textLayer != null)
			return textLayer.IsVisibleOnCamera(_cameraControl);

		if(_cameraControl != null && kUtils.IsLayerInLayerMask(gameObject.layer, _cameraControl.GetComponent<Camera>().cullingMask))
			return true;

		return false;
	}

	#endregion
}
