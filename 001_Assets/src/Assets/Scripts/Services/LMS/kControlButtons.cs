/*
 * Maintains one static, order-sorted array of control bar buttons built from the "controlButtons"
 * object of kData.dbinit, and serves lookups, text, visibility and state for them by id.
 * Initialize collects the JSON keys and sets a flag, and each Update then parses one key into a
 * ControlButtonStruct until all are done. After that the array is sorted by order, texts and
 * visibility are applied from language data, and EndInitialization is called. Changes to text or
 * visibility start a coroutine that rebuilds rects a couple of frames later and refreshes
 * k.controlBar. ControlIconStruct holds one icon's id, style, order, visibility and its enabled
 * and disabled textures loaded from the active skin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using Comparison = System.Comparison<object>;

/// <summary>
/// GUI service that owns the control buttons, with single-selection logic for plain buttons,
/// independent on/off state for toggle buttons, and keyboard shortcuts. It works on the static
/// buttons array, so every instance reads and writes the same set.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ControlButtons")]
public class kControlButtons : kGUIBase 
{ 
    /// <summary>
    /// Id passed to k.controlBar.ClickOnButton by UpdateFallbackButton when the current plain
    /// button has become invisible.
    /// </summary>
    public string fallbackControlButton;
    /// <summary>
    /// Enables the fallback click for a hidden current plain button in UpdateFallbackButton.
    /// </summary>
    public bool activateFallbackControlButton;
    /// <summary>
    /// Enables switching off toggle buttons that are on but hidden in UpdateFallbackButton.
    /// </summary>
    public bool activateFallbackToggleButton;
    
    /// <summary>
    /// Set to true at the end of the first UpdateTexts run; once true, a "visible": false in the
    /// base dbinit data no longer hides a button, so later visibility changes are kept.
    /// </summary>
    private bool buttonsVisibleSet;
    /// <summary>
    /// The selected non-toggle button, or null; set only by SetCurrentButton and cleared by
    /// ResetStates.
    /// </summary>
    private ControlButtonStruct currentButton;
    /// <summary>
    /// Looked up by name in Awake; when it is null the keyboard shortcuts in Update do nothing.
    /// </summary>
    private GameObject templateManagerObject;
    /// <summary>
    /// Ascending comparison on order: -1 when item1 is lower, 0 when equal, 1 when higher. Example:
    /// orders 3 and 5 give 3 &gt;= 5 false, so -1 and the order-3 item sorts first.
    /// </summary>
    private Comparison CompareButtonOrders = delegate(object item1, object item2) { return ((ControlButtonStruct) item1).order >= ((ControlButtonStruct) item2).order ? ((ControlButtonStruct) item1).order <= ((ControlButtonStruct) item2).order ? 0 : 1 : -1; };
    /// <summary>
    /// The "controlButtons" object of kData.dbinit, kept while buttons are being built one per
    /// frame.
    /// </summary>
    public JsonData controlButtonsJsonData;
    /// <summary>
    /// Keys of controlButtonsJsonData in enumeration order; controlButtonsJsonDataKeyIndex walks
    /// through them during the incremental build.
    /// </summary>
    public String[] controlButtonsJsonDataKeys;
    public int controlButtonsJsonDataKeyIndex;
    /// <summary>
    /// True from CreateButtonsArray until every key has been parsed, sorted and texted in
    /// UpdateButtonsArrayInit.
    /// </summary>
    public bool controlButtonsInitInProgress;

    // staticok

    [NonSerialized]
    public static ControlButtonStruct[] buttons = new ControlButtonStruct[0];

    /// <summary>
    /// Defaults: no fallback id, and both fallback behaviours switched on.
    /// </summary>
    public kControlButtons()
    {
        this.fallbackControlButton = String.Empty;
        this.activateFallbackControlButton = true;
        this.activateFallbackToggleButton = true;
    }

    /// <summary>
    /// Builds the array only on the first call, when initialized is still false after
    /// base.Initialize; the build then runs in Update over several frames.
    /// </summary>
    public override void Initialize() { 
        base.Initialize();
        if (!this.initialized) { this.CreateButtonsArray(); }
     }         

    /// <summary>
    /// The object must be active and named exactly "templateManager" at Awake time, or the keyboard
    /// shortcuts stay off.
    /// </summary>
    public override void Awake() {
        this.templateManagerObject = GameObject.Find("templateManager");
     }

	/// <summary>
	/// Advances the incremental build first. Then, unless test mode is on, each key in
	/// kConstants.CAMERA_KEYS maps by index to the button at the same position in the sorted array.
	/// Example: a key at index 2 sends "ButtonClick" with buttons[2].id only when at least three
	/// buttons exist and buttons[2] is visible.
	/// </summary>
	public override void Update()
	{
		this.UpdateButtonsArrayInit();
        if (!k.testMode.enabled && this.templateManagerObject != null) {
            for (int i = 0; i < kConstants.CAMERA_KEYS.Length; i++) 
            {
                if (Input.GetKeyDown(kConstants.CAMERA_KEYS[i]) && i < buttons.Length && buttons[i].visible) {
                    this.templateManagerObject.SendMessage("ButtonClick", buttons[i].id);
                }
            }
        }
     }

    /// <summary>
    /// Walks the top-level buttons in array order, and for each one checks its own id before its
    /// popup buttons. The first match wins, and it may be a popup child. Returns null when nothing
    /// matches or the array is empty.
    /// </summary>
    public override ControlButtonStruct GetButton(String id)
    {
        ControlButtonStruct Result = null;
        bool found = false;
        for (int i = 0; i < buttons.Length; i++) 
        {
            if (kUtils.StringsEqual(id, buttons[i].id, true)) { 
                Result = buttons[i]; 
                found = true;
            }
            if (!found && buttons[i].hasPopupButtons)
            {
                for (int j = 0; j < buttons[i].popupButtons.Length; j++)
                {
                    if (kUtils.StringsEqual(id, buttons[i].popupButtons[j].id, true)) { 
                        Result = buttons[i].popupButtons[j]; 
                        found = true;
                        break;
                    }
                }
            }
            if (found) break;
        }
        return Result;
    }

    /// <summary>
    /// Same search order as GetButton, but over the raw JSON: each key of
    /// jsonData["controlButtons"], then the keys of its "popupButtons". Returns the matching value,
    /// or null. Any exception from an unexpected JSON shape is swallowed, and whatever was found
    /// before it is returned.
    /// </summary>
    public override JsonData GetButtonData(JsonData jsonData, String id)
    {
        JsonData Result = null;
        bool found = false;
        if (kJson.JsonContainsKey(jsonData, "controlButtons"))
        {
            try {
                JsonData btns = jsonData["controlButtons"];
                foreach (KeyValuePair<string, JsonData> btn in btns)
                {
                    JsonData data = btn.Value;
                    string key = btn.Key;
                    if (kUtils.StringsEqual(id, key, true)) { 
                        Result = data; 
                        found = true;
                    }
                    if (!found && kJson.JsonContainsKey(data, "popupButtons")) {
                        JsonData popupBtns = data["popupButtons"];
                        foreach (KeyValuePair<string, JsonData> popupBtn in popupBtns)
                        {
                            JsonData popupBtnData = popupBtn.Value;
                            String popupBtnKey = popupBtn.Key;
                            if (kUtils.StringsEqual(id, popupBtnKey, true)) { 
                                Result = popupBtnData; 
                                found = true;
                                break;
                            }
                        }
                    }
                    if (found) { break; }
                }
            }
            catch (Exception) { }
        }
        return Result;
    }

    /// <summary>
    /// Resolves the button's infoId, then returns the "text" of the entry in jsonData["infos"]
    /// whose key matches it. Returns an empty string if the button is unknown, has no infoId, no
    /// entry matches, or reading the text throws.
    /// </summary>
    public override String GetButtonInfo(JsonData jsonData, String id)
    {
        String Result = String.Empty;
        ControlButtonStruct btn = this.GetButton(id);
        if (btn != null && !kUtils.StringEmpty(btn.infoId) && kJson.JsonContainsKey(jsonData, "infos"))
        {
            try {
                JsonData infos = jsonData["infos"];
                foreach (KeyValuePair<string, JsonData> info in infos)
                {
                    JsonData data = info.Value;
                    String key = info.Key;
                    if (kUtils.StringsEqual(btn.infoId, key, true))
                    {
                        Result = kJson.JsonToString(data["text"]);
                        break;
                    }
                }
            } catch (Exception) {}
        }
        return Result;
    }

    /// <summary>
    /// Each successful call starts its own UpdateRects coroutine, so several calls in one frame
    /// queue several rect rebuilds.
    /// </summary>
    public override void SetText(String id, String text)
    {
        ControlButtonStruct button = this.GetButton(id);
        if (button != null)
        {
            button.SetText(text);
            this.StartCoroutine(this.UpdateRects());
        }
    }

    /// <summary>
    /// Returns text only for buttons where IsButton is true, and an empty string otherwise.
    /// </summary>
    public override String GetText(String id)
    {
        String Result = String.Empty;
        ControlButtonStruct button = this.GetButton(id);
        if (button != null && button.IsButton()) Result = button.text;
        return Result;
    }

    public override void SetVisible(String id, bool visible)
    {
        ControlButtonStruct button = this.GetButton(id);
        if (button != null)
        {
            button.SetVisible(visible);
            this.StartCoroutine(this.UpdateRects());
        }
    }

    public override bool GetVisible(String id)
    {
        bool Result = false;
        ControlButtonStruct button = this.GetButton(id);
        if (button != null) Result = button.visible;
        return Result;
    }

    /// <summary>
    /// Toggle buttons just take the given state. For a plain button, true makes it the current one,
    /// while false goes through SetCurrentButton(null), which clears every plain button's state and
    /// the current button, even if this button was not the current one.
    /// </summary>
    public override void SetState(String id, bool state)
    {
        ControlButtonStruct button = this.GetButton(id);
        if (button != null) 
            if (button.toggle) button.SetState(state); else this.SetCurrentButton(!state ? null : button);
    }

    public override bool GetState(String id)
    {
        bool Result = false;
        ControlButtonStruct button = this.GetButton(id);
        if (button != null) Result = button.state;
        return Result;
    }

    /// <summary>
    /// Clears state on every non-toggle button, popups included, and forgets the current button.
    /// Toggle buttons keep their state, so they stay independent of the selection.
    /// </summary>
    public override void ResetStates()
	{
        for (int i = 0; i < buttons.Length; i++)
        {
            if (!buttons[i].toggle) buttons[i].SetState(false);
            if (buttons[i].hasPopupButtons)
                for (int j = 0; j < buttons[i].popupButtons.Length; j++) if (!buttons[i].popupButtons[j].toggle) buttons[i].popupButtons[j].SetState(false);
        }
        this.currentButton = null;
	}

    /// <summary>
    /// Always resets all plain states first. The given button becomes current only if it is
    /// non-null, a real button (IsButton) and not a toggle. Otherwise the result is no current
    /// button at all. On success, its id is also published in kGlobals.currentButtonId and the
    /// control bar marker is moved.
    /// </summary>
    public override void SetCurrentButton(ControlButtonStruct button)
    {
        this.ResetStates();
        if (button != null && button.IsButton() && !button.toggle) 
        {
            button.SetState(true);
            this.currentButton = button;
            kGlobals.currentButtonId = button.id;
            k.controlBar.MoveCurrentButton();
        }
    }

    public override ControlButtonStruct GetCurrentButton() { return this.currentButton; }

    /// <summary>
    /// Applies language and base data to every button and its popups. The type changes only when
    /// the language entry has a non-empty "type". Visibility comes, in order of priority, from the
    /// language "visible". Otherwise it comes from the base data when the button is a non-toggle
    /// QuizGame, NarrAnim or Narration button, is forceHidden, or has a base "visible" of false on
    /// the first run. Failing both, the parameterless UpdateVisible is used.
    /// </summary>
    public override void UpdateTexts()
    {
        for (int i = 0; i < kControlButtons.buttons.Length; i++)
        {
            JsonData langData = this.GetButtonData(kData.language.dbinit, buttons[i].id);
            JsonData btndata = this.GetButtonData(kData.dbinit, buttons[i].id);
            // Checks langData for null first, because GetButtonData returns null for ids missing
            // from the language data.
            if (langData != null && kJson.JsonContainsKey(langData, "type") && kJson.JsonToString(langData["type"]) != String.Empty) buttons[i].UpdateType(langData);
            buttons[i].UpdateStyle(langData);

            // Because && binds tighter than ||, the else branch reads as (non-toggle and (listed
            // style or forceHidden)) or (base "visible" false and not yet set). forceHidden
            // therefore counts only for non-toggle buttons.
            if (langData != null && kJson.JsonContainsKey(langData, "visible")) //ha van fordításban "visible", azt veszi
                buttons[i].UpdateVisible(langData, buttons[i].id);
            else if ( 
            !buttons[i].toggle && (
            buttons[i].style == ControlButtonStyle.QuizGame ||
            buttons[i].style == ControlButtonStyle.NarrAnim ||
            buttons[i].style == ControlButtonStyle.Narration ||
            buttons[i].forceHidden) ||
            kJson.JsonContainsKey(btndata, "visible") && !kJson.JsonToBoolean(btndata["visible"]) && !this.buttonsVisibleSet) //ha a kiinduló adatbázisban "visible" false, és a gombok visibletyje nem volt kézzel változtatva
                buttons[i].UpdateVisible(btndata, buttons[i].id); 
            else
                buttons[i].UpdateVisible();

            // Text priority: the service language entry named by serviceLangId, then the language
            // "text", then kConstants.STRING_TRIPLE_DOTS.
            if (!String.IsNullOrEmpty(buttons[i].serviceLangId) && kJson.JsonContainsKey(kData.language.service, buttons[i].serviceLangId))
            {
                buttons[i].SetText(kJson.JsonToString(kJson.JsonGetData(kData.language.service, buttons[i].serviceLangId)));
            } else if (langData != null && kJson.JsonContainsKey(langData, "text")) {
                buttons[i].SetText(kJson.JsonToString(langData["text"]));
            } else {
                buttons[i].SetText(kConstants.STRING_TRIPLE_DOTS);
            }

            // Popup buttons take type, style, visibility and text from language data only. There
            // is no base-data visibility rule for them.
            if (buttons[i].hasPopupButtons)
            {
                for (int j = 0; j < buttons[i].popupButtons.Length; j++)
                {
                    JsonData popupLangData = this.GetButtonData(kData.language.dbinit, buttons[i].popupButtons[j].id);
                    buttons[i].popupButtons[j].UpdateType(popupLangData);
                    buttons[i].popupButtons[j].UpdateStyle(popupLangData);
                    buttons[i].popupButtons[j].UpdateVisible(popupLangData, buttons[i].popupButtons[j].id);
                    if (popupLangData != null && kJson.JsonContainsKey(popupLangData, "text")) {
                        buttons[i].popupButtons[j].SetText(kJson.JsonToString(popupLangData["text"]));
                    }
                    else {
                        buttons[i].popupButtons[j].SetText(kConstants.STRING_TRIPLE_DOTS);
                    }
                }
            }
        }
        // From now on, the base "visible": false rule above no longer applies.
        this.buttonsVisibleSet = true;
    }

    /// <summary>
    /// Waits two end-of-frame points, giving GUI changes made this frame time to take effect. It
    /// then hides a trailing separator, resets every top-level rect and asks the control bar to
    /// redraw. Popup rects are not reset here.
    /// </summary>
    public override IEnumerator UpdateRects()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        this.HideLastSeparator();

        for (int i = 0; i < kControlButtons.buttons.Length; i++) kControlButtons.buttons[i].ResetRect();
        k.controlBar.UpdateGUI();
    }

    public override void UpdateIcons()
    {
        for (int i = 0; i < kControlButtons.buttons.Length; i++) kControlButtons.buttons[i].ReloadIcons();
    }

    /// <summary>
    /// First, if the current plain button is now hidden, clicks the fallback id. Then, every toggle
    /// button that is hidden but still on is clicked, its state is forced to false, and the current
    /// button is clicked again if the project has started, restoring the selection after the toggle
    /// click.
    /// </summary>
    public override void UpdateFallbackButton()
    {
		if (k.controlButtons.GetCurrentButton() != null && !k.controlButtons.GetCurrentButton().toggle && this.activateFallbackControlButton && !k.controlButtons.GetCurrentButton().visible)
			k.controlBar.ClickOnButton(k.controlButtons.fallbackControlButton);
		for (int i = 0; i < kControlButtons.buttons.Length; i++)
		{
			ControlButtonStruct btn = k.controlButtons.GetButton(kControlButtons.buttons[i].id);
			if (btn.toggle && this.activateFallbackToggleButton && !btn.visible && btn.state)
			{
				k.controlBar.ClickOnButton(k.controlButtons.GetButton(kControlButtons.buttons[i].id));
				k.controlButtons.GetButton(kControlButtons.buttons[i].id).state = false;
				if (this.activateFallbackControlButton && k.controlButtons.GetCurrentButton() != null && kGlobals.projectStarted)
					k.controlBar.ClickOnButton(k.controlButtons.GetCurrentButton().id);
			}
		}
   }

    /// <summary>
    /// Scans from the end for the last visible button and hides it only if it is a separator, then
    /// stops. Example: [A, Separator, B hidden] hides the separator. [A, Separator hidden, B]
    /// changes nothing.
    /// </summary>
    public override void HideLastSeparator()
    {
        for (int i = kControlButtons.buttons.Length - 1; i >= 0; i--)
        {
            if (kControlButtons.buttons[i].visible)
            {
                if (kControlButtons.buttons[i].type == ControlButtonType.Separator) 
                    kControlButtons.buttons[i].visible = false;
                break;
            }
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored. The current button is passed to the event as the previous
    /// one.
    /// </summary>
    public override void ClickControlButton(int index)
    {
        if (index >= 0 && index < kControlButtons.buttons.Length)
			k.events.DoControlButtonClick(kControlButtons.buttons[index], this.GetCurrentButton());
    }

    /// <summary>
    /// Only index is range-checked. lastIndex is used directly as the previous button.
    /// </summary>
    public override void ClickControlButton(int index, int lastIndex)
    {
        if (index >= 0 && index < kControlButtons.buttons.Length)
			k.events.DoControlButtonClick(kControlButtons.buttons[index], kControlButtons.buttons[lastIndex]);
    }

    /// <summary>
    /// Visits every index once, wrapping forward from index + 1, and returns the first visible,
    /// non-toggle, non-separator button whose id is not "Feladat" and whose style is not QuizGame,
    /// OtherGame or Timeline. Example with 5 buttons and index 3: it visits 4, 0, 1, 2, 3. If none
    /// qualifies, index is returned unchanged.
    /// </summary>
    public override int GetNextControlButtonIndex(int index)
    {
        int _next = index + 1;
        int _nextMod = 0;
        for (int i = _next; i < kControlButtons.buttons.Length + _next; i++)
        {
            _nextMod = i;
            if (_nextMod >= kControlButtons.buttons.Length) _nextMod -= kControlButtons.buttons.Length;
            if (!buttons[_nextMod].toggle && 
                buttons[_nextMod].visible &&
                buttons[_nextMod].type != ControlButtonType.Separator &&
                !kUtils.StringsEqual(kControlButtons.buttons[_nextMod].id, "Feladat") &&
                kControlButtons.buttons[_nextMod].style != ControlButtonStyle.QuizGame &&
                kControlButtons.buttons[_nextMod].style != ControlButtonStyle.OtherGame &&
                kControlButtons.buttons[_nextMod].style != ControlButtonStyle.Timeline) 
            { return _nextMod; }
        }
        return index;
    }

    /// <summary>
    /// Mirror of GetNextControlButtonIndex walking backwards with wraparound. Example with 5
    /// buttons and index 1: it visits 0, 4, 3, 2, 1. If none qualifies, index is returned.
    /// </summary>
    public override int GetPreviousControlButtonIndex(int index)
    {
        int _previous = index - 1;
        int _previousMod = 0;
        for (int i = _previous; i > _previous - kControlButtons.buttons.Length; i--)
        {
            _previousMod = i;
            if (_previousMod < 0) _previousMod += kControlButtons.buttons.Length;
            if (!buttons[_previousMod].toggle && 
                buttons[_previousMod].visible && 
                buttons[_previousMod].type != ControlButtonType.Separator &&
                !kUtils.StringsEqual(kControlButtons.buttons[_previousMod].id, "Feladat") &&
                kControlButtons.buttons[_previousMod].style != ControlButtonStyle.QuizGame &&
                kControlButtons.buttons[_previousMod].style != ControlButtonStyle.OtherGame &&
                kControlButtons.buttons[_previousMod].style != ControlButtonStyle.Timeline) 
            { return _previousMod; }
        }
        return index;
    }

    /// <summary>
    /// Finds the current button by reference among the top-level buttons and clicks its successor,
    /// passing the old position as the previous button. Nothing happens when the current button is
    /// not in the top-level array.
    /// </summary>
    public override void SwitchToNextButton()
    {
        for (int i = 0; i < kControlButtons.buttons.Length; i++) if (kControlButtons.buttons[i]==this.GetCurrentButton())
        {
            this.ClickControlButton(this.GetNextControlButtonIndex(i), i);
            break;
        }
    }

    /// <summary>
    /// Same as SwitchToNextButton, using the previous qualifying index.
    /// </summary>
    public override void SwitchToPreviousButton()
    {
        for (int i = 0; i < kControlButtons.buttons.Length; i++) if (kControlButtons.buttons[i]==this.GetCurrentButton())
        {
            this.ClickControlButton(this.GetPreviousControlButtonIndex(i), i);
            break;
        }
    }

    public override bool InitInProgress() { return this.controlButtonsInitInProgress; }

    

    /// <summary>
    /// Runs every frame but works only while a build is in progress. Each call parses one JSON
    /// entry, so a set of N keys takes N frames, plus one more to finish. Popup buttons are sorted
    /// by order as each button is created.
    /// </summary>
    private void UpdateButtonsArrayInit()
    {
        if (this.controlButtonsInitInProgress)
        {
            if (this.controlButtonsJsonDataKeyIndex < this.controlButtonsJsonDataKeys.Length) {
                ControlButtonStruct newButton = new ControlButtonStruct();
                newButton.JsonToObject(this.controlButtonsJsonDataKeys[this.controlButtonsJsonDataKeyIndex], this.controlButtonsJsonData[this.controlButtonsJsonDataKeys[this.controlButtonsJsonDataKeyIndex]]);
                if (newButton.hasPopupButtons) kUtils.SelectionSort(newButton.popupButtons, this.CompareButtonOrders);
                // Related toggle buttons start hidden when the links service is not visible.
                if (newButton.toggle && newButton.style == ControlButtonStyle.Related && !k.links.GetVisible()) newButton.visible = false;
                // Appends by creating a new array each frame, so the static array grows by one
                // element per call.
                kControlButtons.buttons = (ControlButtonStruct[]) Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(ControlButtonStruct), kControlButtons.buttons, new ControlButtonStruct[] { newButton });
                this.controlButtonsJsonDataKeyIndex++;
            }
            else
            {
                // The final sort puts buttons in ascending order, and this sorted order is what
                // keyboard shortcuts and index navigation rely on. UpdateTexts must run after
                // sorting and before the in-progress flag is cleared.
                if (kControlButtons.buttons.Length > 0) kUtils.SelectionSort(kControlButtons.buttons, this.CompareButtonOrders);
                this.UpdateTexts();
                this.controlButtonsInitInProgress = false;
                this.EndInitialization();
            }
        }
    }

    /// <summary>
    /// Empties the static array before anything else. Without a "controlButtons" key,
    /// initialization ends immediately with no buttons. Otherwise only the keys are collected here,
    /// and the real parsing is left to Update.
    /// </summary>
    private void CreateButtonsArray()
    {
        kControlButtons.buttons = new ControlButtonStruct[0];
        if (kJson.JsonContainsKey(kData.dbinit, "controlButtons"))
        {
            this.controlButtonsJsonData = kData.dbinit["controlButtons"];
            this.controlButtonsJsonDataKeys = new String[0];
            this.controlButtonsJsonDataKeyIndex = 0;
            if (this.controlButtonsJsonData != null) {
                foreach (KeyValuePair<string, JsonData> item in this.controlButtonsJsonData) this.controlButtonsJsonDataKeys = (String[]) Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(String), this.controlButtonsJsonDataKeys, new String[] { item.Key });
            }
            this.controlButtonsInitInProgress = true;
        }
        else this.EndInitialization();
    }

    /// <summary>
    /// Switches off every Related toggle button, leaving all other buttons untouched.
    /// </summary>
    public override void DeactivateRelatedButtons()
    {
        for (int i = 0; i < kControlButtons.buttons.Length; i++)
            if (kControlButtons.buttons[i].toggle && kControlButtons.buttons[i].style == ControlButtonStyle.Related) 
                kControlButtons.buttons[i].SetState(false);
    }

    /// <summary>
    /// Same, but the one button equal by reference to _exception keeps its state, so one Related
    /// toggle can stay on.
    /// </summary>
    public override void DeactivateRelatedButtons(ControlButtonStruct _exception)
    {
        for (int i = 0; i < kControlButtons.buttons.Length; i++)
            if (kControlButtons.buttons[i].toggle && kControlButtons.buttons[i].style == ControlButtonStyle.Related && kControlButtons.buttons[i] != _exception) 
                kControlButtons.buttons[i].SetState(false);
    }

    /// <summary>
    /// Waits half a second of scaled game time, then rechecks fallbacks, because a language change
    /// can hide the current button or an active toggle.
    /// </summary>
    public override IEnumerator OnLanguageChanged()
    {
        yield return new WaitForSeconds(0.5f);
        this.UpdateFallbackButton();
    }

	/// <summary>
	/// Only non-toggle buttons reload their thumbnail after a skin change.
	/// </summary>
	public override void OnSkinChanged()
	{
        for (int i = 0; i < kControlButtons.buttons.Length; i++)
			if (!kControlButtons.buttons[i].toggle) kControlButtons.buttons[i].LoadThumbnail();
	}

    public override void Main() {}
}

/// <summary>
/// Serializable data for one control icon. It is built from JSON or a constructor, keeps an enabled
/// and a disabled texture for its style, and clears its rect whenever visibility or state changes.
/// </summary>
[Serializable]
public class ControlIconStruct
{
    public String id;
    public ControlIconStyle style;
    public int order;
    public bool visible;
    public bool state;

    public Texture2D iconDisabled;
    public Texture2D iconEnabled;

    public Rect rect;

    /// <summary>
    /// Goes through SetVisible so the kiosk rule for the search icon applies, and loads textures
    /// right away for the given style.
    /// </summary>
    public ControlIconStruct(String _id, ControlIconStyle _style, int _order, bool _visible, bool _state)
    {
        this.id = _id;
        this.style = _style;
        this.order = _order;
        this.SetVisible(_visible);
        this.state = _state;
        this.LoadIcons();
    }

    /// <summary>
    /// A default icon has style None, so LoadIcons would load nothing until a style is set.
    /// </summary>
    public ControlIconStruct()
    {
        this.id = String.Empty;
        this.style = ControlIconStyle.None;
        this.rect = kConstants.NULLRECT;
    }

    /// <summary>
    /// Reads style, order and visible from the entry. state is not read from JSON. A missing key
    /// throws inside the try and only logs an error, leaving the fields assigned before it in
    /// place. A null jsonData leaves the object unchanged.
    /// </summary>
    public virtual void JsonToObject(String _id, JsonData jsonData)
    {
        if (jsonData != null) {
        try {
            this.id = _id;
            this.style = this.IconStyleToEnum(kJson.JsonToString(jsonData["style"]));
            this.order = kJson.JsonToInt(jsonData["order"]);
            this.SetVisible(kJson.JsonToBoolean(jsonData["visible"]));
            this.LoadIcons();
            }
            catch (Exception) { UnityEngine.Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT); }
        }
    }

    /// <summary>
    /// In kiosk mode, an icon whose style maps to kConstants.CI_STYLE_SEARCH is always forced
    /// hidden, whatever value is passed in.
    /// </summary>
    public virtual void SetVisible(bool _visible)
    {
        if (kGlobals.kioskMode && kUtils.StringsEqual(this.IconStyleToString(this.style), kConstants.CI_STYLE_SEARCH)) _visible = false;
        this.visible = _visible;
        this.ResetRect();
    }

    public virtual void SetState(bool _state)
    {
        this.state = _state;
        this.ResetRect();
    }

    /// <summary>
    /// Called after every visibility or state change, so no rect computed before the change stays
    /// cached.
    /// </summary>
    public virtual void ResetRect()
    {
        this.rect = kConstants.NULLRECT;
    }

    public virtual void ReloadIcons()
    {
        this.LoadIcons();
    }

    /// <summary>
    /// Empty or unrecognised names give ControlIconStyle.None, which makes LoadIcons skip loading.
    /// </summary>
    public virtual ControlIconStyle IconStyleToEnum(String styleName)
    {
        ControlIconStyle Result = ControlIconStyle.None;
        if (!kUtils.StringEmpty(styleName)) {
            switch (styleName)
            {
                case kConstants.CI_STYLE_IMAGE:
                    Result = ControlIconStyle.Image;
                    break;
                case kConstants.CI_STYLE_INFO:
                    Result = ControlIconStyle.Info;
                    break;
                case kConstants.CI_STYLE_MAP:
                    Result = ControlIconStyle.Map;
                    break;
                case kConstants.CI_STYLE_TABLE:
                    Result = ControlIconStyle.Table;
                    break;
                case kConstants.CI_STYLE_LAYER:
                    Result = ControlIconStyle.Layer;
                    break;
                case kConstants.CI_STYLE_CUT:
                    Result = ControlIconStyle.Cut;
                    break;
                case kConstants.CI_STYLE_DATAFILTER:
                    Result = ControlIconStyle.DataFilter;
                    break;
                case kConstants.CI_STYLE_SEARCH:
                    Result = ControlIconStyle.Search;
                    break;
                case kConstants.CI_STYLE_ADDTASK:
                    Result = ControlIconStyle.AddTask;
                    break;
                case kConstants.CI_STYLE_VR:
                    Result = ControlIconStyle.VR;
                    break;
                case kConstants.CI_STYLE_CUSTOM:
                    Result = ControlIconStyle.Custom;
                    break;
                default:
                break;
            }
        }
        return Result;
    }

    /// <summary>
    /// Inverse of IconStyleToEnum. None, or any value without a case, gives an empty string.
    /// </summary>
    public virtual String IconStyleToString(ControlIconStyle styleEnum)
    {
        String Result = String.Empty;
        switch (styleEnum)
        {
            case ControlIconStyle.Image:
                Result = kConstants.CI_STYLE_IMAGE;
                break;
            case ControlIconStyle.Info:
                Result = kConstants.CI_STYLE_INFO;
                break;
            case ControlIconStyle.Map:
                Result = kConstants.CI_STYLE_MAP;
                break;
            case ControlIconStyle.Table:
                Result = kConstants.CI_STYLE_TABLE;
                break;
            case ControlIconStyle.Layer:
                Result = kConstants.CI_STYLE_LAYER;
                break;
            case ControlIconStyle.Cut:
                Result = kConstants.CI_STYLE_CUT;
                break;
            case ControlIconStyle.DataFilter:
                Result = kConstants.CI_STYLE_DATAFILTER;
                break;
            case ControlIconStyle.Search:
                Result = kConstants.CI_STYLE_SEARCH;
                break;
            case ControlIconStyle.AddTask:
                Result = kConstants.CI_STYLE_ADDTASK;
                break;
            case ControlIconStyle.VR:
                Result = kConstants.CI_STYLE_VR;
                break;
            case ControlIconStyle.Custom:
                Result = kConstants.CI_STYLE_CUSTOM;
                break;
            default:
                break;
        }
        return Result;
    }

    /// <summary>
    /// Builds the asset path as prefix + kConstants.CI_IMAGE_PREFIX + " " + name, then appends " "
    /// + DISABLED or " " + ENABLED. Custom icons use the id as the name. Other styles use the enum
    /// name, for example "Map". In development skin mode, Resources.Load is used under
    /// kConstants.SKIN_GUI_CONTROL_ICONS. Otherwise the skin manager loads the asset. Any exception
    /// is swallowed, leaving the textures as they were or null.
    /// </summary>
    private void LoadIcons()
    {
        if (this.style != ControlIconStyle.None)
        {
            String path = String.Empty;
            SkinStruct skin = kSkinManager.skin;
            try {
                if (this.style == ControlIconStyle.Custom) {
                    path = skin.prefix + kConstants.CI_IMAGE_PREFIX + " " + this.id;
                    this.iconDisabled = k.skinManager.LoadAsset(path + " " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
                    this.iconEnabled = k.skinManager.LoadAsset(path + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
                } else if (k.skinManager.developmentSkin) {
                    path = kConstants.SKIN_GUI_CONTROL_ICONS + "/" + k.skinManager.developmentSkinPrefix + kConstants.CI_IMAGE_PREFIX + " " + this.style.ToString();
                    this.iconDisabled = Resources.Load(path + " " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
                    this.iconEnabled = Resources.Load(path + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
                } else {
                    path = skin.prefix + kConstants.CI_IMAGE_PREFIX + " " + this.style.ToString();
                    this.iconDisabled = k.skinManager.LoadAsset(path + " " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
                    this.iconEnabled = k.skinManager.LoadAsset(path + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
                }
            } catch (Exception) {}
        }
    }
}
