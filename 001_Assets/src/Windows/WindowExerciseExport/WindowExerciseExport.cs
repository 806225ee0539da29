/*
 * Drives a Unity immediate-mode window that lists exercise types (Choice, Place, Pair, Quiz,
 * Complete), prepares the scene for the one the user picks, and on "generate" turns the current
 * scene state into a JSON exercise that is sent out with a screenshot. Awake only raises a flag,
 * so the first Update loads the items from service JSON, and later Updates reload texts and work
 * out which types the current control button and camera support, auto-selecting the first one.
 * ContentMain draws the item rows and the generate button and resizes the window, while DrawPanel
 * draws a side submenu of control buttons for the open item. An item press runs the
 * ProcessItemButtonPress coroutine, which sets selectedType and, directly or through hint, page
 * and quiz-window callbacks, isExportReady. Generate runs SendExercise: CreateExerciseData builds
 * the JSON, the coroutine waits up to five seconds for the screenshot callback, and DoSendExercise
 * hands both on.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class WindowExerciseExport : kWindow
{
	/// <summary>
	/// Rebuilt by CreateExerciseExportItems from service JSON and sorted by each item's order; an
	/// item's visible flag decides whether its row is drawn at all, its state flag (set by
	/// CheckAvailableExercises) whether pressing it does anything.
	/// </summary>
	public WindowExerciseExportItem[] 	exerciseExportItems 					= new WindowExerciseExportItem[0];
	
	/// <summary>
	/// Scaled by kGlobals.skinSize in ContentMain, so the window is never narrower than this many
	/// skin units.
	/// </summary>
	public int							minimumWindowWidth						= 180;
	/// <summary>
	/// Pixel floor for the submenu panel width in DrawPanel, applied after measuring the title and
	/// every button label.
	/// </summary>
	public int							minimumPanelWidth						= 150;
	
	// Texts
	private string						buttonText								= string.Empty;
	/// <summary>
	/// Untranslated generate-button label; buttonText holds the same string passed through
	/// kConverter.TextToRTL when the language is right-to-left.
	/// </summary>
	private string						rawButtonText							= string.Empty;
	/// <summary>
	/// Id of the template button whose quiz ids list is non-empty, found by
	/// CheckAvailableExercises; when several buttons qualify the last one wins, and an empty value
	/// keeps the Quiz item disabled.
	/// </summary>
	private string						quizButtonId							= string.Empty;
	/// <summary>
	/// Filled by the screenshot callback; SendExercise clears it before asking for an image and
	/// polls it until it is non-empty or the wait runs out.
	/// </summary>
	private string						imageEncodedText						= string.Empty;
	
	// Flags
	private bool						initialize								= false;
	/// <summary>
	/// False means the next Update must call LoadTexts and CheckAvailableExercises; UpdateTexts and
	/// OnDisable clear it so that work runs again on the next frame the window updates.
	/// </summary>
	private bool						textsUpdated							= false;
	/// <summary>
	/// Gates both the generate button's style and ProcessGenerateButtonPress; set by the item-press
	/// cases and by the hint, page and quiz-window callbacks.
	/// </summary>
	private bool						isExportReady							= false;
	/// <summary>
	/// True only when ProcessItemButtonPress opened the info page for Complete, so this window
	/// hides the info page only when it was the one that showed it.
	/// </summary>
	private bool						infoPageOpened							= false;
	/// <summary>
	/// Raised by ShowRandomHint and exposed through IsHintLocked; cleared when no hint can be shown
	/// and by the control-button, camera-change and page-hide callbacks.
	/// </summary>
	private bool						hintLocked								= false;
	/// <summary>
	/// Recomputed every DrawPanel call from the window position and screen edges.
	/// </summary>
	private bool						isPanelOnRightSide						= true;
	
	/// <summary>
	/// Turns off both the submenu toggles in ContentMain and the whole DrawPanel pass when false.
	/// </summary>
	private bool						useSubPanel								= true;
	
	// Templates
	private TemplateEventManager 		templateManager							= null;
	/// <summary>
	/// Both lookups are filled by FindObjectOfType in Awake and again in OnEnable when still null;
	/// most availability checks do nothing while either is missing.
	/// </summary>
	private LanguageElementConnections	languageElementConnections				= null;
	
	// Quizes
	private WindowQuiz[]				windowQuiz								= new WindowQuiz[0];
	/// <summary>
	/// The quiz fields below are scratch values copied in CreateExerciseData from the last quiz
	/// window that has answers, then written into the Quiz JSON.
	/// </summary>
	private string						quizQuestion							= string.Empty;
	private string						quizTranslationId						= string.Empty;
	private string[] 					quizAnswers 							= new string[0];
	private string[] 					quizAnswersIds 							= new string[0];
	private int[] 						quizCorrectAnswer 						= new int[0];
	
	// Texts
	private kAsset 						selectedTextRight 						= null;
	/// <summary>
	/// Wrong answers for Choice; SelectRandomTexts fills up to three at random, while manual clicks
	/// in AddTextToSelectedTexts may grow it to selectedTextWrongLimit.
	/// </summary>
	private kAsset[] 					selectedTextWrong 						= new kAsset[0];
	/// <summary>
	/// When a click would add a seventh wrong text, the oldest one at index 0 is dropped first, so
	/// at most six are kept.
	/// </summary>
	private int							selectedTextWrongLimit					= 6;
	
	// Rects
	private Vector2 					contentSize 							= new Vector2(0, 0);
	/// <summary>
	/// Scratch sizes reused across draw calls; they carry no meaning between frames.
	/// </summary>
	private Vector2 					labelSize 								= new Vector2(0, 0);
	private Vector2 					panelItemSize 							= new Vector2(0, 0);
	
	// Sizes
	private int 						panelItemHeight							= 0;
	/// <summary>
	/// Height of the row currently being drawn: the larger of the bold label height plus item
	/// margins and padding, and the row's icon height.
	/// </summary>
	private int 						windowItemHeight						= 0;
	/// <summary>
	/// Width of the submenu panel content, reset to the title width each DrawPanel call and widened
	/// by each button label.
	/// </summary>
	private int 						panelMaxWidth 							= 0;
	/// <summary>
	/// A multi-line control-button label is shown joined on one line only while the joined text is
	/// at most this many characters; longer ones keep their line breaks.
	/// </summary>
	private int							panelItemOneLineCharacterLimit			= 25;
	private float						activeButtonHeight						= 0.0f;
	private float 						windowMaxWidth							= 0.0f;
	/// <summary>
	/// Horizontal space one icon takes in a row (texture width plus icon margins and padding),
	/// added to label widths when sizing the window.
	/// </summary>
	private float						iconOffset								= 0.0f;
	
	// Control buttons
	private ControlButtonStruct[]		controlButtonsWithTexts					= new ControlButtonStruct[0];
	/// <summary>
	/// Buttons whose cameras render at least one 2D text that has a hint; feeds the Pair submenu.
	/// </summary>
	private ControlButtonStruct[]		controlButtonsWithHints					= new ControlButtonStruct[0];
	/// <summary>
	/// Every control button with a non-empty infoId; feeds the Complete submenu and the visibility
	/// of the Complete item.
	/// </summary>
	private ControlButtonStruct[]		controlButtonsWithInfos					= new ControlButtonStruct[0];
	/// <summary>
	/// Points at whichever of the three lists matches submenuType during DrawPanel.
	/// </summary>
	private ControlButtonStruct[]		controlButtonsSubmenu					= new ControlButtonStruct[0];
	
	// Export types
	private ExerciseExportType			selectedType							= ExerciseExportType.None;
	/// <summary>
	/// Previous value of selectedType, compared every Update so OnSelectedTypeChanged fires once
	/// per change.
	/// </summary>
	private ExerciseExportType			lastSelectedType						= ExerciseExportType.None;
	/// <summary>
	/// Type whose submenu panel is open; None closes the panel and makes the mouse and touch checks
	/// ignore panelRect.
	/// </summary>
	private ExerciseExportType			submenuType								= ExerciseExportType.None;
	/// <summary>
	/// Type to select after a submenu press switched control buttons; SelectFirstAvailableItem
	/// starts it and resets this to None.
	/// </summary>
	private ExerciseExportType			queuedType								= ExerciseExportType.None;
	
	// Textures and styles
	private Texture						iconTexture								= null;
	/// <summary>
	/// Inactive and enabled submenu toggle icons for both directions, loaded from the skin by
	/// UpdateTextures; the enabled pair is drawn on the row whose submenu is open.
	/// </summary>
	private Texture2D					panelToggleIconLeft						= null;
	private Texture2D					panelToggleIconRight					= null;
	private Texture2D					panelToggleIconLeftEnabled				= null;
	private Texture2D					panelToggleIconRightEnabled				= null;
	private GUIStyle 					iconStyle 								= null;
	private GUIStyle 					panelToggleIconStyle 					= null;
	private GUIStyle 					separatorStyle 							= null;
	private GUIStyle 					labelBoldStyle 							= null;
	private GUIStyle 					itemActiveStyle 						= null;
	private GUIStyle 					itemInactiveStyle 						= null;
	private GUIStyle 					selectedButtonStyle 					= null;
	private GUIStyle 					windowContentStyle 						= null;
	private GUIStyle 					enabledButtonStyle						= null;
	private GUIStyle 					disabledButtonStyle 					= null;
	private GUIStyle 					activeButtonStyle 						= null;
	
	// Submenu styles
	private GUIStyle 					windowPanelStyle						= null;
	private GUIStyle 					windowPanelItemStyle					= null;
	private GUIStyle 					windowPanelSeparatorStyle				= null;
	private GUIStyle 					windowPanelTitleStyle					= null;
	
	// Rects
	private Rect 						itemRect;
	private Rect 						iconRect;
	private Rect 						buttonRect;
	private Rect 						separatorRect;
	/// <summary>
	/// Kept between frames so IsMouseOverWindow and IsTouchOverWindow can test the last drawn panel
	/// position.
	/// </summary>
	private Rect 						panelRect;
	private Rect 						panelToggleRect;
	private Rect 						panelItemRect;
	private Rect 						panelSeparatorRect;
	private Rect 						panelTitleRect;
	
	// Init row actual window node
	public override void Awake ()
	{
		// Base setup runs first, then the window id and the two scene lookups are set.
		base.Awake();
		
		id 			= kConstants.EE_WINDOW_ID;
		
		if(templateManager == null) templateManager = (TemplateEventManager) FindObjectOfType(typeof(TemplateEventManager));
		if(languageElementConnections == null) languageElementConnections = (LanguageElementConnections) FindObjectOfType(typeof(LanguageElementConnections));
		
		origEnabled				= false;
		// The real setup is deferred to the first Update through this flag, which is consumed once
		// there.
		initialize 				= true;
	}
	
	// Update row actual window node
	public override void Update ()
	{
		base.Update ();
		
		// One-time setup: the quiz windows are cached before CreateExerciseExportItems because
		// HasDefaultQuiz reads windowQuiz when deciding whether the Quiz item is visible.
		// UpdateTexts clears textsUpdated so the block below also runs on this same frame, and
		// Reset leaves selectedType at None so the later availability check can auto-select an
		// item.
		if(initialize)
		{
			windowQuiz = k.control.GetWindowQuiz();
			
			CreateExerciseExportItems();
			UpdateTexts();
			Reset();
			
			initialize = false;
		}
		
		// Runs after every UpdateTexts or OnDisable: labels are reloaded first, then item states
		// are recomputed, which may start an item-press coroutine through
		// SelectFirstAvailableItem.
		if(!textsUpdated)
		{
			LoadTexts();
			textsUpdated = true;
			
			CheckAvailableExercises();
		}
		
		// Change detection by polling: any write to selectedType, from a coroutine, callback or
		// Reset, is reported here on the next Update; the handler reads only the first two
		// parameters.
		if(lastSelectedType != selectedType)
		{
			object[] _params = {lastSelectedType, selectedType, null};
			OnSelectedTypeChanged(_params);
			
			lastSelectedType = selectedType;
		}
	}
	
	// Reset
	public override void Reset ()
	{
		iconType 		= WindowIconType.Quiz;
		titleAlign 		= WindowTitleAlign.Center;
		// Right-to-left languages anchor the window on the left edge, others on the right, both at
		// the bottom.
		horizontalAlign	= !k.data.IsRightToLeft() ? HorizontalAlign.Right : HorizontalAlign.Left;
		verticalAlign	= VerticalAlign.Bottom;
		selectedType	= ExerciseExportType.None;
	}
	
	public override ExerciseExportType GetSelectedType() { return selectedType; }
	public override kAsset GetSelectedTextRight() { return selectedTextRight; }
	public override kAsset[] GetSelectedTextWrong() { return selectedTextWrong; }
	
	/// <summary>
	/// Looks at every 2D text regardless of camera; an empty text list gives false. HasHint, by
	/// contrast, looks only at texts of the current camera.
	/// </summary>
	public override bool HasText2DWithHint()
	{
		bool _state = false;
		
		for(int i = 0; i < k.textManager.text2Ds.Length; i++)
		{
			if(!string.IsNullOrEmpty(k.textManager.text2Ds[i].hint))
			{
				_state = true;
				break;
			}
		}
		
		return _state;
	}
	
	//============================================================================================================
	// EXPORTS
	//============================================================================================================
	
	// Create exercise export items
	public override void CreateExerciseExportItems()
	{
		// Starts from an empty array, so if the service JSON has no "windowExerciseExportItems"
		// key the window keeps no items and Content draws nothing.
		exerciseExportItems = new WindowExerciseExportItem[0];
		
		if(kJson.JsonContainsKey(kData.service,"windowExerciseExportItems"))
		{
			LitJson.JsonData _items = kData.service["windowExerciseExportItems"];
			if(_items != null)
			{
				// Each map entry becomes one item, built from its key and JSON value.
				foreach (System.Collections.Generic.KeyValuePair<string, LitJson.JsonData> _item in _items)
				{
					WindowExerciseExportItem _newItem = new WindowExerciseExportItem();
					_newItem.JsonToObject(_item.Key,_item.Value);
					
					// Items hidden here are still added to the array, so LoadTexts can give them
					// labels; only drawing skips them. Quiz needs a default-logic quiz window,
					// Pair a 2D text with a hint, Choice and Place at least two 2D texts.
					if(_newItem.visible)
					{
						if(_newItem.type == ExerciseExportType.Quiz && !HasDefaultQuiz())
						{
							_newItem.visible = false;
						}
						else if(_newItem.type == ExerciseExportType.Pair && !HasText2DWithHint())
						{
							_newItem.visible = false;
						}
						else if(_newItem.type == ExerciseExportType.Choice || _newItem.type == ExerciseExportType.Place)
						{
							if(k.textManager.text2Ds.Length < 2)
							{
								_newItem.visible = false;
							}
						}
						else if(_newItem.type == ExerciseExportType.Complete)
						{
							// Depends on controlButtonsWithInfos, which is filled by
							// CheckButtonAvailabilityByExerciseType from OnEnable; while that list
							// is still empty at this point, the Complete item is hidden.
							if(controlButtonsWithInfos.Length == 0) _newItem.visible = false;
						}
					}
					
					// AddArrays builds a new array each time, so the item list grows by one copy
					// per entry.
					exerciseExportItems = (WindowExerciseExportItem[])(RuntimeServices.AddArrays(typeof(WindowExerciseExportItem), exerciseExportItems, new WindowExerciseExportItem[] {_newItem}));
				}
			}
			
			if(exerciseExportItems.Length > 0)
			{
				// Orders rows by their order field through the comparer below; with an empty list
				// nothing is sorted.
				kUtils.SelectionSort(exerciseExportItems, CompareButtonOrders);
			}
		}
	}
	
	// Compare export items by their order
	private int CompareButtonOrders(object item1, object item2)
	{
		// Returns -1, 0 or 1 by the numeric order field; equal orders compare as 0, leaving their
		// relative placement to kUtils.SelectionSort.
		int result = 0;
		
		if((item1 as WindowExerciseExportItem).order < (item2 as WindowExerciseExportItem).order) result = -1;
		if((item1 as WindowExerciseExportItem).order > (item2 as WindowExerciseExportItem).order) result = 1;
		
		return result;
	}
	
	public override void UpdateTexts()
	{ 
		// Does no loading itself; the next Update sees the cleared flag and reloads labels and
		// availability.
		textsUpdated = false;
	}
	
	
	
	// Update textures
	public override void UpdateTextures()
	{
		// Called from OnReady and OnSkinChanged so the submenu toggle icons follow the active
		// skin; LTR and RTL variants are loaded separately because the toggle sits on opposite
		// sides.
		panelToggleIconRight 		= k.skinManager.LoadTextureFromSkin("GUI Window Exercise Export Submenu Icon Inactive LTR");
		panelToggleIconLeft 		= k.skinManager.LoadTextureFromSkin("GUI Window Exercise Export Submenu Icon Inactive RTL");
		panelToggleIconRightEnabled = k.skinManager.LoadTextureFromSkin("GUI Window Exercise Export Submenu Icon LTR");
		panelToggleIconLeftEnabled 	= k.skinManager.LoadTextureFromSkin("GUI Window Exercise Export Submenu Icon RTL");
	}
	
	public override kAsset[] GetTextsByCurrentCamera()
	{
		// Returns an empty array when there is no camera manager or no current camera, so callers
		// can loop without null checks.
		kAsset[] _texts = new kAsset[0];
		
		if(k.cameraManager != null && k.cameraManager.GetCurrentCamera() != null)
		{
			_texts = GetTextsByCamera(k.cameraManager.GetCurrentCamera().camera);
		}
		
		return _texts;
	}
	
	public override kAsset[] GetTextsByCamera(Camera _camera)
	{
		kAsset[] _texts = new kAsset[0];
		
		// 2D texts are collected before 3D texts, null entries are skipped, and a text is kept
		// only when languageElementConnections says the camera renders its layer; with either
		// manager missing the result is empty.
		if(k.textManager != null && languageElementConnections != null)
		{
			for(int i = 0; i < k.textManager.text2Ds.Length; i++)
				if(k.textManager.text2Ds[i] != null && languageElementConnections.IsLayerRendered(_camera, k.textManager.text2Ds[i].gameObject.layer))
					_texts = (kAsset[])RuntimeServices.AddArrays(typeof(kAsset), _texts, new kAsset[] {k.textManager.text2Ds[i]});
			
			for(int i = 0; i < k.textManager.text3Ds.Length; i++)
				if(k.textManager.text3Ds[i] != null && languageElementConnections.IsLayerRendered(_camera, k.textManager.text3Ds[i].gameObject.layer))
					_texts = (kAsset[])RuntimeServices.AddArrays(typeof(kAsset), _texts, new kAsset[] {k.textManager.text3Ds[i]});
		}
		
		return _texts;
	}
	
	public override bool HasHint()
	{
		bool _state = false;
		// Only texts of the current camera count; in the condition below each && pair binds before
		// the ||, so either a 2D or a 3D text with a non-empty hint makes the result true.
		kAsset[] texts = GetTextsByCurrentCamera();
		
		for(int i = 0; i < texts.Length; i++)
		{
			if((texts[i] as kText2D) != null && !string.IsNullOrEmpty((texts[i] as kText2D).hint) 
			|| (texts[i] as kText3D) != null && !string.IsNullOrEmpty((texts[i] as kText3D).hint))
			{	
				_state = true;
				break;
			}
		}
		
		return _state;
	}
	
	public override bool IsTextVisible(kAsset _text)
	{
		// Assets that are neither kText2D nor kText3D fall through both checks and count as
		// visible.
		bool _state = true;
		
		kText2D _text2D = _text as kText2D;
		kText3D _text3D = _text as kText3D;
		
		if(_text2D != null)
		{
			// A 2D text is hidden when its flag is off, its material alpha is below 0.4, or its
			// screen position lies outside 0..Screen.width by 0..Screen.height or behind the view
			// (z < 0); for example x = -5 makes it hidden.
			if(!_text2D.visible || _text2D.GetGUITextComponent().material.color.a < 0.4f || _text2D.GetScreenPosition().x < 0 || _text2D.GetScreenPosition().x > Screen.width || _text2D.GetScreenPosition().y < 0 || _text2D.GetScreenPosition().y > Screen.height || _text2D.GetScreenPosition().z < 0)
				_state = false;
		}
		
		if(_text3D != null)
		{
			// 3D texts use the mesh color alpha with the same 0.4 threshold plus the text's own
			// camera-visibility test.
			if(!_text3D.visible || _text3D.GetTextMesh().color.a < 0.4f || !_text3D.IsVisibleForCamera())
				_state = false;
		}
		
		return _state;
	}
	
	public override bool HasText(kAsset _text)
	{
		// Like IsTextVisible, other asset types count as having text.
		bool _state = true;
		
		kText2D _text2D = _text as kText2D;
		kText3D _text3D = _text as kText3D;
		
		if(_text2D != null && !_text2D.HasText()) _state = false;
		if(_text3D != null && !_text3D.HasText()) _state = false;
		
		return _state;
	}
	
	public override IEnumerator SelectRandomTexts()
	{
		// Nothing happens while the window is disabled; the 0.3 second wait also delays the Choice
		// case of ProcessItemButtonPress, which yields on this coroutine.
		if(enabled)
		{
			yield return new WaitForSeconds(0.3f);
			
			int i = 0;
			kAsset[] currentTexts = GetTextsByCurrentCamera();
			
			// Empty texts are dropped by walking backwards so removals do not shift the indices
			// still to be visited; the helper returns a new array each time.
			for(i = currentTexts.Length - 1; i >= 0; i--)
				if(!HasText(currentTexts[i])) currentTexts = RemoveItemFromArrayAtIndex(currentTexts, i);

			if(currentTexts.Length > 0)
			{
				// The right answer must also pass IsTextVisible, but wrong answers are drawn from
				// every non-empty text of the camera, visible or not; the filtering below builds
				// new arrays, so currentTexts itself is unchanged.
				kAsset[] currentTextsRight = currentTexts;
				
				for(i = currentTextsRight.Length - 1; i >= 0; i--)
					if(!IsTextVisible(currentTextsRight[i])) currentTextsRight = RemoveItemFromArrayAtIndex(currentTextsRight, i);
				
				if(currentTextsRight.Length > 0)
				{
					ClearSelectedTexts();
					selectedTextRight = currentTextsRight[Random.Range(0, currentTextsRight.Length)];

					kAsset randomTextWrong = null;
					bool hasAlready = false;
					// Wants at most three wrong answers and at most one fewer than the candidates;
					// with 3 non-empty texts it stops at 2, with 1 text it picks none. Since the
					// right answer is one of the candidates, the other Length-1 are distinct picks
					// the random draw can reach.
					while(selectedTextWrong.Length < 3 && selectedTextWrong.Length < currentTexts.Length - 1)
					{
						hasAlready = false;
						randomTextWrong = currentTexts[Random.Range(0, currentTexts.Length)];

						// Draws that hit the right answer or an already chosen wrong answer are
						// discarded and redrawn.
						if(randomTextWrong == selectedTextRight) 
							hasAlready = true;

						for(i = 0; i < selectedTextWrong.Length; i++)
						{
							if(randomTextWrong == selectedTextWrong[i]) 
							{
								hasAlready = true;
								break;
							}
						}
						
						if(!hasAlready) 
							selectedTextWrong = (kAsset[])RuntimeServices.AddArrays(typeof(kAsset), selectedTextWrong, new kAsset[] {randomTextWrong});
					}
					
					// Colors the new right answer green and the wrong ones red, restoring every
					// other text of the camera.
					UpdateBackgrounds(currentTexts);
				}
			}
		}
	}
	
	public override void ShowRandomHint()
	{
		int i = 0;
		kAsset[] _texts = GetTextsByCurrentCamera();
		int[] _ids = new int[0];
		
		// Locked up front; the lock is released below only when no text has a hint, and stays on
		// when a hint is shown or already showing.
		hintLocked = true;
		
		// Collects indices of current-camera texts whose hint is non-empty after trimming, then
		// picks one at random.
		for(i = 0; i < _texts.Length; i++)
			if((_texts[i] as kText2D) != null && !string.IsNullOrEmpty((_texts[i] as kText2D).hint.Trim()) 
			|| (_texts[i] as kText3D) != null && !string.IsNullOrEmpty((_texts[i] as kText3D).hint.Trim())) _ids = (int[])RuntimeServices.AddArrays(typeof(int), _ids, new int[] {i});
		
		kAsset _randomText = _ids.Length > 0 ? _texts[_ids[Random.Range(0, _ids.Length)]] : null;
		
		if(_randomText == null) 
		{
			hintLocked = false;
			return;
		}
		
		// If the hint on screen already belongs to the chosen text, nothing is re-shown.
		if(k.textHint.GetHint() != null && k.textHint.GetHint().parent == _randomText)
		{
			return;
		}
		
		// The hint is built from the text's own hint fields; a text with a customHint component
		// shows it there, otherwise the shared k.textHint shows it.
		HintStruct _newHint = new HintStruct();
		_newHint.parent = _randomText;
		
		if((_randomText as kText2D) != null)
		{
			_newHint.rawText 		= (_randomText as kText2D).hint;
			_newHint.uptime 		= (_randomText as kText2D).hintUptime;
			_newHint.maxWidth 		= (_randomText as kText2D).hintMaxWidth;
			_newHint.languageMode 	= (_randomText as kText2D).GetLanguageMode();
		}
		else if((_randomText as kText3D) != null)
		{
			_newHint.rawText 	= (_randomText as kText3D).hint;
			_newHint.uptime 	= (_randomText as kText3D).hintUptime;
			_newHint.maxWidth 	= (_randomText as kText3D).hintMaxWidth;
			_newHint.languageMode= (_randomText as kText3D).GetLanguageMode();
		}
		
		if((_randomText as kText2D) != null && (_randomText as kText2D).customHint)
		{
			(_randomText as kText2D).customHint.Show(_newHint);
		}
		else if((_randomText as kText3D) != null && (_randomText as kText3D).customHint)
		{
			(_randomText as kText3D).customHint.Show(_newHint);
		}
		else
		{
			k.textHint.Show(_newHint);
		}
	}
	
	/// <summary>
	/// Single writer of isExportReady apart from the initializer; every readiness change goes
	/// through here.
	/// </summary>
	public override void SetReady (bool _state) { isExportReady = _state; }
	
	public override bool HasDefaultQuiz()
	{
		bool _state = false;
		
		// Uses the cached quiz windows, falling back to k.control.GetWindowQuiz while the cache is
		// empty, as it is before the first Update.
		WindowQuiz[] _quizes = new WindowQuiz[0];
		_quizes = windowQuiz;
		if(_quizes.Length == 0) _quizes = k.control.GetWindowQuiz();
		
		for(int i = 0; i < _quizes.Length; i++)
		{
			if(_quizes[i].IsDefaultLogic())
			{
				_state = true;
				break;
			}
		}
		
		return _state;
	}
	
	public override bool IsTextSelected(kAsset _text)
	{
		// Reports whether the asset is the right answer or any of the wrong ones, compared with
		// ==.
		bool _state = false;
		
		for(int i = 0; i < selectedTextWrong.Length; i++)
		{
			if(selectedTextWrong[i] == _text)
			{
				_state = true;
				break;
			}
		}
		
		if(selectedTextRight == _text) _state = true;
		
		return _state;
	}
	
	public override bool IsMouseOverWindow()
	{
		// Starts from the base answer; while enabled, also true when the mouse is over the window
		// or, only with a submenu open, over panelRect. Both rects go through
		// kUtils.ReverseYAndHeight before being tested against Input.mousePosition.
		bool _state = base.IsMouseOverWindow();
		
		if(enabled)
		{
			if(kUtils.ReverseYAndHeight(windowRect).Contains(Input.mousePosition) || (submenuType != ExerciseExportType.None && kUtils.ReverseYAndHeight(panelRect).Contains(Input.mousePosition)))
				_state = true;
		}
		
		return _state;
	}
	
	public override bool IsTouchOverWindow()
	{
		bool _state = base.IsTouchOverWindow();
		
		if(enabled)
		{
			if(Input.touchCount > 0)
			{
				// Only the most recent touch (index touchCount - 1) is tested, first against the
				// window and then, with a submenu open, against the panel.
				Rect tmp = kUtils.ReverseYAndHeight(windowRect);
				bool touchInside = tmp.Contains (Input.GetTouch(Input.touchCount - 1).position);
				if(!touchInside)
				{
					if(submenuType != ExerciseExportType.None)
					{
						Rect tmp2 = kUtils.ReverseYAndHeight (panelRect);
						touchInside = tmp2.Contains(Input.GetTouch(Input.touchCount - 1).position);
					}
				}
				if (touchInside) 
				{
					_state = true;
				}
			}
		}
		
		return _state;
	}
	
	protected override GUIStyle GetCurrentContentStyle ()
	{
		// Falls back to GUIStyle.none when no GUI skin is active, so ContentMain always has a
		// style to read margins from.
		GUIStyle _currentStyle 	= GUIStyle.none;
		GUISkin _currentSkin 	= kService.skinManager.GetCurrentGUISkin();
		
		if(_currentSkin) _currentStyle = _currentSkin.GetStyle("Exercise Export Window");
		
		return _currentStyle;
	}
	
	
	
    public override void Content (Rect rect, bool isRTL, Event @event)
    {
		// ContentMain reads exerciseExportItems[0], so it must not run with an empty list.
		if(exerciseExportItems.Length > 0) ContentMain(rect, isRTL, @event);
	}
	
	// Main content
    protected override void ContentMain (Rect rect, bool isRTL, Event @event)
    { 
		// kY is the running vertical offset inside the group; each visible row, separator and the
		// generate button advance it, and its final value becomes the window height.
		int i 				= 0;
		int kY 				= 0;
		int _topLinesIndex	= 0;
		
		// Get styles
		iconStyle 				= GUI.skin.GetStyle("Exercise Export Item Icon");
		panelToggleIconStyle 	= GUI.skin.GetStyle("Exercise Export Item Panel Toggle Icon");
		separatorStyle 			= GUI.skin.GetStyle("Exercise Export Separator");
		labelBoldStyle 			= GUI.skin.GetStyle("Label Bold");
		itemActiveStyle 		= GUI.skin.GetStyle("Exercise Export Item Active");
		itemInactiveStyle 		= GUI.skin.GetStyle("Exercise Export Item Inactive");
		selectedButtonStyle 	= GUI.skin.GetStyle("Exercise Export Item Selected");
		windowContentStyle		= GetCurrentContentStyle();
		enabledButtonStyle		= GUI.skin.GetStyle("Exercise Export Button Enabled");
		disabledButtonStyle 	= GUI.skin.GetStyle("Exercise Export Button Disabled");
		
		// The first item's inactive icon sets the icon offset used in the width pass; each row
		// recomputes it from its own icon later.
		iconTexture 			= exerciseExportItems[0].iconInactive; 
		iconOffset 				= iconTexture.width + iconStyle.margin.horizontal + iconStyle.padding.horizontal;
		
		windowMaxWidth = 0;
		windowItemHeight = 0;
		
		Texture panelToggleIcon = null;
		
		// The group uses contentSize computed at the end of the previous call, so a size change
		// shows up one frame later.
		GUI.BeginGroup(new Rect(rect.x + windowContentStyle.margin.left + windowContentStyle.padding.left, rect.y + windowContentStyle.margin.top + windowContentStyle.padding.top, contentSize.x, contentSize.y), windowContentStyle);
		
		// Determine widest button
		for(i = 0; i < exerciseExportItems.Length; i++)
		{
			// Ends as the index of the last visible item; separators are drawn after every visible
			// row before it. With visible items 0, 1 and 3 it ends at 3, and separators follow
			// rows 0 and 1.
			if(exerciseExportItems[i].visible) _topLinesIndex = i;
			
			labelSize = labelBoldStyle.CalcSize(new GUIContent(exerciseExportItems[i].text));
			// Window width is the widest bold label plus icon offset and item margins and padding,
			// floored at minimumWindowWidth times kGlobals.skinSize; hidden items are measured
			// too. With a minimum of 180 and a skin size of 1.5 the floor is 270.
			windowMaxWidth = Mathf.Max(
				windowMaxWidth, 
				labelSize.x + iconOffset + itemActiveStyle.padding.horizontal + itemActiveStyle.margin.horizontal, 
				minimumWindowWidth * kGlobals.skinSize
			);
		}
		
		// Second pass: lays out and draws only visible rows, re-measuring each so the width and
		// row height match its own icon.
		for(i = 0; i < exerciseExportItems.Length; i++)
		{	
			if(exerciseExportItems[i].visible)
			{	
				// Get styles
				panelToggleIcon 		= !k.data.IsRightToLeft() ? panelToggleIconRight : panelToggleIconLeft;
				
				// The row whose submenu is open gets the enabled toggle icon.
				if(exerciseExportItems[i].type == submenuType)
				{
					panelToggleIconStyle = GUI.skin.GetStyle("Exercise Export Item Panel Toggle Icon");
					panelToggleIcon = !k.data.IsRightToLeft() ? panelToggleIconRightEnabled : panelToggleIconLeftEnabled;
				}
				
				iconTexture 			= exerciseExportItems[i].iconInactive; 
				iconOffset 				= iconTexture.width + iconStyle.margin.horizontal + iconStyle.padding.horizontal;
				
				// Inactive items use the inactive style, active ones the active style; the
				// selected item overrides both and switches to its active icon.
				GUIStyle itemStyle		= new GUIStyle(!exerciseExportItems[i].state ? itemInactiveStyle : itemActiveStyle);
					
				if(exerciseExportItems[i].type == selectedType)
				{
					itemStyle = selectedButtonStyle;
					iconTexture = exerciseExportItems[i].iconActive; 
				}
				
				labelSize = labelBoldStyle.CalcSize(new GUIContent(exerciseExportItems[i].text));
				windowMaxWidth = Mathf.Max(
					windowMaxWidth, 
					labelSize.x + iconOffset + itemActiveStyle.padding.horizontal + itemActiveStyle.margin.horizontal, 
					minimumWindowWidth * kGlobals.skinSize
				);
				
				// Row height is the larger of label height plus item margins and padding and the
				// icon height.
				windowItemHeight = (int)Mathf.Max(
					labelSize.y + itemActiveStyle.margin.vertical + itemActiveStyle.padding.vertical,
					iconTexture.height, iconTexture.height
				);
			
				// Draw rects
				if(k.data.IsRightToLeft())
				{
					// In right-to-left layout the icon sits at the row's right edge and the
					// submenu toggle at the left; the else branch mirrors this.
					itemRect = new Rect(rect.x, rect.y + kY, windowMaxWidth, windowItemHeight);
					iconRect = new Rect(
						rect.x + windowMaxWidth - (iconStyle.margin.horizontal + iconStyle.padding.horizontal + iconTexture.width),
						rect.y + kY,
						iconTexture.width,
						windowItemHeight
					);
					panelToggleRect = new Rect(
						panelToggleIconStyle.margin.left,
						rect.y + kY + panelToggleIconStyle.margin.top + panelToggleIconStyle.padding.top, 
						panelToggleIconStyle.fixedWidth,
						panelToggleIconStyle.fixedHeight
					);
				}
				else
				{
					itemRect = new Rect(rect.x, rect.y + kY, windowMaxWidth, windowItemHeight);
					iconRect = new Rect(
						rect.x + iconStyle.margin.left + iconStyle.padding.left,
						rect.y + kY,
						iconTexture.width,
						windowItemHeight
					);
					panelToggleRect = new Rect(
						rect.x + windowMaxWidth - (panelToggleIconStyle.margin.right + panelToggleIconStyle.fixedWidth),
						rect.y + kY + panelToggleIconStyle.margin.top + panelToggleIconStyle.padding.top, 
						panelToggleIconStyle.fixedWidth,
						panelToggleIconStyle.fixedHeight
					);
				}
				
				// Stored so DrawPanel can align the submenu panel with this row.
				exerciseExportItems[i].rect = itemRect;

				kY += windowItemHeight;
				
				// Draw separator
				if(i < _topLinesIndex)
				{
					separatorRect = new Rect(rect.x + separatorStyle.margin.left, kY , rect.width - separatorStyle.margin.horizontal, separatorStyle.fixedHeight);
					GUI.Box(separatorRect, string.Empty, separatorStyle);
					kY += (int)(separatorStyle.fixedHeight + separatorStyle.margin.vertical + separatorStyle.padding.vertical);
				}
				
				// The toggle appears only for types that have control buttons to list: Choice and
				// Place need buttons with texts, Pair buttons with hinted texts, Complete buttons
				// with infos. Pressing it opens this type's submenu, or closes it if it is already
				// open.
				if(useSubPanel)
				{
					if( ((exerciseExportItems[i].type == ExerciseExportType.Choice || exerciseExportItems[i].type == ExerciseExportType.Place) && controlButtonsWithTexts.Length > 0) // Select text
					|| (exerciseExportItems[i].type == ExerciseExportType.Pair && controlButtonsWithHints.Length > 0) // Select text with hint
					|| (exerciseExportItems[i].type == ExerciseExportType.Complete && controlButtonsWithInfos.Length > 0) // Complete sentenece
					)
						if(GUI.Button(panelToggleRect, string.Empty, panelToggleIconStyle)) 
							submenuType = submenuType == exerciseExportItems[i].type ? ExerciseExportType.None : exerciseExportItems[i].type;
				}
				
				// Clicks on an item whose state is false draw normally but start nothing.
				if(GUI.Button(itemRect, exerciseExportItems[i].text, itemStyle) && exerciseExportItems[i].state)
					StartCoroutine(ProcessItemButtonPress(exerciseExportItems[i].type));
				
				// The icon and toggle image are drawn after the buttons so they appear on top of
				// the row; the toggle button itself has an empty label.
				GUI.Box(iconRect, iconTexture, iconStyle);
				
				if(useSubPanel)
				{
					if( ((exerciseExportItems[i].type == ExerciseExportType.Choice || exerciseExportItems[i].type == ExerciseExportType.Place) && controlButtonsWithTexts.Length > 0) // Select text
						|| (exerciseExportItems[i].type == ExerciseExportType.Pair && controlButtonsWithHints.Length > 0) // Select text with hint
						|| (exerciseExportItems[i].type == ExerciseExportType.Complete && controlButtonsWithInfos.Length > 0) // Complete sentence
					)
						GUI.Box(panelToggleRect, panelToggleIcon, panelToggleIconStyle);
				}
			}
		}
		
		// Reposition generate button if window was enlarged
		activeButtonStyle = !isExportReady ? disabledButtonStyle : enabledButtonStyle;
		// Generate-button height is measured for its text at the row width, and the button is
		// placed under the last row at kY.
		activeButtonHeight = activeButtonStyle.CalcHeight(new GUIContent(buttonText), itemRect.width + activeButtonStyle.margin.horizontal + activeButtonStyle.padding.horizontal);
		buttonRect = new Rect(rect.x + activeButtonStyle.margin.left, rect.y + kY + activeButtonStyle.margin.top, rect.width - activeButtonStyle.margin.horizontal, activeButtonHeight);
		// Pressing it does nothing until isExportReady is true.
		if(GUI.Button(buttonRect, buttonText, activeButtonStyle)) ProcessGenerateButtonPress();
		
		GUI.EndGroup();
		
		// Converts the content offset into full window height by adding the button, header and
		// both content styles' margins and padding.
		kY += (int)(activeButtonHeight + activeButtonStyle.margin.vertical + headerRect.height + headerStyle.margin.vertical + contentStyle.margin.vertical + contentStyle.padding.vertical + windowContentStyle.margin.vertical + windowContentStyle.padding.vertical);
		
		// Saved for the next call's group size, then applied to the window through SetSize.
		contentSize.x = windowMaxWidth + contentStyle.margin.horizontal + contentStyle.padding.horizontal;
		contentSize.y = kY;
		
		SetSize((int)(windowMaxWidth + contentStyle.margin.horizontal + contentStyle.padding.horizontal + windowContentStyle.margin.horizontal + windowContentStyle.padding.horizontal), kY);
	}
	
	// On gui
	public override void OnGUI ()
	{
		// The submenu panel is drawn after the window, outside its group, so it can extend beyond
		// the window rect.
		base.OnGUI();
		if(useSubPanel)
		DrawPanel();
	}
	
	public override void CheckButtonAvailabilityByExerciseType() 
	{
		int i = 0;
		int j = 0;
		int t = 0;
		
		ControlButtonStruct _button = null;
		
		// For each control button that is not a Walking button, finds the matching template button
		// by id and the cameras it leads to; if any of those cameras renders a 2D text, the button
		// is added to the text list, and also to the hint list when that text has a hint. IndexOf
		// checks keep each list free of duplicates.
		if(templateManager != null && languageElementConnections != null)
		{
			for(i = 0; i < kControlButtons.buttons.Length; i++)
			{
				if(kControlButtons.buttons[i] != null)
				{
					_button = kControlButtons.buttons[i];
					
					if(_button != null && _button.style != ControlButtonStyle.Walking)
					{
						Camera[] _cameras = languageElementConnections.GetCamerasByButton(templateManager.buttons[templateManager.GetButtonIndexByName(_button.id)]);
				
						for(j = 0; j < _cameras.Length; j++)
						{
							for(t = 0; t < k.textManager.text2Ds.Length; t++)
							{
								if(languageElementConnections.IsLayerRendered(_cameras[j], k.textManager.text2Ds[t].gameObject.layer))
								{
									if(System.Array.IndexOf(controlButtonsWithTexts, _button) < 0) 
										controlButtonsWithTexts = (ControlButtonStruct[])RuntimeServices.AddArrays(typeof(ControlButtonStruct), controlButtonsWithTexts, new ControlButtonStruct[] {_button});
										
									if(System.Array.IndexOf(controlButtonsWithHints, _button) < 0
									&& !string.IsNullOrEmpty(k.textManager.text2Ds[t].hint))
										controlButtonsWithHints = (ControlButtonStruct[])RuntimeServices.AddArrays(typeof(ControlButtonStruct), controlButtonsWithHints, new ControlButtonStruct[] {_button});
								}
							}
						}
					}
				}
			}
		}
		
		// The info list is built from every control button with an infoId, whether or not the two
		// managers were found.
		for(i = 0; i < kControlButtons.buttons.Length; i++)
			if(System.Array.IndexOf(controlButtonsWithInfos, kControlButtons.buttons[i]) < 0 && !string.IsNullOrEmpty(kControlButtons.buttons[i].infoId)) 
				controlButtonsWithInfos = (ControlButtonStruct[])RuntimeServices.AddArrays(typeof(ControlButtonStruct), controlButtonsWithInfos, new ControlButtonStruct[] {kControlButtons.buttons[i]});
	}
	
	//============================================================================================================
	// SUBMENU
	//============================================================================================================
	
	// Draw panel
	protected override void DrawPanel ()
	{
		int i = 0;
		int kY = 0;
		int j = 0;
		
		// Nothing is drawn while no submenu is open.
		if(submenuType != ExerciseExportType.None)
		{
			// Get styles
			windowPanelStyle 			= GUI.skin.GetStyle("Exercise Export Window Panel");
			windowPanelItemStyle		= GUI.skin.GetStyle("Exercise Export Window Panel Item");
			windowPanelSeparatorStyle	= GUI.skin.GetStyle("Exercise Export Window Panel Separator");
			windowPanelTitleStyle		= GUI.skin.GetStyle("Exercise Export Window Panel Title");
			
			// Choice and Place share the text list; any other type yields an empty list.
			if(submenuType ==  ExerciseExportType.Choice || submenuType ==  ExerciseExportType.Place)
				controlButtonsSubmenu = controlButtonsWithTexts;
				
			else if(submenuType ==  ExerciseExportType.Pair)
				controlButtonsSubmenu = controlButtonsWithHints;
				
			else if(submenuType ==  ExerciseExportType.Complete)
				controlButtonsSubmenu = controlButtonsWithInfos;
			
			else
				controlButtonsSubmenu = new ControlButtonStruct[0];
			
			// Select the one to open its submenu
			for(i = 0; i < exerciseExportItems.Length; i++)
			{
				// Draws the panel for the first visible item of the open type and then stops.
				if(exerciseExportItems[i].type == submenuType && exerciseExportItems[i].visible)
				{
					Vector2 titleLabelSize = windowPanelTitleStyle.CalcSize(new GUIContent(exerciseExportItems[i].text));
					string rawText = string.Empty;
					
					int _cY = (int) titleLabelSize.y;
					panelMaxWidth = (int) titleLabelSize.x;
					kY = windowPanelStyle.padding.top;
					
					Font _cFont = windowPanelItemStyle.font;
					// The item style temporarily borrows the bold label font while measuring, so
					// widths fit the bold current-button label; the original font is restored
					// after the loop.
					if(labelBoldStyle != null) windowPanelItemStyle.font = labelBoldStyle.font;
					
					// Get panel dimensions
					for(j = 0; j < controlButtonsSubmenu.Length; j++)
					{
						// Two-line labels are measured joined only when the joined text fits
						// panelItemOneLineCharacterLimit; "AAA\nBBB" is measured as "AAA BBB",
						// while a joined text of 30 characters keeps its line break.
						rawText = controlButtonsSubmenu[j].text.Replace("\n", " ");
						if(controlButtonsSubmenu[j].text != rawText && rawText.Length > panelItemOneLineCharacterLimit) rawText = controlButtonsSubmenu[j].text;
						
						panelItemSize = windowPanelItemStyle.CalcSize(new GUIContent(rawText));
						
						// Height sums the title and each label, with one separator between
						// neighbours: a title of 18, three labels of 20 and separators of 2 give
						// 18 + 60 + 4 = 82 before vertical padding.
						panelMaxWidth 	= (int) Mathf.Max(panelMaxWidth, panelItemSize.x, minimumPanelWidth);
						_cY 			= (int)(_cY + panelItemSize.y);
						
						if(j < controlButtonsSubmenu.Length - 1) 
							_cY = (int)(_cY + windowPanelSeparatorStyle.fixedHeight);
					}
					
					if(labelBoldStyle != null) windowPanelItemStyle.font = _cFont;
					
					// Calculate panel rect
					panelRect = new Rect(windowRect.x - panelMaxWidth - windowPanelStyle.margin.right - windowPanelStyle.padding.horizontal, windowRect.y + headerRect.height + exerciseExportItems[i].rect.y, panelMaxWidth + windowPanelStyle.padding.horizontal, _cY + windowPanelStyle.padding.vertical);
					
					// Set submenu position
					if(k.data.IsRightToLeft())
					{
						// In right-to-left layout the panel moves to the window's right only when
						// the left side lacks room for it and the right side has more space than
						// the left.
						isPanelOnRightSide = !(windowRect.x - kScreen.rect.left < panelRect.width - windowPanelStyle.margin.right 
								&& kScreen.rect.right - (windowRect.x + windowRect.width) > windowRect.x - kScreen.rect.left);
						
						if(!isPanelOnRightSide) 
							panelRect.x = windowRect.x + windowRect.width + windowPanelStyle.margin.left;
					}
					else
					{
						// In left-to-right layout it moves to the right unless it would cross the
						// screen's right edge and the left side has more room.
						isPanelOnRightSide = !(windowRect.x + windowRect.width + panelRect.width - windowPanelStyle.margin.right > kScreen.rect.right
								&& kScreen.rect.right - (windowRect.x + windowRect.width) < windowRect.x - kScreen.rect.left);
						
						if(isPanelOnRightSide) 
							panelRect.x = windowRect.x + windowRect.width + windowPanelStyle.margin.left;
					}
					
					// Pushed up so its bottom never passes the screen's bottom.
					if(panelRect.y + panelRect.height > kScreen.rect.bottom)
						panelRect.y = kScreen.rect.bottom - panelRect.height;
					
					GUI.BeginGroup(panelRect, windowPanelStyle);
					
					// Draw title
					panelTitleRect 	= new Rect(windowPanelStyle.padding.left + windowPanelTitleStyle.margin.left, kY, panelMaxWidth + windowPanelStyle.padding.horizontal, titleLabelSize.y);

					GUI.Label(panelTitleRect, exerciseExportItems[i].text, windowPanelTitleStyle);
					kY = (int)(kY + panelTitleRect.height); 
					
					for(j = 0; j < controlButtonsSubmenu.Length; j++)
					{
						rawText = controlButtonsSubmenu[j].text;
						
						// Splits on the newline character; two-part labels are joined in reading
						// order (second part first for right-to-left), and any parts after the
						// second are dropped from the joined form.
						string[] _splits = controlButtonsSubmenu[j].text.Split("\n"[0]);
						if(_splits.Length > 1)
						{
							rawText = !k.data.IsRightToLeft() ? _splits[0] + " " + _splits[1] : _splits[1] + " " + _splits[0];
						}
						
						if(controlButtonsSubmenu[j].text != rawText && rawText.Length > panelItemOneLineCharacterLimit) rawText = controlButtonsSubmenu[j].text;
						
						// Item height is measured at the full panel width, which includes padding.
						panelItemHeight = (int) windowPanelItemStyle.CalcHeight(new GUIContent(rawText), panelRect.width);
						panelItemRect 	= new Rect(windowPanelStyle.padding.left + windowPanelItemStyle.margin.left, kY, panelMaxWidth, panelItemHeight);
						
						// For bold style
						if(controlButtonsSubmenu[j] == k.controlButtons.GetCurrentButton()) 
							windowPanelItemStyle.fontStyle = FontStyle.Bold;
						else
							windowPanelItemStyle.fontStyle = FontStyle.Normal;
						
						if(GUI.Button(
							panelItemRect, 
							rawText,
							windowPanelItemStyle)) ProcessPanelItemPress(submenuType, controlButtonsSubmenu[j]);
						
						kY = (int)(kY + panelItemRect.height);
						
						if(j < controlButtonsSubmenu.Length - 1)
						{
							// Negative separator margins are clamped to zero when computing the
							// width, so they never widen the separator beyond the panel.
							panelSeparatorRect = new Rect(windowPanelStyle.padding.left + windowPanelSeparatorStyle.margin.left, kY, panelRect.width - (Mathf.Clamp(windowPanelSeparatorStyle.margin.left, 0, Mathf.Infinity) + Mathf.Clamp(windowPanelSeparatorStyle.margin.right, 0, Mathf.Infinity)), windowPanelSeparatorStyle.fixedHeight);
							GUI.Box(panelSeparatorRect, string.Empty, windowPanelSeparatorStyle);
							kY = (int)(kY + (windowPanelSeparatorStyle.fixedHeight + windowPanelSeparatorStyle.margin.vertical + windowPanelSeparatorStyle.padding.vertical));
						}
					}
					
					GUI.EndGroup();
					
					break;
				}
			}
		}
	}
	
	private void ProcessPanelItemPress(ExerciseExportType _submenuType, ControlButtonStruct _button)
	{
		// Choosing another control button queues the type and clicks that template button; the
		// resulting OnControlButtonClick rechecks availability, which clears selectedType and lets
		// SelectFirstAvailableItem start the queued type. Choosing the current button starts the
		// type at once. Nothing happens without a template manager.
		if(templateManager != null)
		{
			if(k.controlButtons.GetCurrentButton().id != _button.id)
			{
				queuedType = _submenuType;
				templateManager.ButtonClick(_button.id);
			}
			else
				StartCoroutine(ProcessItemButtonPress(_submenuType));
		}
	}
	
	//============================================================================================================
	// TEXTS
	//============================================================================================================
	
	// Load texts
	private void LoadTexts()
	{
		int i = 0;
		
		// Everything is skipped when the language JSON lacks "windows/exerciseExportItems"; the
		// title and button text come from that node, with RTL conversion for right-to-left
		// languages.
		if(kJson.JsonContainsKey(kData.language.service,"windows/exerciseExportItems"))
		{
			rawTitle		= kJson.JsonToString(kData.language.service["windows"]["exerciseExportItems"]["title"]);
			title 			= !k.data.IsRightToLeft() ? rawTitle : kConverter.TextToRTL(rawTitle);
			
			rawButtonText 	= kJson.JsonToString(kData.language.service["windows"]["exerciseExportItems"]["buttonGenerate"]);
			buttonText 		= !k.data.IsRightToLeft() ? rawButtonText : kConverter.TextToRTL(rawButtonText);
			
			// Items are created here if the first-frame setup has not produced any yet.
			if(exerciseExportItems.Length == 0) CreateExerciseExportItems();
			
			for(i = 0; i < exerciseExportItems.Length; i++)
			{
				try
				{
					// Each item's label is looked up by its id; a missing entry logs an error and
					// leaves that item's previous text, and the remaining items are still
					// processed.
					exerciseExportItems[i].rawText = kJson.JsonToString(kData.language.service["windows"]["exerciseExportItems"]["items"][exerciseExportItems[i].id]["text"]);
					exerciseExportItems[i].text = !k.data.IsRightToLeft() ? exerciseExportItems[i].rawText : kConverter.TextToRTL(exerciseExportItems[i].rawText);
				}
				catch(System.Exception)
				{
					UnityEngine.Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE_LANG);
				}
			}
		}
	}
	
	// Check available exercises
	private void CheckAvailableExercises()
	{
		// Only runs while enabled; it first clears every item state and selectedType, then
		// re-enables types the current scene supports.
		if(enabled)
		{
			quizButtonId = string.Empty;
			int i = 0;
			int t = 0;
			
			ResetItemStates();
			
			if(templateManager != null && languageElementConnections != null)
			{
				for(i = 0; i < templateManager.buttons.Length; i++)
				{
					if(templateManager.buttons[i] != null)
					{
						// For the template button matching the current control button, Place and
						// Choice turn on once two texts of the current camera pass the layer
						// check; the check repeats the filter already applied by
						// GetTextsByCurrentCamera.
						if(k.controlButtons != null && k.controlButtons.GetCurrentButton() != null && k.controlButtons.GetCurrentButton().id == templateManager.buttons[i].id)
						{
							kAsset[] _texts = GetTextsByCurrentCamera();
							int _total = 0;
							
							for(t = 0; t < _texts.Length; t++)
							{
								if(languageElementConnections.IsLayerRendered(k.cameraManager.GetCurrentCamera().GetComponent<Camera>(), _texts[t].gameObject.layer))
								{
									_total++;
									if(_total == 2) 
									{
										SetItemState(ExerciseExportType.Place, true);
										SetItemState(ExerciseExportType.Choice, true);
										break;
									}
								}
							}
						}
						
						// Every template button is checked for quiz ids, not only the current one;
						// the last one that has some becomes quizButtonId.
						string[] quizIds = languageElementConnections.GetQuizIdsByButton(templateManager.GetButtonByName(templateManager.buttons[i].id));
						if(quizIds.Length > 0) quizButtonId = templateManager.buttons[i].id;
					}
				}
				
				if(HasHint()) SetItemState(ExerciseExportType.Pair, true);
			}
			
			if(!string.IsNullOrEmpty(quizButtonId)) SetItemState(ExerciseExportType.Quiz, true);
			// Complete needs the info page to hold info and the current control button's infoId to
			// resolve to an info.
			if(k.infoPage.HasInfo() && k.controlButtons.GetCurrentButton() != null && k.infos.GetInfo(k.controlButtons.GetCurrentButton().infoId) != null) SetItemState(ExerciseExportType.Complete, true);
			
			// Because selectedType was cleared above, this normally auto-selects a type after each
			// check.
			if(selectedType == ExerciseExportType.None) SelectFirstAvailableItem();
		}
	}
	
	private void SelectFirstAvailableItem()
	{
		// A queued type from a submenu press takes priority and is consumed; otherwise the first
		// item in sort order that is active and not Quiz is started, or the Quiz item when the
		// current control button is the quiz button, even if its state is false.
		if(queuedType == ExerciseExportType.None)
		{
			int i = 0;
			
			for(i = 0; i < exerciseExportItems.Length; i++)
			{
				if( (exerciseExportItems[i].state && exerciseExportItems[i].type != ExerciseExportType.Quiz) 
					|| (exerciseExportItems[i].type == ExerciseExportType.Quiz && k.controlButtons.GetCurrentButton() != null && k.controlButtons.GetCurrentButton().id == quizButtonId) )
				{
					StartCoroutine(ProcessItemButtonPress(exerciseExportItems[i].type));
					break;
				}
			}
		}
		else
		{
			StartCoroutine( ProcessItemButtonPress(queuedType) );
			queuedType = ExerciseExportType.None;
		}
	}
	
	private void ResetItemStates()
	{
		// Clears states on every item, hidden or not, and drops the selection.
		int i = 0;
		
		for(i = 0; i < exerciseExportItems.Length; i++)
			exerciseExportItems[i].state = false;
		
		selectedType = ExerciseExportType.None;
	}
	
	/// <summary>
	/// Sets the state of every item with this id; the overload below matches on type.
	/// </summary>
	private void SetItemState(string _itemId, bool _state)
	{
		int i = 0;
		
		for(i = 0; i < exerciseExportItems.Length; i++)
			if(exerciseExportItems[i].id == _itemId)
				exerciseExportItems[i].state = _state;
	}
	
	private void SetItemState(ExerciseExportType _itemType, bool _state)
	{
		int i = 0;
		
		for(i = 0; i < exerciseExportItems.Length; i++)
			if(exerciseExportItems[i].type == _itemType)
				exerciseExportItems[i].state = _state;
	}
	
	/// <summary>
	/// Gathers cameras recursively through the global-state event lists and linked events. An
	/// event's own camera target is used only when none of those produced a camera, and the result
	/// may hold duplicates.
	/// </summary>
	private Camera[] GetCamerasByButton(TemplateEvent _event)
	{
		Camera[] _cameras = new Camera[0];
		int i = 0;
		int j = 0;
		
		// Global state check
		TemplateEventCaseGlobalState _globalState = (TemplateEventCaseGlobalState) _event.GetComponent(typeof(TemplateEventCaseGlobalState));
		if(_globalState != null)
		{
			for(i = 0; i < _globalState.isEnabled.Length; i++)
				_cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, GetCamerasByButton(_globalState.isEnabled[i]));
				
			for(i = 0; i < _globalState.isDisabled.Length; i++)
				_cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, GetCamerasByButton(_globalState.isDisabled[i]));
				
			for(i = 0; i < _globalState.projectIdGlobalState.Length; i++)
				for(j = 0; j < _globalState.projectIdGlobalState[i].events.Length; j++)
					_cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, GetCamerasByButton(_globalState.projectIdGlobalState[i].events[j]));
				
			for(i = 0; i < _globalState.languageGlobalState.Length; i++)
				for(j = 0; j < _globalState.languageGlobalState[i].events.Length; j++)
					_cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, GetCamerasByButton(_globalState.languageGlobalState[i].events[j]));
			
			for(i = 0; i < _globalState.templateManagerGlobalState.caseEvent.Length; i++)
				for(j = 0; j < _globalState.templateManagerGlobalState.caseEvent[i].events.Length; j++)
					_cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, GetCamerasByButton(_globalState.templateManagerGlobalState.caseEvent[i].events[j]));
		}
		
		for(i = 0; i < _event.linkedEvents.Length; i++)
			_cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, GetCamerasByButton(_event.linkedEvents[i]));
		
		if(_cameras.Length == 0 && (TemplateEventCamera) _event.GetComponent(typeof(TemplateEventCamera)) != null && ((TemplateEventCamera) _event.GetComponent(typeof(TemplateEventCamera))).cameraTo != null) _cameras = (Camera[]) RuntimeServices.AddArrays(typeof(Camera), _cameras, new Camera[] {((TemplateEventCamera) _event.GetComponent(typeof(TemplateEventCamera))).cameraTo});
		
		return _cameras;
	}
	
	private IEnumerator ProcessItemButtonPress(ExerciseExportType _type)
	{
		// selectedType is set before any yield, so Update reports the change next frame even while
		// this coroutine is still waiting.
		selectedType = _type;
		
		// Leaving Complete hides the info page only if this window opened it and it is still
		// current; any type except Pair hides the shown hint at once.
		if(_type != ExerciseExportType.Complete && infoPageOpened && k.pageManager.GetCurrentPage() == k.infoPage) k.pageManager.HidePage();
		if(_type != ExerciseExportType.Pair) k.textHint.HideImmediate();
		
		switch(_type) 
		{
			case ExerciseExportType.Choice:
				
				// Choice waits for the random pick (including its 0.3 s delay) and becomes ready
				// only with a right answer and at least one wrong one.
				k.control.SetTexts(true);
				yield return StartCoroutine( SelectRandomTexts() );
				if(selectedTextRight != null && selectedTextWrong.Length > 0) SetReady(true);

			break;
			
			case ExerciseExportType.Place:
				
				k.control.SetTexts(true);
				SetReady(true);
				
			break;
			
			// YesNo and Related do nothing beyond closing the submenu.
			case ExerciseExportType.YesNo:
			case ExerciseExportType.Related:
				
				
				
			break;
			
			case ExerciseExportType.Complete:
				
				// Opens the info page if needed, ensures a bold-tagged block is selected, then
				// lets the info page update readiness.
				if(k.pageManager.GetCurrentPage() != k.infoPage)
				{
					k.pageManager.ShowPage(PageType.Info);
					infoPageOpened = true;
				}
				
				if(!k.infoPage.HasBoldTagInSelected()) k.infoPage.SelectInfoPageBlockTextWithBoldTag();
				k.infoPage.UpdateExerciseReady();
				
			break;
			
			case ExerciseExportType.Pair:
				
				// Pair readiness is not set here; it follows the hint through OnHintShow and
				// OnHintHide.
				k.control.SetTexts(true);
				ShowRandomHint();
				
			break;
			
			case ExerciseExportType.Quiz:
				
				// Check if this button is the quiz button
				if(templateManager != null && k.controlButtons.GetCurrentButton().id != quizButtonId) 
					templateManager.ButtonClick(quizButtonId);
			
			break;
			
			default:
				Debug.Log("Button not found: " + _type);
			break;
		}
		
		// Any item press closes the submenu panel.
		submenuType = ExerciseExportType.None;
	}
	
	public override bool IsHintLocked() { return hintLocked; }
	
	private void ProcessGenerateButtonPress()
	{
		// Closes the submenu and starts the send only when ready; otherwise the press is ignored.
		if(isExportReady)
		{
			submenuType = ExerciseExportType.None;
			
			StartCoroutine( SendExercise(selectedType) );
		}
	}
	
	private IEnumerator SendExercise(ExerciseExportType _type)
	{
		// The JSON is built before the screenshot is requested, so it reflects the scene at the
		// moment of the press.
		string _exerciseText = CreateExerciseData(_type);
		imageEncodedText = string.Empty;
		
		// Every type except Pair asks for a screenshot and waits up to 5 seconds of frame time for
		// the callback; after a timeout the exercise goes out with an empty image.
		if(_type == ExerciseExportType.Choice || _type == ExerciseExportType.Place || _type == ExerciseExportType.Quiz || _type == ExerciseExportType.Complete)
		{
			GetImage();
			
			float waitTime = 5.0f;
			while(string.IsNullOrEmpty(imageEncodedText) && waitTime > 0) 
			{
				waitTime -= Time.deltaTime;
				yield return null;
			}
		}
		
		DoSendExercise(_type, _exerciseText);
	}
	
	private void DoSendExercise(ExerciseExportType _type, string _textData)
	{
		string 	_activityType 	= string.Empty;
		
		// Maps the type to an activity name; Place becomes "matching", Choice and Quiz both
		// "quiz", and any other type an empty name.
		switch(_type)
		{
			case ExerciseExportType.Place:
				_activityType = "matching";
			break;
			
			case ExerciseExportType.Pair:
				_activityType = "pair";
			break;
			
			case ExerciseExportType.Choice:
			case ExerciseExportType.Quiz:
				_activityType = "quiz";
			break;
			
			case ExerciseExportType.Complete:
				_activityType = "completion_image";
			break;
		}
		
		// The JSON has its brackets swapped by kConverter.SwapBrackets and is Base64-encoded
		// before being handed on with the image and activity name; the message is then sent.
		k.telriLiaJsonInspector.AddExerciseDropFunction(imageEncodedText, _activityType, kConverter.EncodeBase64(kConverter.SwapBrackets(_textData)), string.Empty);
		k.service.SendMsgToTelriLia();
	}
	
	
	
	// Receive image on ready
	private void OnScreenshotCreated(object _imageEncodedText)
	{
		// Receives the encoded image as an object and coerces it to a string; once non-empty,
		// SendExercise stops waiting.
		SetImageEncodedText((string)RuntimeServices.Coerce(_imageEncodedText, typeof(string)));
	}
	
	// Send image
	private void GetImage()
	{
		// Passes this GameObject and the selected type to the screenshot tool.
		k.screenshotTool.GetScreenshot(gameObject, selectedType);
	}
	
	// Receive image
	private void SetImageEncodedText(string _text)
	{
		imageEncodedText = _text;
	}
	
	// Create export data based on selected type
	private string CreateExerciseData(ExerciseExportType _type)
	{
		// Builds the JSON by plain string concatenation; free text goes through
		// kConverter.ReplaceQuoteMarks, and each branch writes its own fields. A type without a
		// branch returns an empty string.
		int i = 0;
		int j = 0;
		int _minAnswers = 3;
		int _maxAnswers = 5;
	
		LitJson.JsonData _data = null;
		int _answerIndex = 0;
		
		string _answersJson = ",";
		string _exerciseJson = "{";
		
		string resultStr = string.Empty;
		
		if(_type == ExerciseExportType.Place)
		{
			_exerciseJson = _exerciseJson + ("\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_title_trans_id\":\"" + "title" + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button_trans_id\":\"" + "controlButtons." + k.controlButtons.GetCurrentButton().id + "\",");
			
			// Question
			if(kData.language.service != null && kJson.JsonContainsKey(kData.language.service, "external/exercise"))
			{
				_data = kData.language.service["external"]["exercise"];
			
				for(i = 0; i < _data.Count; i++)
				{
					if(kJson.JsonContainsKey(_data[i], "type") && kJson.JsonContainsKey(_data[i], "question") && kUtils.StringsEqual(kJson.JsonToString(_data[i]["type"]), "Text"))
					{
						_exerciseJson = _exerciseJson + ("\"question_text\":\"" + kConverter.ReplaceQuoteMarks(kJson.JsonToString(_data[i]["question"])) + "\",");
						_exerciseJson = _exerciseJson + ("\"question_text_trans_id\":\"" + "external.exercise." + i + ".question" + "\",");
						break;
					}
				}
			}
			
			// The answer count is not known yet, so it is inserted between the header and the
			// answers at the end.
			_exerciseJson = _exerciseJson + ("\"num_of_answers\":");
			
			foreach(kText2D _text in k.textManager.text2Ds)
			{
				// 2D texts count only if stored-visible, active in the hierarchy and not fixed,
				// with alpha above the screenshot threshold and a position inside 0..1 on both
				// axes.
				if(_text.GetStoredVisible() && _text.gameObject.activeInHierarchy && !_text.@fixed)
				{
					Vector3 viewPoint = _text.GetGUITextComponent().transform.position;
					if(_text.GetGUITextComponent().material.color.a > kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD && viewPoint.x >= 0 && viewPoint.x <= 1 && viewPoint.y >= 0 && viewPoint.y <= 1)
					{
						Vector2 lineOrigin = new Vector2(0, 0);
					
						// Rescales x around the centre by the ratio of the screen aspect to the
						// default aspect; if the screen aspect is twice the default, x = 0.75
						// becomes 0.5 + 0.25 * 2 = 1.0.
						viewPoint.x = 0.5f + (viewPoint.x - 0.5f) * ((Screen.width * 1.0f / (Screen.height * 1.0f)) / (kConstants.DEFAULT_WINDOW_WIDTH / kConstants.DEFAULT_WINDOW_HEIGHT));
						lineOrigin.x = viewPoint.x;
						lineOrigin.y = viewPoint.y;

						// Bonus lines
						foreach(kLine _line in _text.lines)
						{
							if(_line && _line.@base.@object == _text.gameObject && _line.gameObject.activeInHierarchy)
							{
								lineOrigin.x = 0.5f + (k.cameraManager.GetCurrentCamera().GetComponent<Camera>().WorldToViewportPoint(_line.transform.position).x - 0.5f) * ((Screen.width * 1.0f / (Screen.height * 1.0f)) / (kConstants.DEFAULT_WINDOW_WIDTH / kConstants.DEFAULT_WINDOW_HEIGHT));
								lineOrigin.y = k.cameraManager.GetCurrentCamera().GetComponent<Camera>().WorldToViewportPoint(_line.transform.position).y;
							}
						}
						
						// Texts pushed outside 0..1 by the rescale are skipped and take no answer
						// index.
						if(viewPoint.x >= 0 && viewPoint.x <= 1)
						{
							_answersJson 	= _answersJson + ("\"answer_" + _answerIndex + "\":{");
							_answersJson 	= _answersJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(_text.GetRawText().Replace("\n", " ").Replace("  ", " ")) + "\",");
							_answersJson 	= _answersJson + ("\"text_trans_id\":\"" + _text.GetTranslationId() + ".text\",");
							// Pins are written with InvariantCulture so decimals use a point. pin1
							// is the origin with y flipped, pin2 the offset from origin to text:
							// origin (0.2, 0.3) and text (0.5, 0.7) give pinx1 0.2, piny1 0.7,
							// pinx2 0.3, piny2 -0.4.
							_answersJson 	= _answersJson + ("\"pinx1\":" + lineOrigin.x.ToString(CultureInfo.InvariantCulture) + ",");
							_answersJson 	= _answersJson + ("\"piny1\":" + (1.0f - lineOrigin.y).ToString(CultureInfo.InvariantCulture) + ",");
							_answersJson 	= _answersJson + ("\"pinx2\":" + (viewPoint.x - lineOrigin.x).ToString(CultureInfo.InvariantCulture) + ",");
							_answersJson 	= _answersJson + ("\"piny2\":" + (1.0f - viewPoint.y - (1.0f - lineOrigin.y)).ToString(CultureInfo.InvariantCulture));
							_answersJson 	= _answersJson + ("},");
							_answerIndex++;
						}
					}
				}
			}
			
			foreach(kText3D _text in k.textManager.text3Ds)
			{
				// 3D texts need a viewport point strictly inside 0..1 and in front of the camera,
				// and must face the same way as the camera (positive dot product of forward
				// vectors); their pin2 is always 0.
				Vector3 viewPoint = k.cameraManager.GetCurrentCamera().camera.WorldToViewportPoint(_text.transform.position);
				bool isVisible = viewPoint.z > 0 && viewPoint.x > 0 && viewPoint.x < 1 && viewPoint.y > 0 && viewPoint.y < 1;
				
				if(_text.GetStoredVisible() && _text.gameObject.activeInHierarchy && _text.textColor.a > kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD)
				{
					if(isVisible && Vector3.Dot(_text.transform.forward.normalized, k.cameraManager.GetCurrentCamera().transform.forward.normalized) > 0)
					{
						viewPoint.x = 0.5f + (viewPoint.x - 0.5f) * ((Screen.width * 1.0f / (Screen.height * 1.0f)) / (kConstants.DEFAULT_WINDOW_WIDTH / kConstants.DEFAULT_WINDOW_HEIGHT));
					
						if(viewPoint.x >= 0 && viewPoint.x <= 1)
						{
							_answersJson 	= _answersJson + ("\"answer_" + _answerIndex + "\":{");
							_answersJson 	= _answersJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(_text.GetRawText().Replace("\n", " ").Replace("  ", " ")) + "\",");
							_answersJson 	= _answersJson + ("\"text_trans_id\":\"" + _text.GetTranslationId() + ".text\",");
							_answersJson 	= _answersJson + ("\"pinx1\":" + viewPoint.x.ToString(CultureInfo.InvariantCulture) + ",");
							_answersJson 	= _answersJson + ("\"piny1\":" + (1.0f - viewPoint.y).ToString(CultureInfo.InvariantCulture) + ",");
							_answersJson 	= _answersJson + ("\"pinx2\":0,");
							_answersJson 	= _answersJson + ("\"piny2\":0");
							_answersJson 	= _answersJson + ("},");
							_answerIndex++;
						}
					}
				}
			}
			
			// Drops the trailing comma (or the lone leading comma when no answer was written) and
			// closes the object: with two answers the result reads
			// "num_of_answers":2,"answer_0":{...},"answer_1":{...}} and with none
			// "num_of_answers":0}.
			_answersJson = _answersJson.Remove(_answersJson.Length - 1);
			_answersJson = _answersJson + ("}");
			
			resultStr = _exerciseJson + _answerIndex + _answersJson;
		}
		else if(_type == ExerciseExportType.Pair)
		{
			_exerciseJson = _exerciseJson + ("\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_title_trans_id\":\"" + "title" + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button_trans_id\":\"" + "controlButtons." + k.controlButtons.GetCurrentButton().id + "\",");
			
			// Question
			if(kData.language.service != null && kJson.JsonContainsKey(kData.language.service, "external/exercise"))
			{
				_data = kData.language.service["external"]["exercise"];
			
				for(i = 0; i < _data.Count; i++)
				{
					// Same question lookup as Place, but matching type "Hint".
					if(kJson.JsonContainsKey(_data[i], "type") && kJson.JsonContainsKey(_data[i], "question") && kUtils.StringsEqual(kJson.JsonToString(_data[i]["type"]), "Hint"))
					{
						_exerciseJson = _exerciseJson + ("\"question_text\":\"" + kConverter.ReplaceQuoteMarks(kJson.JsonToString(_data[i]["question"])) + "\",");
						_exerciseJson = _exerciseJson + ("\"question_text_trans_id\":\"" + "external.exercise." + i + ".question" + "\",");
						break;
					}
				}
			}
			
			string[] _t2DHints = new string[0];
			string[] _t2DTexts = new string[0];
			string[] _t2DIds = new string[0];

			string[] _telriLiaWrongAnswers = new string[0];
			string[] _telriLiaWrongIds = new string[0];
			
			// Visible 2D texts with a hint become pairs (hint, text, id); those without become
			// wrong answers.
			foreach(kText2D _text in k.textManager.text2Ds)
			{
				if(_text.GetStoredVisible())
				{
					if(_text.HasHint()) 
					{
						_t2DHints = (string[])RuntimeServices.AddArrays(typeof(string), _t2DHints, new string[] {_text.hint});
						_t2DTexts = (string[])RuntimeServices.AddArrays(typeof(string), _t2DTexts, new string[] {_text.GetRawText()});
						_t2DIds = (string[])RuntimeServices.AddArrays(typeof(string), _t2DIds, new string[] {_text.GetTranslationId()});
					}
					else
					{
						_telriLiaWrongAnswers = (string[])RuntimeServices.AddArrays(typeof(string), _telriLiaWrongAnswers, new string[] {_text.GetRawText()});
						_telriLiaWrongIds = (string[])RuntimeServices.AddArrays(typeof(string), _telriLiaWrongIds, new string[] {_text.GetTranslationId()});
					}
				}
			}
			
			// Remove duplicates
			for(i = _t2DTexts.Length - 1; i > 0; i--)
			{
				for(j = i - 1; j >= 0; j--)
				{
					if(kUtils.StringsEqual(_t2DTexts[i], _t2DTexts[j]))
					{
						if(kUtils.StringsEqual(_t2DHints[i], k.textHint.GetHint().rawText))
						{
							_t2DTexts = kUtils.RemoveItemFromArrayAtIndex(_t2DTexts, j);
							_t2DHints = kUtils.RemoveItemFromArrayAtIndex(_t2DHints, j);
							_t2DIds = kUtils.RemoveItemFromArrayAtIndex(_t2DIds, j);
						}
						else
						{
							_t2DTexts = kUtils.RemoveItemFromArrayAtIndex(_t2DTexts, i);
							_t2DHints = kUtils.RemoveItemFromArrayAtIndex(_t2DHints, i);
							_t2DIds = kUtils.RemoveItemFromArrayAtIndex(_t2DIds, i);
						}
						
						break;
					}
				}
			}
			
			// Wrong answers that repeat a pair's text are removed so they cannot be confused with
			// a correct match.
			for(i = _telriLiaWrongAnswers.Length - 1; i >= 0; i--)
			{
				for(j = _t2DTexts.Length - 1; j >= 0; j--)
				{
					if(kUtils.StringsEqual(_telriLiaWrongAnswers[i], _t2DTexts[j]))
					{
						_telriLiaWrongAnswers = kUtils.RemoveItemFromArrayAtIndex(_telriLiaWrongAnswers, i);
						_telriLiaWrongIds = kUtils.RemoveItemFromArrayAtIndex(_telriLiaWrongIds, i);
						break;
					}
				}
			}
			
			j = 0;
			
			// Cuts the pairs at random down to three, never removing the pair whose hint is on
			// screen; five pairs lose two random others.
			while(_t2DHints.Length > _minAnswers)
			{
				j = Random.Range(0, _t2DHints.Length);
				if(!kUtils.StringsEqual(_t2DHints[j], k.textHint.GetHint().rawText))
				{
					_t2DHints = kUtils.RemoveItemFromArrayAtIndex(_t2DHints, j);
					_t2DTexts = kUtils.RemoveItemFromArrayAtIndex(_t2DTexts, j);
					_t2DIds = kUtils.RemoveItemFromArrayAtIndex(_t2DIds, j);
				}
			}
			
			// Keeps at most two wrong answers (maximum of 5 answers minus 3 pairs).
			while(_telriLiaWrongAnswers.Length > _maxAnswers - _minAnswers)
			{
				j = Random.Range(0, _telriLiaWrongAnswers.Length);
				_telriLiaWrongAnswers = kUtils.RemoveItemFromArrayAtIndex(_telriLiaWrongAnswers, j);
				_telriLiaWrongIds = kUtils.RemoveItemFromArrayAtIndex(_telriLiaWrongIds, j);
			}
			
			// Each pair yields two answers: three pairs and two wrong texts give 8. Hints are
			// answer_0..2 in group 1 linking to texts answer_3..5 in group 2, which link back;
			// wrong texts answer_6..7 are in group 2 without a link.
			_exerciseJson 	= _exerciseJson + ("\"num_of_answers\":" + (_t2DHints.Length * 2 + _telriLiaWrongAnswers.Length) + ",");
			
			for(i = 0; i < _t2DHints.Length; i++)
			{
				_exerciseJson 	= _exerciseJson + ("\"answer_" + i + "\":{");
				_exerciseJson 	= _exerciseJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(_t2DHints[i]).Replace("\n", " ").Replace("  ", " ") + "\",");
				_exerciseJson 	= _exerciseJson + ("\"text_trans_id\":\"" + _t2DIds[i] + ".hint\",");
				_exerciseJson 	= _exerciseJson + ("\"group\":1,");
				_exerciseJson 	= _exerciseJson + ("\"link\":\"" + (_t2DHints.Length + i) + "\"");
				_exerciseJson 	= _exerciseJson + ("},");
			}
			
			for(i = 0; i < _t2DTexts.Length; i++)
			{
				_exerciseJson 	= _exerciseJson + ("\"answer_" + (_t2DHints.Length + i) + "\":{");
				_exerciseJson 	= _exerciseJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(_t2DTexts[i]) + "\",");
				_exerciseJson 	= _exerciseJson + ("\"text_trans_id\":\"" + _t2DIds[i] + ".text\",");
				_exerciseJson 	= _exerciseJson + ("\"group\":2,");
				_exerciseJson 	= _exerciseJson + ("\"link\":\"" + i + "\"");
				_exerciseJson 	= _exerciseJson + ("},");
			}
			
			for(i = 0; i < _telriLiaWrongAnswers.Length; i++)
			{
				_exerciseJson 	= _exerciseJson + ("\"answer_" + (2 * _t2DHints.Length + i) + "\":{");
				_exerciseJson 	= _exerciseJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(_telriLiaWrongAnswers[i]) + "\",");
				_exerciseJson 	= _exerciseJson + ("\"text_trans_id\":\"" + _telriLiaWrongIds[i] + ".text\",");
				_exerciseJson 	= _exerciseJson + ("\"group\":2");
				_exerciseJson 	= _exerciseJson + ("},");
			}
			
			// Removes the trailing comma of the last written entry before closing.
			_exerciseJson = _exerciseJson.Remove(_exerciseJson.Length - 1);
			_exerciseJson 	= _exerciseJson + ("}");
			resultStr = _exerciseJson;
		}
		else if(_type == ExerciseExportType.Quiz) // Quiz
		{
			// Every quiz window with answers overwrites the quiz fields, so the last such window
			// is exported.
			for(i = 0; i < windowQuiz.Length; i++)
			{
				if(windowQuiz[i] && windowQuiz[i].GetAnswersCount() > 0)
				{
					quizQuestion 		= windowQuiz[i].GetRawQuestion();
					quizTranslationId	= windowQuiz[i].GetQuestionTranslationId();
					quizAnswers 		= windowQuiz[i].GetRawAnswers();
					quizAnswersIds 		= windowQuiz[i].GetAnswersIds();
					quizCorrectAnswer 	= windowQuiz[i].GetCorrectAnswers();
				}
			}
			
			_exerciseJson = _exerciseJson + ("\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_title_trans_id\":\"" + "title" + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button_trans_id\":\"" + "controlButtons." + k.controlButtons.GetCurrentButton().id + "\",");
			
			_exerciseJson = _exerciseJson + ("\"question_text\":\"" + kConverter.ReplaceQuoteMarks(quizQuestion) + "\",");
			_exerciseJson = _exerciseJson + ("\"question_text_trans_id\":\"" + quizTranslationId + ".kerdes\",");
			_exerciseJson = _exerciseJson + ("\"num_of_answers\":" + quizAnswers.Length + ",");
			
			for(i = 0; i < quizAnswers.Length; i++)
			{
				_exerciseJson = _exerciseJson + ("\"answer_" + i + "\":{");
				_exerciseJson = _exerciseJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(quizAnswers[i]) + "\",");
				_exerciseJson = _exerciseJson + ("\"trans_id\":\"" +  quizTranslationId + "." + quizAnswersIds[i] + "\"");
				_exerciseJson = _exerciseJson + ("},");
			}
			
			// Only the first correct answer index is written.
			_exerciseJson = _exerciseJson + ("\"correct_answer\":" + quizCorrectAnswer[0]);
			_exerciseJson = _exerciseJson + ("}");
			
			resultStr = _exerciseJson;
		}
		else if(_type == ExerciseExportType.Choice) 
		{
			_exerciseJson = _exerciseJson + ("\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_title_trans_id\":\"" + "title" + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button_trans_id\":\"" + "controlButtons." + k.controlButtons.GetCurrentButton().id + "\",");
			_exerciseJson = _exerciseJson + ("\"question_text\":\"");
			
			// The Choice question comes from the language JSON; without that key it is an empty
			// string.
			if(kJson.JsonContainsKey(kData.language.service,"windows/exerciseExportItems/items/Choice/question")) 
				_exerciseJson = _exerciseJson + (kConverter.ReplaceQuoteMarks(kJson.JsonToString(kData.language.service["windows"]["exerciseExportItems"]["items"]["Choice"]["question"])));
			
			_exerciseJson = _exerciseJson + ("\",");
			_exerciseJson = _exerciseJson + ("\"question_text_trans_id\":\"windows.exerciseExportItems.items.Choice.question\",");
			// The right answer is always answer_0 and correct_answer is 0; wrong answers follow as
			// answer_1 upward.
			_exerciseJson = _exerciseJson + ("\"num_of_answers\":" + (selectedTextWrong.Length + 1) + ",");
			_exerciseJson = _exerciseJson + ("\"answer_0\":{");
			
			string txtVar = string.Empty;
			string transIdVar = string.Empty;
			
			if(selectedTextRight as kText2D != null) txtVar = (selectedTextRight as kText2D).GetRawText();
			if(selectedTextRight as kText3D != null) txtVar = (selectedTextRight as kText3D).GetRawText();
			
			_exerciseJson = _exerciseJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(txtVar) + "\",");
			
			if(selectedTextRight as kText2D != null) transIdVar = (selectedTextRight as kText2D).GetTranslationId();
			if(selectedTextRight as kText3D != null) transIdVar = (selectedTextRight as kText3D).GetTranslationId();
			
			_exerciseJson = _exerciseJson + ("\"trans_id\":\"" + transIdVar + "\"");
			
			_exerciseJson = _exerciseJson + ("},");
			
			for(i = 0; i < selectedTextWrong.Length; i++)
			{
				if(selectedTextWrong[i] as kText2D != null) txtVar = (selectedTextWrong[i] as kText2D).GetRawText();
				if(selectedTextWrong[i] as kText3D != null) txtVar = (selectedTextWrong[i] as kText3D).GetRawText();
				
				if(selectedTextWrong[i] as kText2D != null) transIdVar = (selectedTextWrong[i] as kText2D).GetTranslationId();
				if(selectedTextWrong[i] as kText3D != null) transIdVar = (selectedTextWrong[i] as kText3D).GetTranslationId();
				
				_exerciseJson = _exerciseJson + ("\"answer_" + (i + 1) + "\":{");
				_exerciseJson = _exerciseJson + ("\"text\":\"" + kConverter.ReplaceQuoteMarks(txtVar) + "\",");
				_exerciseJson = _exerciseJson + ("\"trans_id\":\"" + transIdVar + "\"");
				_exerciseJson = _exerciseJson + ("},");
			}
			
			_exerciseJson = _exerciseJson + ("\"correct_answer\":0");
			_exerciseJson = _exerciseJson + ("}");
			
			resultStr = _exerciseJson;
		}
		else if(_type == ExerciseExportType.Complete) 
		{
			_exerciseJson = _exerciseJson + ("\"exercise_title\":\"" + kConverter.ReplaceQuoteMarks(k.toolBar.GetTitleRawText()) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_title_trans_id\":\"" + "title" + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button\":\"" + kConverter.ReplaceQuoteMarks(k.controlButtons.GetCurrentButton().rawText) + "\",");
			_exerciseJson = _exerciseJson + ("\"exercise_button_trans_id\":\"" + "controlButtons." + k.controlButtons.GetCurrentButton().id + "\",");
			
			// Question
			if(kData.language.service != null && kJson.JsonContainsKey(kData.language.service, "external/exercise"))
			{
				_data = kData.language.service["external"]["exercise"];
			
				for(i = 0; i < _data.Count; i++)
				{
					if(kJson.JsonContainsKey(_data[i], "type") && kJson.JsonContainsKey(_data[i], "question") && kUtils.StringsEqual(kJson.JsonToString(_data[i]["type"]), "Info"))
					{
						_exerciseJson = _exerciseJson + ("\"question_text\":\"" + kConverter.ReplaceQuoteMarks(kJson.JsonToString(_data[i]["question"])) + "\",");
						_exerciseJson = _exerciseJson + ("\"question_text_trans_id\":\"" + "external.exercise." + i + ".question" + "\",");
						break;
					}
				}
			}
			
			string[] _answers = new string[0];
			string _completionText = string.Empty;
			
			// Characters moved out of bold answers when they sit at an answer's start or end.
			string[] _separators = new string[] { " ", ".", ",", "?", "!", ":", ";", "\"", "„", "”" };
			
			// Removes italic tags and splits on '<', the first character of "<b>". "The
			// <b>heart</b> pumps" gives "The ", "b>heart" and "/b> pumps"; the inner split on '<'
			// leaves each such piece whole, so a piece starting with "b>" is a bold answer.
			string[] _selectedTextArray = k.infoPage.GetSelectedText().Replace("<i>", string.Empty).Replace("</i>", string.Empty).Split("<b>"[0]);
			int[] _paragraphIds = k.infoPage.GetSelectedTextParagraphIds();
			
			// Collect blocked texts
			for(i = 0; i < _selectedTextArray.Length; i++)
			{
				string[] _selectedTextArrayElement = _selectedTextArray[i].Split("</b>"[0]);
				
				for(j = 0; j < _selectedTextArrayElement.Length; j++)
				{
					string _answer = string.Empty;
					if(_selectedTextArrayElement[j].IndexOf("b>") == 0)
					{
						string _afterText = string.Empty;
						
						// Remove special characters
						while(i > 0 && _selectedTextArrayElement[j].Length > 2 && kUtils.IsStringInArray(_selectedTextArrayElement[j][2] + "", _separators, false))
						{
							_completionText = _completionText + (_selectedTextArrayElement[j][2] + "");
							_selectedTextArrayElement[j] = _selectedTextArrayElement[j].Substring(0, 2) + _selectedTextArrayElement[j].Substring(3, _selectedTextArrayElement[j].Length - 3);
						}
						
						while(i < _selectedTextArray.Length - 1 && kUtils.IsStringInArray(_selectedTextArrayElement[j][_selectedTextArrayElement[j].Length - 1] + "", _separators, false))
						{
							_afterText = (_selectedTextArrayElement[j][_selectedTextArrayElement[j].Length - 1] + "") + _afterText;
							_selectedTextArrayElement[j] = _selectedTextArrayElement[j].Substring(0, _selectedTextArrayElement[j].Length - 1); 
						}
						
						_answer = _selectedTextArrayElement[j].Replace("/b>", string.Empty).Replace("b>", string.Empty);
						
						// Non-empty answers within the bold character limit become #ANSWER_n#
						// placeholders (padded with spaces for right-to-left); longer ones stay in
						// the text as plain words.
						if(!kUtils.StringEmpty(_answer) && _answer.Length <= kConstants.EXERCISE_INFOPAGE_BOLD_CHARACTER_LIMIT)
						{
							if(k.data.IsRightToLeft())
								_completionText = _completionText + (" #ANSWER_" + _answers.Length + "# ");
							else
								_completionText = _completionText + ("#ANSWER_" + _answers.Length + "#");
							
							_answers = (string[])RuntimeServices.AddArrays(typeof(string), _answers, new string[] {_answer});
						}
						else
						{
							_completionText = _completionText + (_answer);
						}
						
						_completionText = _completionText + (_afterText);
					}
					else
					{	
						_answer = _selectedTextArrayElement[j].Replace("/b>", string.Empty).Replace("b>", string.Empty);
						_completionText = _completionText + (_answer);
					}
				}
			}
			
			// Collapses runs of spaces: "a   b" becomes "a[][][]b", then "a[]b", then "a b".
			_completionText = _completionText.Replace(" ", "[]").Replace("][", string.Empty).Replace("[]", " ");
			
			int _continuousAnswerTextLength = 0;
			int[] _continuousAnswerPrev = new int[] {};
			int _continuousAnswerInd = 0;
			int _continuousAnswerIndCounter = 0;
			int _continuousAnswerIndSelection = 0;
			
			bool _continuousAnswersFirstPass = true;
			
			// Create indicator array for continuous texts
			for(i = 1; i < _answers.Length; i++)
			{
				_continuousAnswerTextLength = _completionText.IndexOf("#ANSWER_" + i + "#") - _completionText.IndexOf("#ANSWER_" + (i - 1) + "#") - ("#ANSWER_" + (i - 1) + "#").Length;
				
				if(_continuousAnswerTextLength <= 7 && _completionText.Substring(_completionText.IndexOf("#ANSWER_" + (i - 1) + "#"), ("#ANSWER_" + (i - 1) + "#").Length + _continuousAnswerTextLength).IndexOf(".") == -1)
				{
					if(_continuousAnswersFirstPass)
					{
						_continuousAnswersFirstPass = false;
						_continuousAnswerPrev = (int[])RuntimeServices.AddArrays(typeof(int), _continuousAnswerPrev, new int[] {i - 1});
					}
						
					_continuousAnswerPrev = (int[])RuntimeServices.AddArrays(typeof(int), _continuousAnswerPrev, new int[] {i});
				}
				else
				{
					_continuousAnswersFirstPass = true;
					_continuousAnswerPrev = (int[])RuntimeServices.AddArrays(typeof(int), _continuousAnswerPrev, new int[] {-1});
				}
			}
			
			_continuousAnswerInd 			= _answers.Length;
			_continuousAnswerIndCounter 	= 0;
			_continuousAnswerIndSelection 	= 0;

			int[] _selected = new int[0]; 
			
			// Remove answers if in a same group, and select only one
			for(i = _continuousAnswerPrev.Length - 1; i >= 0; i--) 
			{
				if(_continuousAnswerPrev[i] == -1) 
				{
					_continuousAnswerIndSelection = Random.Range(0, _selected.Length);
					for(j = 0; j < _selected.Length; j++)
					{
						if(j != _continuousAnswerIndSelection)
						{
							_completionText = _completionText.Replace("#ANSWER_" + _selected[j] + "#", _answers[_selected[j]]);
							_answers = kUtils.RemoveItemFromArrayAtIndex(_answers, _selected[j]);
						}
					}
					_selected = new int[0];
				}
				else
				{
					_selected = (int[])RuntimeServices.AddArrays(typeof(int), _selected, new int[] {_continuousAnswerPrev[i]});
				}
			}
			
			// More processing
			_continuousAnswerIndSelection = Random.Range(0, _selected.Length);
			for(j = 0; j < _selected.Length; j++)
			{
				if(j != _continuousAnswerIndSelection)
				{
					_completionText = _completionText.Replace("#ANSWER_" + _selected[j] + "#", _answers[_selected[j]]);
					_answers = kUtils.RemoveItemFromArrayAtIndex(_answers, _selected[j]);
				}
			}
			
			// Renumbers surviving placeholders from 0 in text order: remaining #ANSWER_0# and
			// #ANSWER_2# become #ANSWER_0# and #ANSWER_1#.
			for(i = 0; i < _continuousAnswerInd; i++) 
			{
				if(_completionText.IndexOf("#ANSWER_" + i + "#") > -1) 
				{
					_completionText = _completionText.Replace("#ANSWER_" + i + "#", "#ANSWER_" + _continuousAnswerIndCounter + "#");
					_continuousAnswerIndCounter++;
				}
			}

			_exerciseJson = _exerciseJson + ("\"completion_text\":\"" + kConverter.ReplaceQuoteMarks(_completionText.Trim()) + "\",");
			_exerciseJson = _exerciseJson + ("\"completion_text_trans_id\":\"" + "infos." + k.controlButtons.GetCurrentButton().infoId + ".text" + "\",");
			
			// Paragraph ids are written as strings like ["id_3","id_5"]; the field is omitted when
			// there are none.
			if(_paragraphIds.Length > 0)
			{
				_exerciseJson = _exerciseJson + ("\"completion_text_paragraph_ids\":[");
				for(i = 0; i < _paragraphIds.Length; i++)
				{
					_exerciseJson = _exerciseJson + ("\"id_" + _paragraphIds[i] + (i >= _paragraphIds.Length - 1 ? "\"" : "\","));
				}
				_exerciseJson = _exerciseJson + ("],");
			}
			
			// The comma after the count is written only when answers follow, and the last answer
			// has none, so no trailing comma needs removing here.
			_exerciseJson = _exerciseJson + ("\"num_of_answers\":" + _answers.Length + (_answers.Length > 0 ? "," : ""));
			
			for(i = 0; i < _answers.Length; i++)
			{
				_exerciseJson = _exerciseJson + ("\"answer_" + i + "\":{\"text\":\"" + kConverter.ReplaceQuoteMarks(_answers[i]) + (i != _answers.Length - 1 ? "\"}," : "\"}"));
			}
			
			_exerciseJson = _exerciseJson + ("}");
			
			resultStr = _exerciseJson;
		}
		
		return resultStr;
	}
	
	// Dictionary helpers
	private void AddTextToSelectedTexts(kAsset _text)
	{
		// Only texts of the current camera react. Clicking the right answer clears it; with no
		// right answer the text becomes right (leaving the wrong list); otherwise it toggles in
		// the wrong list, evicting the oldest at the limit.
		int i = 0;
		kAsset[] _currentTexts = GetTextsByCurrentCamera();
		
		for(i = 0; i < _currentTexts.Length; i++)
		{
			if(_currentTexts[i] == _text)
			{
				if(_text == selectedTextRight)
				{
					selectedTextRight = null;
				}
				else
				{
					if(selectedTextRight == null)
					{
						selectedTextRight = _text;
						if(IsTextInArray(_text, selectedTextWrong)) selectedTextWrong = RemoveItemFromArray(selectedTextWrong, _text);
					}
					else
					{
						if(IsTextInArray(_text, selectedTextWrong))
						{
							selectedTextWrong = RemoveItemFromArray(selectedTextWrong, _text);
						}
						else
						{
							if(selectedTextWrong.Length >= selectedTextWrongLimit) selectedTextWrong = RemoveItemFromArrayAtIndex(selectedTextWrong, 0);

							selectedTextWrong = (kAsset[])RuntimeServices.AddArrays(typeof(kAsset), selectedTextWrong, new kAsset[] {_text});
						}
					}
				}
				
				break;
			}
		}
		
		// Readiness needs a right answer and at least one wrong one; colors are refreshed
		// afterwards.
		SetReady(selectedTextRight != null && selectedTextWrong.Length > 0);
		UpdateBackgrounds(_currentTexts);
	}
	
	private void ClearSelectedTexts()
	{
		int i = 0;
	
		// Only texts of the current camera are repainted to their original look, which is why
		// OnBeforeCameraChange clears before the camera switches.
		selectedTextRight = null;
		
		for(i = 0; i < selectedTextWrong.Length; i++) 
			selectedTextWrong[i] = null;
			
		selectedTextWrong = new kAsset[]{};
		
		UpdateBackgrounds(GetTextsByCurrentCamera());
	}
	
	private void UpdateBackgrounds(kAsset[] _texts)
	{
		// The right answer gets a white text on a half-transparent green background, wrong answers
		// a red one; any other text gets its original colors, background and, for 3D, shadow.
		int j = 0;
		
		for(j = 0; j < _texts.Length; j++)
		{
			if(_texts[j] == selectedTextRight) // Right
			{
				if(_texts[j] as kText2D != null)
				{
					(_texts[j] as kText2D).textColor = Color.white;
					(_texts[j] as kText2D).backgroundColor = new Color(0, 1, 0, 0.5f);
					(_texts[j] as kText2D).background = true;
					(_texts[j] as kText2D).SetBackgroundTexture(k.textManager.text2DResources.backgroundGrey);
				}
				
				if(_texts[j] as kText3D != null)
				{
					(_texts[j] as kText3D).textColor = Color.white;
					(_texts[j] as kText3D).backgroundColor = new Color(0, 1, 0, 0.5f);
					(_texts[j] as kText3D).background = true;
					(_texts[j] as kText3D).SetBackgroundTexture(k.textManager.text3DResources.backgroundGrey);
					(_texts[j] as kText3D).SetShadow(false);
				}
			}
			else if(System.Array.IndexOf(selectedTextWrong, _texts[j]) >= 0) // Wrong
			{
				if(_texts[j] as kText2D != null)
				{
					(_texts[j] as kText2D).textColor = Color.white;
					(_texts[j] as kText2D).backgroundColor = new Color(1, 0, 0, 0.5f);
					(_texts[j] as kText2D).background = true;
					(_texts[j] as kText2D).SetBackgroundTexture(k.textManager.text2DResources.backgroundGrey);
				}
				
				if(_texts[j] as kText3D != null)
				{
					(_texts[j] as kText3D).textColor = Color.white;
					(_texts[j] as kText3D).backgroundColor = new Color(1, 0, 0, 0.5f);
					(_texts[j] as kText3D).background = true;
					(_texts[j] as kText3D).SetBackgroundTexture(k.textManager.text3DResources.backgroundGrey);
					(_texts[j] as kText3D).SetShadow(false);
				}
			}
			else // None
			{
				if(_texts[j] as kText2D != null)
				{
					(_texts[j] as kText2D).textColor = (_texts[j] as kText2D).GetOriginalTextColor();
					(_texts[j] as kText2D).backgroundColor = (_texts[j] as kText2D).GetOriginalBackgroundColor();
					(_texts[j] as kText2D).background = (_texts[j] as kText2D).GetOriginalBackground();
					(_texts[j] as kText2D).ResetBackgroundTexture();
				}
				
				if(_texts[j] as kText3D != null)
				{
					(_texts[j] as kText3D).textColor = (_texts[j] as kText3D).GetOriginalTextColor();
					(_texts[j] as kText3D).backgroundColor = (_texts[j] as kText3D).GetOriginalBackgroundColor();
					(_texts[j] as kText3D).background = (_texts[j] as kText3D).GetOriginalBackground();
					(_texts[j] as kText3D).ResetBackgroundTexture();
					(_texts[j] as kText3D).SetOriginalShadow();
				}
			}
		}
	}
	
	// Reload textures for skin change
	private void ReloadIcons()
	{
		// Reloads every item's icons, visible or not, after a skin change.
		int i = 0;
		
		for(i = 0; i < exerciseExportItems.Length; i++)
		{
			exerciseExportItems[i].LoadIcon();
		}
	}
	
	//============================================================================================================
	// HELPERS
	//============================================================================================================
	
	public static bool IsTextInArray(kAsset s,kAsset[] a)
	{
		// Linear search with ==; an empty array gives false.
		bool result = false;
		for (int i=0;i< a.Length;i++)
		{
			if (a[i]==s)
			{
				result = true;
				break;
			}
		}
		return result;
	}
	
	public static kAsset[] RemoveItemFromArray(kAsset[] _array, kAsset _item)
	{
		// Returns a new array without any occurrence of the item; the input array is left
		// unchanged.
		int i = 0;
		kAsset[] _newArray = new kAsset[]{};
		
		for (i = 0; i < _array.Length; i++)
		{
			if(_array[i] != _item)
			{
				_newArray = (kAsset[]) RuntimeServices.AddArrays(typeof(kAsset), _newArray, new kAsset[] {_array[i]});
			}
		}
		
		return _newArray;
	}
	
	public static kAsset[] RemoveItemFromArrayAtIndex(kAsset[] _array, int _index)
	{
		// Returns a new array without the element at the index; an index outside the array yields
		// a full copy.
		int i = 0;
		kAsset[] _newArray = new kAsset[]{};
		
		for(i = 0; i < _array.Length; i++)
		{
			if(i != _index)
			{
				_newArray = (kAsset[]) RuntimeServices.AddArrays(typeof(kAsset), _newArray, new kAsset[] {_array[i]});
			}
		}
		
		return _newArray;
	}
	
	//============================================================================================================
	// CALLBACKS
	//============================================================================================================
	
	// On control button click
	public override void OnControlButtonClick(object[] _params)
	{
		// A new control button changes which types are available, and releases the hint lock.
		CheckAvailableExercises();
		hintLocked = false;
	}
	
	public override void OnControlIconClick(object[] _params)
	{
		// Only the AddTask icon matters; its state shows or hides this window.
		ControlIconStruct _icon = (_params[0] as ControlIconStruct);
		
		if(_icon.style == ControlIconStyle.AddTask)
		{
			if(_icon.state)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}
	}
	
	// On camera change
	public override void OnBeforeCameraChange(object[] _params)
	{
		kCameraControl _fromCamera 	= (kCameraControl) _params[0];
		kCameraControl _toCamera 	= (kCameraControl) _params[1];
		
		// Clears the Choice selection while the old camera is still current, so its texts get
		// their original colors back.
		if(_fromCamera != _toCamera) ClearSelectedTexts();
		
		
		
		hintLocked = false;
	}
	
	public override IEnumerator OnCameraChanged(object[] _params)
	{
		kCameraControl _fromCamera = (kCameraControl) _params[0];
		kCameraControl _toCamera = (kCameraControl) _params[1];
		
		if(_fromCamera != _toCamera) 
		{
			// Waits until the end of the frame so the new camera is current before availability is
			// rechecked.
			yield return new WaitForEndOfFrame();
			CheckAvailableExercises();
		}
	}
	
	// On page hide
	public override void OnPageHide(object[] _params)
	{
		kPage _hidingPage = (kPage) _params[0];
		
		// Complete needs the info page, so hiding it while Complete is selected drops readiness.
		if(_hidingPage == k.infoPage && selectedType == ExerciseExportType.Complete) 
		{
			SetReady(false);
		}
		
		infoPageOpened = false;
		hintLocked = false;
	}
	
	// On page show
	public override void OnPageShow(object[] _params)
	{
		kPage _visiblePage = (kPage) _params[0];

		// Showing any other page means the info page this window opened is no longer current.
		if(_visiblePage != k.infoPage) infoPageOpened = false;
		
		k.textHint.HideImmediate();
	}
	
	// On enable
	public override void OnEnable ()
	{
		// Lookups are retried in case they were missing at Awake, then availability is checked.
		if(templateManager == null) templateManager = (TemplateEventManager) FindObjectOfType(typeof(TemplateEventManager));
		if(languageElementConnections == null) languageElementConnections = (LanguageElementConnections) FindObjectOfType(typeof(LanguageElementConnections));
		
		CheckAvailableExercises();
		
		// The three button lists are built only while all are empty, so this runs once per
		// instance.
		if(controlButtonsWithTexts.Length == 0 && controlButtonsWithHints.Length == 0 && controlButtonsWithInfos.Length == 0) CheckButtonAvailabilityByExerciseType();
	}
	
	// On disable
	public override void OnDisable()
	{
		// Cleared so texts and availability reload on the next Update after re-enabling.
		textsUpdated = false;
		
		if(selectedType == ExerciseExportType.Choice) ClearSelectedTexts();
		
		// Hides the info page only if this window opened it and it is still current.
		if(infoPageOpened && k.pageManager.GetCurrentPage() == k.infoPage) k.pageManager.HidePage();
		
		SetReady(false);
		selectedType = ExerciseExportType.None;
		submenuType = ExerciseExportType.None;
		
		// Turns the AddTask icon off so it matches the hidden window; the base disable runs last.
		if(k.controlIcons != null && k.controlIcons.GetIcon(kConstants.CI_TYPE_ADDTASK) != null) k.controlIcons.GetIcon(kConstants.CI_TYPE_ADDTASK).SetState(false);
		
		base.OnDisable();
	}
	
	// Initialized callback
	public override void OnReady()
	{
		// Textures are loaded here and again on each skin change.
		UpdateTextures();
	}
	
	// When hint is triggered off
	public override void OnHintHide(object[] @params)
	{
		// For Pair, readiness follows the hint: hiding it disables generating, showing it enables
		// it.
		if(selectedType == ExerciseExportType.Pair) SetReady(false);
	}
	
	// When hint is shown
	public override void OnHintShow(object[] @params)
	{
		if(selectedType == ExerciseExportType.Pair) SetReady(true);
	}
	
	// On 3D text click
	public override void OnText3DClick(object[] @params)
	{
		// Clicks only edit the selection while Choice is selected; OnText2DClick below does the
		// same for 2D texts.
		if(selectedType == ExerciseExportType.Choice)
		{
			kAsset text = @params[0] as kAsset;
			AddTextToSelectedTexts(text);
		}
	}
	
	// On 2D text click
	public override void OnText2DClick(object[] @params)
	{
		if(selectedType == ExerciseExportType.Choice)
		{
			kAsset text = @params[0] as kAsset;
			AddTextToSelectedTexts(text);
		}
	}
	
	// On selected type changed
	public override void OnSelectedTypeChanged(object[] _params)
	{
		ExerciseExportType _oldSelectedType = (ExerciseExportType)_params[0];
		ExerciseExportType _newSelectedType = (ExerciseExportType)_params[1];
		
		// Leaving Choice clears its selection and restores text colors.
		if(_oldSelectedType != _newSelectedType)
		{
			if(_oldSelectedType == ExerciseExportType.Choice)
				ClearSelectedTexts();
		}
	}
	
	// On skin change
	public override void OnSkinChanged(object[] @params) 
	{ 
		ReloadIcons();
		UpdateTextures();
	}
	
	// On window show callback
	public override void OnWindowShow(object[] @params)
	{
		WindowQuiz _window = @params[0] as WindowQuiz;
		// Any shown default-logic quiz window enables generating, whatever type is selected.
		if(_window && _window.IsDefaultLogic()) SetReady(true);
	}
	
	// On window hide callback
	public override void OnWindowHide(object[] @params)
	{
		WindowQuiz _window = @params[0] as WindowQuiz;
		// Hiding a default-logic quiz window while Quiz is selected drops readiness and the
		// selection.
		if(selectedType == ExerciseExportType.Quiz && _window && _window.IsDefaultLogic())
		{
			SetReady(false);
			selectedType 							= ExerciseExportType.None;
		}
	}
	
	// On language changed
	public override void OnLanguageChanged(object[] @params)
	{
		// Texts reload only after initialization; Reset then clears the selection and reapplies
		// the direction-dependent alignment.
		if(initialized) UpdateTexts();
		Reset();
	}
}
