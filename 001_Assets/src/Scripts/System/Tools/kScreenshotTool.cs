/*
 * Captures the scene as a texture and passes it on, either as a base64 PNG to a registered
 * callback object or, through SendPNG, to the book inspector or the clipboard path. For exercise
 * exports, GetScreenshot(GameObject, type) stores the callback and export type and restyles the
 * texts seen by the current camera. That restyling raises OnScreenshotModeEnabled, whose handler
 * here runs Shot(true); Shot may switch to full screen and then calls DoScreenshotExercise. Every
 * capture ends in the four-argument DoScreenshot, which reads the pixels, notifies the callback
 * once and calls DisableFullscreenMode, which leaves full screen and undoes the styling through
 * SetOriginalColors. The fields type, callbackObject, switchToFullScreen and hasScreenshotColors
 * carry state between these steps, so one exercise capture has to finish before the next one
 * starts styling.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/ScreenshotTool")]
public class kScreenshotTool : kAsset
{
    public int supersize = 1;
   
    /// <summary>
    /// Export type of the pending exercise capture; it is kept until DisableFullscreenMode passes
    /// it to SetOriginalColors and resets it to None, so the styling is undone by the same case
    /// that applied it.
    /// </summary>
    private ExerciseExportType type = ExerciseExportType.None;
    private string stateData = string.Empty;

    /// <summary>
    /// True only while Shot has itself switched the app into full screen; DisableFullscreenMode
    /// restores windowed mode and the menu bar only when this flag says this class changed them.
    /// </summary>
    private bool switchToFullScreen = false;
    /// <summary>
    /// Set for the whole run of either CreateAndSendScreenshot coroutine and read by
    /// IsScreenshotInProgress.
    /// </summary>
    private bool screenshotInProgress = false;
    
    /// <summary>
    /// Panel borrowed in Awake from the scene's TakeScreenshotButton; with no such button it stays
    /// null, and SetScreenshotMode then skips the panel, the global flag and the camera freeze.
    /// </summary>
    private GameObject screenshotObject = null;
    /// <summary>
    /// Most recent capture; each DoScreenshot destroys the previous texture before creating a new
    /// one, so a caller still holding an older reference ends up with a destroyed object.
    /// </summary>
    private Texture2D screenshotTexture = null;
   
    /// <summary>
    /// Mark drawn in place of the right answer in Choice exports; SetTexts may replace it from the
    /// language data, and a single-character value is padded with thin spaces the first time a
    /// Choice capture uses it.
    /// </summary>
    private string questionMarkChar = "?";
    /// <summary>
    /// Enlarges the right answer's font for Choice exports and is divided out again in
    /// SetOriginalColors; for a 2D size of 15, (int)(15 * 2.5) gives 37, and RoundToInt(37 * 0.4) =
    /// RoundToInt(14.8) gives back 15.
    /// </summary>
    private float screenshotFontMultiplier = 2.5f;
    /// <summary>
    /// Scales the line widths and symbol scales of the right answer's lines for Choice exports; the
    /// restore multiplies by 1/3, so a width of 0.1 becomes 0.3 and then 0.1 again, up to float
    /// rounding.
    /// </summary>
    private float screenshotLineMultiplier = 3.0f;

    /// <summary>
    /// Receives OnScreenshotCreated with the base64 PNG after the next finished capture, then is
    /// cleared, so each registration is notified once.
    /// </summary>
    private GameObject callbackObject = null;

    /// <summary>
    /// Makes SetScreenshotColors apply its styling once per capture; a second pass would scale
    /// fonts and lines again and make StoreVisible record states that are already hidden. Only
    /// SetOriginalColors clears it.
    /// </summary>
    private bool hasScreenshotColors = false;

    public override void Awake()
    {
        // Looks up a TakeScreenshotButton anywhere in the scene; when there is none,
        // screenshotObject stays null.
        TakeScreenshotButton tst = (TakeScreenshotButton)FindObjectOfType(typeof(TakeScreenshotButton));
        if (tst != null)
        {
            screenshotObject = tst.screenshotPanel;
        }
    }

    private void Shot()
    {
        // Starts a non-exercise capture through the same full-screen handling that exercise
        // captures use.
        StartCoroutine_Auto(this.Shot(false));
    }

    private System.Collections.IEnumerator Shot(bool _exercise)
    {
        // Switches only when the app is not already full screen and time is running;
        // WaitForSeconds counts scaled time, so with a timeScale of 0, as screenshot mode sets,
        // the one-second wait below would never elapse.
        switchToFullScreen = !kGlobals.fullScreen && Time.timeScale > 0;

        if (switchToFullScreen)
        {
            yield return new WaitForEndOfFrame();
            
            // Goes full screen and hides the menu bar, then waits one second and for the end of a
            // frame so the capture is read after the new layout has been drawn.
            k.control.SetFullScreen(true);
            k.menuButtonBar.HideImmediate();
            yield return new WaitForSeconds(1);

            yield return new WaitForEndOfFrame();
        }
        
        if (_exercise)
        {
            // Yielding on the nested coroutine makes Shot end only after the capture and its
            // callback have run.
            yield return StartCoroutine_Auto(this.DoScreenshotExercise());
        }
        else
        {
            yield return StartCoroutine_Auto(this.DoScreenshot());
        }
    }

    public override void GetScreenshot(GameObject _gameObject, ExerciseExportType _type)
    {
        // Takes no picture by itself: it records the callback and type, and SetScreenshotColors
        // then restyles the texts and raises OnScreenshotModeEnabled, whose handler in this class
        // starts Shot(true).
        type = _type;
        callbackObject = _gameObject;

        SetScreenshotColors(type);
    }

    public override Texture2D GetScreenshot()
    {
        // Runs a full-screen capture as a coroutine on this component; screenshotTexture is
        // replaced only once that coroutine has reached the end of the frame.
        StartCoroutine_Auto(DoScreenshot());
        return screenshotTexture;
    }

    public override Texture2D GetScreenshot(Rect _rect)
    {
        // The rect serves as the crop in screen pixels; outside exercise mode the frame rect is
        // not read.
        StartCoroutine_Auto(DoScreenshot(_rect));
        return screenshotTexture;
    }

    public override bool IsScreenshotInProgress()
    {
        return screenshotInProgress;
    }

    public override System.Collections.IEnumerator CreateAndSendScreenshot()
    {
        // Raised for IsScreenshotInProgress and cleared only after the PNG has been handed to
        // SendPNG.
        screenshotInProgress = true;

        // Windows are hidden first so that the frame DoScreenshot reads at its end no longer
        // contains them.
        k.windowManager.HideActiveWindowsForDrawing();

        yield return new WaitForEndOfFrame();
        // Restores normal time, undoing the pause that SetScreenshotMode(true) sets.
        Time.timeScale = 1;
        
        yield return StartCoroutine_Auto(DoScreenshot());
        // Runs after the nested coroutine has finished, so screenshotTexture holds the new
        // capture.
        SendPNG(screenshotTexture);

        screenshotInProgress = false;
    }

    public override System.Collections.IEnumerator CreateAndSendScreenshot(Rect _rect)
    {
        screenshotInProgress = true;

        k.windowManager.HideActiveWindowsForDrawing();

        yield return new WaitForEndOfFrame();
        Time.timeScale = 1;

        // Reads only _rect from the full-screen frame; ReadPixels takes screen pixels with the
        // origin at the bottom left, so a rect of (0, 0, 200, 100) copies the lower-left 200 by
        // 100 pixels.
        yield return StartCoroutine_Auto(DoScreenshot(new Rect(0, 0, Screen.width, Screen.height), _rect, false));
        SendPNG(screenshotTexture);

        screenshotInProgress = false;
    }

    public override System.Collections.IEnumerator DoScreenshotExercise()
    {
        // Renders offscreen at the default window size rather than the screen size, so exercise
        // images get the same dimensions on every display, and the crop keeps the whole rendered
        // frame.
        yield return StartCoroutine_Auto(DoScreenshot(new Rect(0, 0, kConstants.DEFAULT_WINDOW_WIDTH, kConstants.DEFAULT_WINDOW_HEIGHT), new Rect(0, 0, kConstants.DEFAULT_WINDOW_WIDTH, kConstants.DEFAULT_WINDOW_HEIGHT), true));
    }

    public override System.Collections.IEnumerator DoScreenshot()
    {
        yield return StartCoroutine_Auto(DoScreenshot(new Rect(0, 0, Screen.width, Screen.height), new Rect(0, 0, Screen.width, Screen.height), false));
    }

    public override System.Collections.IEnumerator DoScreenshot(Rect _frameRect)
    {
        // Frame and crop are the same rect; the frame rect is only read in exercise mode.
        yield return StartCoroutine_Auto(DoScreenshot(_frameRect, _frameRect, false));
    }

    public override System.Collections.IEnumerator DoScreenshot(Rect _frameRect, Rect _cropRect, bool _isExercise)
    {
        // ReadPixels needs a fully rendered frame, so reading starts at the end of the frame.
        yield return new WaitForEndOfFrame();
        
        kCameraControl camCon = k.cameraManager.GetCurrentCamera();
        Camera cam = (Camera)camCon.gameObject.GetComponent(typeof(Camera));
        
        // Holds the global fog so that the camera's own fog can be applied for the offscreen
        // render and then undone.
        FogStruct tempFog = new FogStruct();
        
        if (_isExercise)
        {
            // Offscreen target sized by the frame rect, with a 24-bit depth buffer and 8x
            // multisampling.
            RenderTexture tempRen32 = new RenderTexture((int)(_frameRect.width), (int)(_frameRect.height), 24, RenderTextureFormat.ARGB32);
            tempRen32.antiAliasing = 8;

            tempFog.fog = RenderSettings.fog;
            tempFog.fogColor = RenderSettings.fogColor;
            tempFog.fogMode = RenderSettings.fogMode; 
            tempFog.fogDensity = RenderSettings.fogDensity; 
            tempFog.linearFogStart = RenderSettings.fogStartDistance; 
            tempFog.linearFogEnd = RenderSettings.fogEndDistance; 

            // Cameras that override the render settings get their own fog for this render, as they
            // would in normal play.
            if (camCon.fogSettings.overrideRenderSettings)
            {
                RenderSettings.fog = camCon.fogSettings.fog;
                RenderSettings.fogColor = camCon.fogSettings.fogColor;
                RenderSettings.fogMode = camCon.fogSettings.fogMode; 
                RenderSettings.fogDensity = camCon.fogSettings.fogDensity; 
                RenderSettings.fogStartDistance = camCon.fogSettings.linearFogStart; 
                RenderSettings.fogEndDistance = camCon.fogSettings.linearFogEnd; 
            }

            // Disabled so the camera does not also render into the temporary target on its own;
            // Render draws one frame into it, and making it the active render texture makes
            // ReadPixels below read from it instead of the screen.
            cam.enabled = false;
            cam.targetTexture = tempRen32;
            RenderTexture.active = tempRen32;
            cam.Render();
        }
        
        Destroy(screenshotTexture);
        // RGB24 drops the alpha channel; Apply uploads the read pixels and rebuilds the mipmaps
        // the texture was created with.
        screenshotTexture = new Texture2D((int)_cropRect.width, (int)_cropRect.height, TextureFormat.RGB24, true);
        screenshotTexture.ReadPixels(_cropRect, 0, 0);
        screenshotTexture.Apply();

        if (_isExercise)
        {
            // Undoes the offscreen setup: it destroys the temporary render texture, points the
            // camera and ReadPixels back at the screen, and ResetAspect drops the aspect the
            // camera took from the render texture.
            cam.enabled = true;
            Destroy(cam.targetTexture);
            cam.targetTexture = null;
            RenderTexture.active = null;
            cam.ResetAspect ();
        }

        
        // Saved fog is written back only when it was overridden; otherwise the global settings
        // were never changed.
        if (_isExercise && camCon.fogSettings.overrideRenderSettings)
        {
            RenderSettings.fog = tempFog.fog;
            RenderSettings.fogColor = tempFog.fogColor;
            RenderSettings.fogMode = tempFog.fogMode;
            RenderSettings.fogDensity = tempFog.fogDensity; 
            RenderSettings.fogStartDistance = tempFog.linearFogStart; 
            RenderSettings.fogEndDistance = tempFog.linearFogEnd; 
        }
       
        string imageData = string.Empty;
		
		byte[] png = null;
		
		// The PNG travels as a base64 string because SendMessage passes a single argument.
		if (screenshotTexture != null) 
        {
	        png = screenshotTexture.EncodeToPNG();	
			imageData = Convert.ToBase64String(png);
		}
		
        // Runs before the callback, so full screen is left and the text styling is undone before
        // OnScreenshotCreated arrives.
        DisableFullscreenMode();
        
        k.events.DoExerciseShotTaken();

        if (callbackObject != null)
        {
            // The callback is cleared right after sending, so a later capture does not notify the
            // same object again unless it registers again.
            callbackObject.SendMessage("OnScreenshotCreated", imageData);
            callbackObject = null;
        }
    }

    public override void DisableFullscreenMode()
    {
        // Full screen and the menu bar are restored only if Shot switched them; the flag is
        // cleared either way.
        if (switchToFullScreen)
        {
            k.control.SetFullScreen(false);
            k.menuButtonBar.Show();
        }

        switchToFullScreen = false;

        // Runs for every capture; with type None it still resets the 2D text colors and the colors
        // of every line renderer.
        SetOriginalColors(type);
        type = ExerciseExportType.None;
        k.events.DoScreenshotTaken();
    }
	
	public override void SendPNG(Texture2D sshot)
	{
		
		// With the mozabook global set, the image goes base64-encoded into the book inspector,
		// labelled with the current control button's text, and the message is then sent; otherwise
		// it goes to CopyImageToClipboard.
		if (kGlobals.mozabook) 
        {
	        var png = sshot.EncodeToPNG();	
	        k.valdatroBookJsonInspector.AddImageDropFunction(Convert.ToBase64String(png), k.controlButtons.GetCurrentButton().text);
			
			k.service.SendMsgToValdatroBook();
        }
		else
		{
			CopyImageToClipboard(sshot);
		}
    }

    private void CopyImageToClipboard(Texture2D _texture)
    {
    }

    public override bool IsTakingScreenshot()
    {
        // True only between Shot's own switch to full screen and DisableFullscreenMode or
        // OnScreenshotModeDisabled; captures that did not switch report false.
        return switchToFullScreen;
    }

    public override void SetScreenshotMode(bool _enabled)
    {
        // Panel visibility, the global screenshot flag and the camera freeze change only when a
        // panel was found in Awake.
        if (screenshotObject != null)
        {
            screenshotObject.SetActive(_enabled);
            kGlobals.screenshot = _enabled;

            // Entering always freezes the current camera; leaving unfreezes it only when draw mode
            // is off, so the camera stays frozen while drawing.
            if (_enabled || (!_enabled && !k.drawTool.GetDrawMode()))
            {
                k.cameraManager.GetCurrentCamera().freezed = _enabled;
            }
        }

        // Applied even without a panel; a timeScale of 0 also makes Shot skip its full-screen
        // switch.
        Time.timeScale = _enabled ? 0 : 1;

        // On leaving, a draw tool that is in draw mode but hidden is shown again.
        if (!_enabled && k.drawTool.GetDrawMode() && !k.drawTool.GetVisible())
        {
            k.drawTool.SetVisible(true);
        }
    }

    public override void SetScreenshotColors(ExerciseExportType type)
    {
        if (!hasScreenshotColors)
        {
            // Sorts the current camera's texts into 2D and 3D arrays; each append builds a new
            // array, and assets of neither type are ignored.
            kAsset[] texts = k.windowExerciseExport.GetTextsByCurrentCamera();
            kText2D[] text2Ds = new kText2D[0];
            kText3D[] text3Ds = new kText3D[0];
        
            for (int i = 0; i < texts.Length; i++)
            {
                if (texts[i] as kText2D != null) text2Ds = (kText2D[])RuntimeServices.AddArrays(typeof(kText2D), text2Ds, new kText2D[] { texts[i] as kText2D });
                if (texts[i] as kText3D != null) text3Ds = (kText3D[])RuntimeServices.AddArrays(typeof(kText3D), text3Ds, new kText3D[] { texts[i] as kText3D });
            }

            Vector3 c = new Vector3(0, 0, 0);
            
            hasScreenshotColors = true;

            // None, Pair, Complete and Quiz change nothing here, yet the flag is still set and the
            // event still raised.
            switch (type)
            {
                case ExerciseExportType.None:
                case ExerciseExportType.Pair:
                case ExerciseExportType.Complete:

                    break;

                case ExerciseExportType.Place:

                    for (int i = 0; i < text2Ds.Length; i++)
                    {
                        // Every 2D text is hidden, its previous visibility stored so
                        // SetOriginalColors can bring it back.
                        text2Ds[i].StoreVisible();
                        text2Ds[i].visible = false;

                        c = text2Ds[i].GetGUITextComponent().transform.position;

                        // A free text whose alpha is above the fade threshold and whose position
                        // lies between 0 and 1 on both axes loses only the lines whose base is
                        // attached to it; a fixed, faded or off-range text loses all of its lines.
                        if (!text2Ds[i].@fixed && !(text2Ds[i].GetGUITextComponent().material.color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD || c.x < 0 || c.x > 1|| c.y <0|| c.y > 1))
                        {
                            foreach (kLine line in text2Ds[i].lines) 
                            {
                                if (line && line.@base.@object == text2Ds[i].gameObject)
                                {
                                    line.StoreVisible();
                                    line.visible = false;
                                }
                            }
                        }
                        else
                        {
                            foreach (kLine line in text2Ds[i].lines) 
                            {
                                if (line)
                                {
                                    line.StoreVisible();
                                    line.visible = false;
                                }
                            }
                        }
                    }

                    for (int i = 0; i < text3Ds.Length; i++)
                    {
                         text3Ds[i].StoreVisible();
                         text3Ds[i].visible = false;

                        // 3D texts use the same rule, with camera visibility taking the place of
                        // the position range.
                        if (!(text3Ds[i].GetTextMesh().color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD) && text3Ds[i].IsVisibleForCamera())
                        {
                            foreach (kLine line in text3Ds[i].lines) 
                            {
                                if (line && line.@base.@object == text3Ds[i].gameObject)
                                {
                                    line.StoreVisible();
                                    line.visible = false;
                                }
                            }
                        }
                        else
                        {
                            foreach (kLine line in text3Ds[i].lines) 
                            {
                                if (line)
                                {
                                    line.StoreVisible();
                                    line.visible = false;
                                }
                            }
                        }
                    }

                    break;

                case ExerciseExportType.Choice:

                    // Choice keeps the right answer visible as a question mark and hides every
                    // other text the way Place does.
                    kAsset rightText = k.windowExerciseExport.GetSelectedTextRight();
                    kAsset[] wrongTexts = k.windowExerciseExport.GetSelectedTextWrong();

                    for (int i = 0; i < text2Ds.Length; i++)
                    {
                        if (text2Ds[i] == rightText as kText2D)
                        {
                            // An empty language entry falls back to the plain question mark.
                            if (string.IsNullOrEmpty(questionMarkChar))
                            {
                                questionMarkChar = "?";
                            }

                            if(questionMarkChar.Length == 1)
                            {
                                questionMarkChar = kConstants.STRING_THIN_SPACE + questionMarkChar + kConstants.STRING_THIN_SPACE;
                            }

                            // The right answer's text is swapped for the mark and restyled; hint,
                            // selection state and non-text components are cleared so only the mark
                            // shows.
                            text2Ds[i].SetText(questionMarkChar, false);
                            text2Ds[i].SetBackgroundTexture(k.textManager.text2DResources.backgroundColored);
                            text2Ds[i].SetBackgroundAlphaModifier(false);
                            text2Ds[i].textColor = new Color(0.361f, 0.451f, 0.608f, 1);
                            text2Ds[i].backgroundColor = new Color(0.949f, 0.973f, 1, 1);
                            text2Ds[i].background = true;
                            text2Ds[i].SetHint(string.Empty);
                            // SetFontSize scales the current size; SetOriginalColors divides by
                            // the same factor afterwards.
                            text2Ds[i].SetFontSize((int)(text2Ds[i].fontSize * screenshotFontMultiplier));
                            text2Ds[i].SetNonTextComponentsVisible(false);
                            text2Ds[i].SetSelectedState(TextSelectedState.None);

                            // Both ends of each attached line are thickened so the lines stay
                            // visible next to the enlarged mark; null entries are skipped.
                            for (int a = 0; a < text2Ds[i].lines.Length; a++)
                            {
                                if (text2Ds[i].lines[a] != null)
                                {
                                    text2Ds[i].lines[a].@base.lineWidth = text2Ds[i].lines[a].@base.lineWidth * screenshotLineMultiplier;
                                    text2Ds[i].lines[a].peak.lineWidth = text2Ds[i].lines[a].peak.lineWidth * screenshotLineMultiplier;
                                    text2Ds[i].lines[a].@base.symbolScale = text2Ds[i].lines[a].@base.symbolScale * screenshotLineMultiplier;
                                    text2Ds[i].lines[a].peak.symbolScale = text2Ds[i].lines[a].peak.symbolScale * screenshotLineMultiplier;
                                }
                            }
                        }
                        else
                        {
                            // Non-answer 2D texts are hidden and their lines handled exactly as in
                            // Place.
                            text2Ds[i].StoreVisible();
                            text2Ds[i].visible = false;

                            c = text2Ds[i].GetGUITextComponent().transform.position;
                        
                            if (!text2Ds[i].@fixed && !(text2Ds[i].GetGUITextComponent().material.color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD || c.x < 0 || c.x > 1|| c.y <0|| c.y > 1))
                            {
                                foreach (kLine line in text2Ds[i].lines) 
                                {
                                    if (line && line.@base.@object == text2Ds[i].gameObject)
                                    {
                                        line.StoreVisible();
                                        line.visible = false;
                                    }
                                }
                            }
                            else
                            {
                                foreach (kLine line in text2Ds[i].lines) 
                                {
                                    if (line)
                                    {
                                         line.StoreVisible();
                                         line.visible = false;
                                    }
                                }
                            }
                        }
                    }

                    for (int i = 0; i < text3Ds.Length; i++)
                    {
                        if (text3Ds[i] == rightText as kText3D)
                        {
                            if (string.IsNullOrEmpty(questionMarkChar))
                            {
                                questionMarkChar = "?";
                            }

                            if(questionMarkChar.Length == 1)
                            {
                                questionMarkChar = kConstants.STRING_THIN_SPACE + questionMarkChar + kConstants.STRING_THIN_SPACE;
                            }

                            text3Ds[i].SetText(questionMarkChar, false);
                            text3Ds[i].SetBackgroundTexture(k.textManager.text3DResources.backgroundColored);
                            text3Ds[i].SetBackgroundAlphaModifier(false);
                            text3Ds[i].textColor = new Color(0.361f, 0.451f, 0.608f, 1);
                            text3Ds[i].backgroundColor = new Color(0.949f, 0.973f, 1, 1);
                            text3Ds[i].background = true;
                            text3Ds[i].SetHint(string.Empty);
                            // 3D texts scale their original font size, which SetOriginalColors
                            // scales back.
                            text3Ds[i].SetOriginalFontSize((int)(text3Ds[i].GetOriginalFontSize() * screenshotFontMultiplier));
                            text3Ds[i].SetNonTextComponentsVisible(false);
                            text3Ds[i].SetSelectedState(TextSelectedState.None);

                            // Texts with 2D behavior switch to the always-on-top shader.
                            if (text3Ds[i].Has2DBehavior())
                            {
                                text3Ds[i].SetShaderType(Text3DShaderType.NormalAlwaysOnTop);
                            }

                            // Collider is rebuilt because the text and font size just changed.
                            text3Ds[i].UpdateCollider();

                            for (int a = 0; a < text3Ds[i].lines.Length; a++)
                            {
                                if (text3Ds[i].lines[a] != null)
                                {
                                    text3Ds[i].lines[a].@base.lineWidth = text3Ds[i].lines[a].@base.lineWidth * screenshotLineMultiplier;
                                    text3Ds[i].lines[a].peak.lineWidth = text3Ds[i].lines[a].peak.lineWidth * screenshotLineMultiplier;
                                    text3Ds[i].lines[a].@base.symbolScale = text3Ds[i].lines[a].@base.symbolScale * screenshotLineMultiplier;
                                    text3Ds[i].lines[a].peak.symbolScale = text3Ds[i].lines[a].peak.symbolScale * screenshotLineMultiplier;
                                }
                            }
                        }
                        else
                        {
                            text3Ds[i].StoreVisible();
                            text3Ds[i].visible = false;

                            if (!(text3Ds[i].GetTextMesh().color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD) && text3Ds[i].IsVisibleForCamera())
                            {
                                foreach (kLine line in text3Ds[i].lines) 
                                {
                                    if (line && line.@base.@object == text3Ds[i].gameObject)
                                    {
                                        line.StoreVisible();
                                        line.visible = false;
                                    }
                                }
                            }
                            else
                            {
                                foreach (kLine line in text3Ds[i].lines) 
                                {
                                    if (line)
                                    {
                                        line.StoreVisible();
                                        line.visible = false;
                                    }
                                }
                            }
                        }
                    }
                    break;

                case ExerciseExportType.Quiz:

                    break;
            }

            // The event carries the export type; this class's own OnScreenshotModeEnabled handler
            // starts Shot(true), so styling comes before the capture.
            object[] param = new object[] { type, null };

            k.events.DoCustomEvent("OnScreenshotModeEnabled", param);
        }
    }

    public override void SetOriginalColors(ExerciseExportType type)
    {
        Vector3 c = new Vector3(0, 0, 0);
        
        // Same 2D and 3D split as in SetScreenshotColors, taken again from the current camera's
        // texts.
        kAsset[] texts = k.windowExerciseExport.GetTextsByCurrentCamera();
        kText2D[] text2Ds = new kText2D[0];
        kText3D[] text3Ds = new kText3D[0];
        
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i] as kText2D != null) text2Ds = (kText2D[])RuntimeServices.AddArrays(typeof(kText2D), text2Ds, new kText2D[] { texts[i] as kText2D });
            if (texts[i] as kText3D != null) text3Ds = (kText3D[])RuntimeServices.AddArrays(typeof(kText3D), text3Ds, new kText3D[] { texts[i] as kText3D });
        }

        switch (type)
        {
            case ExerciseExportType.None:
            case ExerciseExportType.Pair:
            case ExerciseExportType.Complete:

                // Non-hiding types restore each 2D text's original text color and background flag.
                foreach (kText2D t in text2Ds)
                {
                    t.textColor = t.GetOriginalTextColor();
                    t.background = t.GetOriginalBackground();
                }

                // Every line held by the text manager has its renderer colors set again from its
                // peak and base colors, along with its symbols.
                foreach (kLine line in k.textManager.lines)
                {
                    LineRenderer lr = null;
                    lr = (LineRenderer)line.GetComponent(typeof(LineRenderer));
                    lr.SetColors(line.peak.color, line.@base.color);
                    line.SetSymbolsColor(line.peak.color, line.@base.color);
                }

                break;

            case ExerciseExportType.Place:

                // Place brings back the visibility stored when the text was hidden, then restores
                // lines by the same position and fade rule that hid them.
                foreach (kText2D t in text2Ds)
                {
                    t.visible = t.GetStoredVisible();
                    
                    c = t.GetGUITextComponent().transform.position;

                    if (!t.@fixed && !(t.GetGUITextComponent().material.color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD || c.x < 0 || c.x > 1|| c.y <0|| c.y > 1))
                    {
                        foreach (kLine line in t.lines) 
                            if (line && line.@base.@object == t.gameObject) line.visible = line.GetStoredVisible();
                    }
                    else
                    {
                        foreach (kLine line in t.lines) 
                            if (line) line.visible = line.GetStoredVisible();
                    }
                }

                // A 3D text's lines are restored when attached to it, or when the text is faded or
                // not visible for the camera.
                foreach (kText3D t in text3Ds)
                {
                    t.visible = t.GetStoredVisible();
                    foreach (kLine line in t.lines)
                        if (line && (line.@base.@object == t.gameObject || t.GetTextMesh().color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD || !t.IsVisibleForCamera())) line.visible = line.GetStoredVisible();
                }

                break;

            case ExerciseExportType.Choice:

                kAsset rightText = k.windowExerciseExport.GetSelectedTextRight();
                kAsset[] wrongTexts = k.windowExerciseExport.GetSelectedTextWrong();

                foreach (kText2D t in text2Ds)
                {
                    // The right answer shrinks back by the font and line factors but is left
                    // highlighted: white text on a grey, half-transparent green background.
                    if (t == rightText as kText2D)
                    {
                        t.SetFontSize(Mathf.RoundToInt(t.fontSize * (1 / screenshotFontMultiplier)));
                        t.SetBackgroundTexture(k.textManager.text2DResources.backgroundGrey);
                        t.SetBackgroundAlphaModifier(true);
                        t.textColor = Color.white;
                        t.backgroundColor = new Color(0, 1, 0, 0.5f);
                        t.background = true;
                        t.SetNonTextComponentsVisible(true);

                        for (int i = 0; i < t.lines.Length; i++)
                        {
                            if (t.lines[i] != null)
                            {
                                t.lines[i].@base.lineWidth = t.lines[i].@base.lineWidth * (1 / screenshotLineMultiplier);
                                t.lines[i].peak.lineWidth = t.lines[i].peak.lineWidth * (1 / screenshotLineMultiplier);
                                t.lines[i].@base.symbolScale = t.lines[i].@base.symbolScale * (1 / screenshotLineMultiplier);
                                t.lines[i].peak.symbolScale = t.lines[i].peak.symbolScale * (1 / screenshotLineMultiplier);
                            }
                        }
                    }
                    else
                    {
                        // Texts not listed as wrong get their original colors back; listed wrong
                        // answers become white text on half-transparent red.
                        if (System.Array.IndexOf(wrongTexts, t) < 0)
                        {
                            t.textColor = t.GetOriginalTextColor();
                            t.backgroundColor = t.GetOriginalBackgroundColor();
                            t.background = t.GetOriginalBackground();
                        }
                        else
                        {
                            t.textColor = Color.white;
                            t.backgroundColor = new Color(1, 0, 0, 0.5f);
                            t.background = true;
                        }

                        // Stored visibility is restored, and then the lines by the same rule used
                        // to hide them.
                        t.visible = t.GetStoredVisible();

                        c = t.GetGUITextComponent().transform.position;
                        
                        if (!t.@fixed && !(t.GetGUITextComponent().material.color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD || c.x < 0 || c.x > 1|| c.y <0|| c.y > 1))
                        {
                            foreach (kLine line in t.lines) 
                                if (line && line.@base.@object == t.gameObject) line.visible = line.GetStoredVisible();
                        }
                        else
                        {
                            foreach (kLine line in t.lines) 
                                if (line) line.visible = line.GetStoredVisible();
                        }
                    }
                }

                foreach (kText3D t in text3Ds)
                {
                    if (t == rightText as kText3D)
                    {
                        // Restores the 3D original font size; for 2D-behavior texts the shadow is
                        // turned off and the collider is rebuilt for the new size.
                        t.SetOriginalFontSize(Mathf.RoundToInt(t.GetOriginalFontSize() *(1 / screenshotFontMultiplier)));
                        t.SetBackgroundTexture(k.textManager.text3DResources.backgroundGrey);
                        t.SetBackgroundAlphaModifier(true);
                        t.textColor = Color.white;
                        t.backgroundColor = new Color(0, 1, 0, 0.5f);
                        t.background = true;
                        
                        t.SetNonTextComponentsVisible(true);
                        if (t.Has2DBehavior()) t.SetShadow(false);
                        t.UpdateCollider();

                        for (int i = 0; i < t.lines.Length; i++)
                        {
                            if (t.lines[i] != null)
                            {
                                t.lines[i].@base.lineWidth = t.lines[i].@base.lineWidth * (1 / screenshotLineMultiplier);
                                t.lines[i].peak.lineWidth = t.lines[i].peak.lineWidth * (1 / screenshotLineMultiplier);
                                t.lines[i].@base.symbolScale = t.lines[i].@base.symbolScale * (1 / screenshotLineMultiplier);
                                t.lines[i].peak.symbolScale = t.lines[i].peak.symbolScale * (1 / screenshotLineMultiplier);
                            }
                        }
                    }
                    else
                    {
                        if (System.Array.IndexOf(wrongTexts, t) < 0)
                        {
                            t.textColor = t.GetOriginalTextColor();
                            t.backgroundColor = t.GetOriginalBackgroundColor();
                            t.background = t.GetOriginalBackground();
                        }
                        else
                        {
                            t.textColor = Color.white;
                            t.backgroundColor = new Color(1, 0, 0, 0.5f);
                            t.background = true;
                        }

                        t.visible = t.GetStoredVisible();

                        if (!(t.GetTextMesh().color.a <= kConstants.TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD) && t.IsVisibleForCamera())
                        {
                            foreach (kLine line in t.lines) 
                                if (line && line.@base.@object == t.gameObject) line.visible = line.GetStoredVisible();
                        }
                        else
                        {
                            foreach (kLine line in t.lines) 
                                if (line) line.visible = line.GetStoredVisible();
                        }
                    }
                }

                // Refreshes all texts after the Choice changes.
                k.textManager.UpdateTexts();

                break;

            case ExerciseExportType.Quiz:

                break;
		}

        // The disabled event carries a single null parameter.
        object[] param = new object[1];
        k.events.DoCustomEvent("OnScreenshotModeDisabled", param);

        // Cleared last so the next capture can apply its styling again.
        hasScreenshotColors = false;
    }

    public override void SetTexts()
    {
        // Replaces the mark only when the language data holds the key; otherwise the current value
        // stays.
        if (kJson.JsonContainsKey(kData.language.service, "windows/exerciseExportItems/questionMark"))
        {
            questionMarkChar = kJson.JsonToString(kData.language.service["windows"]["exerciseExportItems"]["questionMark"]);
        }
    }

    public override void OnScreenshotModeEnabled(object[] @params)
    {
        // The virtual joystick is hidden for the capture and shown again in
        // OnScreenshotModeDisabled.
        if (k.virtualJoystick.IsAttached())
        {
            k.virtualJoystick.SetActive(false);
        }

        // Runs the exercise capture, including the optional full-screen switch.
        StartCoroutine_Auto(Shot(true));
    }

    public override void OnScreenshotModeDisabled()
    {
        if (k.virtualJoystick.IsAttached())
        {
            k.virtualJoystick.SetActive(true);
        }

        // Clears the flag without leaving full screen; DisableFullscreenMode is the path that
        // restores windowed mode.
        switchToFullScreen = false;
    }

    public override void OnBeforeCameraChange()
    {
        // Screenshot mode is left before the camera changes, since SetScreenshotMode freezes
        // whichever camera is current.
        if (kGlobals.screenshot)
        {
            k.control.SetScreenshot(false);
        }
    }

    public override void OnLanguageChanged()
    {
        // Reloads the question mark for the new language.
        SetTexts();
    }

    public override void Main()
    {
    }
}
