/*
 * Builds, shows and answers the application's modal dialogs. Each Show method creates its
 * kWindowDialog component on this GameObject on first use, registers it with the window manager,
 * fills its texts from the language data through SetupMessages and appends it to windowDialogs;
 * later calls reuse it and show it only when it is not already enabled. The Show calls store
 * context in fields: premium URL, remaining count, reset date, open mode and parameters, related
 * struct and start button. ProcessButtonPress reads that context to act once the user presses a
 * button. OnLanguageChanged refills the texts of created dialogs, and OnWindowDialogClosed with
 * OnApplicationFocus drives the flag that replays a queued scene start.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using LitJson;

[Serializable]
public class kWindowDialogManager : kAsset
{
    /// <summary>
    /// Each dialog field stays unassigned until its Show method first runs. ProcessButtonPress
    /// identifies which dialog was pressed by comparing the reference against these fields.
    /// </summary>
    private kWindowDialog quitDialog;
    private kWindowDialog loadFailedDialog;
    private kWindowDialog openRelatedDialog;
    private kWindowDialog backToMenu3DDialog;
    private kWindowDialog accessForbiddenDialog;
    private kWindowDialog navigateToMenu3DDialog;
    private kWindowDialog narrationLoadingDialog;
    private kWindowDialog unknownErrorContactDialog;
    private kWindowDialog bigScreenDialog;
    private kWindowDialog bigScreenStudentDialog;
    private kWindowDialog bigScreenFreeUserDialog;
    private kWindowDialog bigScreenBookLicenceDialog;
    private kWindowDialog galvodexFreeLimitReachedDialog;
    private kWindowDialog galvodexOpenPremiumContentDialog;
    private kWindowDialog galvodexRegisterNewAccountDialog;
    private kWindowDialog criticalUpdateDialog;
    private kWindowDialog commonUpdateDialog;
    private kWindowDialog updateFailedDialog;
    /// <summary>
    /// Grows by one entry only in the creation branch of a Show method, so each created dialog
    /// appears once. GetWindowDialog and HideAllDialogs iterate it.
    /// </summary>
    private kWindowDialog[] windowDialogs = new kWindowDialog[0];
    /// <summary>
    /// Replaced on every ShowNarrationLoadingDialog call. The narration dialog's Yes button plays
    /// this player without narration.
    /// </summary>
    private kAnimationPlayer narrAnimPlayer;
    /// <summary>
    /// Shared by the free-limit and open-premium dialogs, so whichever of their Show methods ran
    /// last decides the URL that Yes opens outside the mobile GalvoDex modes.
    /// </summary>
    private string galvodexPremiumAccountUrl = string.Empty;
    /// <summary>
    /// Written together with premiumOpenParams by the open-premium and register Show methods. The
    /// open-premium No button and ExecuteQueuedSceneStartRequest read both to replay the original
    /// scene request.
    /// </summary>
    private SceneOpenMode premiumOpenMode = SceneOpenMode.Default;
    private object[] premiumOpenParams;
    /// <summary>
    /// Set by ShowOpenRelatedDialog, or taken from the first open-premium parameter when that
    /// parameter is a RelatedStruct. It is read when the related dialog's Yes is pressed and when
    /// that dialog reports it has closed.
    /// </summary>
    private RelatedStruct related;
    private string relatedStartButton = string.Empty;
    private object[] menu3dParams = new object[0];
    /// <summary>
    /// Becomes true when the register dialog is actually shown, and false once OnWindowDialogClosed
    /// receives that dialog's id. While it is true, every regain of application focus replays the
    /// queued scene start.
    /// </summary>
    private bool waitForFocusRegisterDialog;
    /// <summary>
    /// SetupMessages writes this number into the open-premium message in place of the
    /// GALVODEX_REMAINING_SCENE_NUMBER placeholder.
    /// </summary>
    private int galvodexApiRemainingSceneNumber;
    /// <summary>
    /// SetupMessages writes this text into the free-limit message in place of the
    /// GALVODEX_LIMIT_RESET_DATE placeholder.
    /// </summary>
    private string galvodexApiRemainingResetDate = string.Empty;

    public kWindowDialogManager()
    {
    }

    /// <summary>
    /// Update, OnControlButtonClick and OnLanguageChanged do nothing until this flag is set.
    /// </summary>
    public override void Initialize()
    {
        this.initialized = true;
    }

    public override void Update()
    {
        // On any frame after initialization, Escape starts the quit request coroutine. The service
        // receives the Escape event kind and decides what happens next.
        if (initialized && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
            StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.EscapeKeyCode));
    }

    /// <summary>
    /// Linear scan using kUtils.StringsEqual. Returns the first created dialog whose windowId
    /// matches, or null if no dialog with that id has been created yet, for example before its Show
    /// method ran.
    /// </summary>
    public override kWindowDialog GetWindowDialog(string _windowId)
    {
        int i = 0;
        for (i = 0; i < windowDialogs.Length; i++)
            if ((kUtils.StringsEqual(_windowId, windowDialogs[i].windowId))) return windowDialogs[i];
        return null;
    }

    /// <summary>
    /// Forwards with an empty lexikon id.
    /// </summary>
    public override void ShowGalvodexFreeLimitReachedDialog(string _limitResetDate, string _premiumUrl)
    {
        ShowGalvodexFreeLimitReachedDialog(_limitResetDate, _premiumUrl, string.Empty);
    }

    public override void ShowGalvodexFreeLimitReachedDialog(string _limitResetDate, string _premiumUrl, string lexikonId)
    {
        // Uses Unity's object truth test, so this branch runs both while the field is unassigned
        // and after the component has been destroyed.
        if (!galvodexFreeLimitReachedDialog)
        {
            galvodexFreeLimitReachedDialog = gameObject.AddComponent<kWindowDialog>();
            galvodexFreeLimitReachedDialog.windowId = kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED;
            galvodexFreeLimitReachedDialog.SetMinWidth(350);
            galvodexFreeLimitReachedDialog.SetClosable(true);
            galvodexFreeLimitReachedDialog.SetLexikonId(lexikonId);
            k.windowManager.AddWindow(galvodexFreeLimitReachedDialog);
            // The URL and date must be stored before SetupMessages, because SetupMessages reads
            // galvodexApiRemainingResetDate to fill the date placeholder in this dialog's message.
            galvodexPremiumAccountUrl = _premiumUrl;
            galvodexApiRemainingResetDate = _limitResetDate;
            SetupMessages(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, galvodexFreeLimitReachedDialog);
            // AddArrays returns a new array holding the old entries followed by the new dialog.
            // This happens only on creation, which keeps windowDialogs free of duplicates.
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
            {
                windowDialogs,
                new kWindowDialog[]
                {
                    galvodexFreeLimitReachedDialog
                }
            });
        }
        else
        {
            // On reuse, the stored values are refreshed and the texts rebuilt from the language
            // data. The new reset date then replaces the placeholder in freshly loaded text, not
            // in the previously substituted message.
            galvodexPremiumAccountUrl = _premiumUrl;
            galvodexApiRemainingResetDate = _limitResetDate;
            SetupMessages(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, galvodexFreeLimitReachedDialog);
        }
        // Set again outside the branch so a reused dialog also carries the caller's lexikon id.
        // The mobile Yes path later reads it back through GetLexikonId for AppCallback.
        galvodexFreeLimitReachedDialog.SetLexikonId(lexikonId);
        // Repeated calls while the dialog is open only update its text and context; the dialog is
        // not shown a second time.
        if (!galvodexFreeLimitReachedDialog.enabled)
            galvodexFreeLimitReachedDialog.ShowDialog();
    }

    public override void ShowGalvodexOpenPremiumContentDialog(object[] _params, int _remaining, string _premiumUrl, SceneOpenMode _openMode)
    {
        // Forwards with an empty lexikon id.
        ShowGalvodexOpenPremiumContentDialog(_params, _remaining, _premiumUrl, _openMode, string.Empty);
    }

    public override void ShowGalvodexOpenPremiumContentDialog(object[] _params, int _remaining, string _premiumUrl, SceneOpenMode _openMode, string lexikonId)
    {
        if (!galvodexOpenPremiumContentDialog)
        {
            galvodexOpenPremiumContentDialog = gameObject.AddComponent<kWindowDialog>();
            galvodexOpenPremiumContentDialog.windowId = kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM;
            galvodexOpenPremiumContentDialog.SetMinWidth(350);
            galvodexOpenPremiumContentDialog.SetClosable(true);
            galvodexOpenPremiumContentDialog.SetLexikonId(lexikonId);
            k.windowManager.AddWindow(galvodexOpenPremiumContentDialog);
            galvodexPremiumAccountUrl = _premiumUrl;
            // Stored before SetupMessages so the count reaches the message. For example,
            // _remaining 3 puts "3" where the remaining-scene placeholder stood.
            galvodexApiRemainingSceneNumber = _remaining;
            SetupMessages(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, galvodexOpenPremiumContentDialog);
			windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
	                windowDialogs,
	                new kWindowDialog[]
	                {
		                galvodexOpenPremiumContentDialog
	                }
                });
        }
        else
        {
            galvodexPremiumAccountUrl = _premiumUrl;
            galvodexApiRemainingSceneNumber = _remaining;
            SetupMessages(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, galvodexOpenPremiumContentDialog);
        }
        galvodexOpenPremiumContentDialog.SetLexikonId(lexikonId);
        // Stored on every call, whether the dialog was just created or reused, so the No button
        // replays the request that is current at the time of the press.
        premiumOpenMode = _openMode;
        premiumOpenParams = _params;
        // The method reads _params[0], so callers must pass at least one element. If that element
        // is a RelatedStruct, this is a related-scene request and the related context comes from
        // it. Otherwise the parameters are kept in menu3dParams, and the related struct and start
        // button are cleared.
        if (!RuntimeServices.EqualityOperator(_params[0] as RelatedStruct, null))
        {
            related = ((RelatedStruct) _params[0]);
            menu3dParams = new object[0];
        }
        else
        {
            menu3dParams = _params;
            related = null;
            relatedStartButton = string.Empty;
        }
        if (!galvodexOpenPremiumContentDialog.enabled)
            galvodexOpenPremiumContentDialog.ShowDialog();
    }

    public override void ShowGalvodexRegisterNewAccountDialog(object[] _params, SceneOpenMode _openMode)
    {
        // Forwards with an empty lexikon id.
        ShowGalvodexRegisterNewAccountDialog(_params, _openMode, string.Empty);
    }

    public override void ShowGalvodexRegisterNewAccountDialog(object[] _params, SceneOpenMode _openMode, string lexikonId)
    {
        // Unlike the other two GalvoDex dialogs, this one has no else branch that refreshes its
        // texts on reuse. Its message takes no placeholder values.
        if (!galvodexRegisterNewAccountDialog)
        {
            galvodexRegisterNewAccountDialog = gameObject.AddComponent<kWindowDialog>();
            galvodexRegisterNewAccountDialog.windowId = kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT;
            galvodexRegisterNewAccountDialog.SetMinWidth(350);
            galvodexRegisterNewAccountDialog.SetClosable(true);
            galvodexRegisterNewAccountDialog.SetLexikonId(lexikonId);
            k.windowManager.AddWindow(galvodexRegisterNewAccountDialog);
            SetupMessages(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, galvodexRegisterNewAccountDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        galvodexRegisterNewAccountDialog
                    }
                });
        }
        galvodexRegisterNewAccountDialog.SetLexikonId(lexikonId);
        // The mode and parameters are stored here so that ExecuteQueuedSceneStartRequest can
        // replay the request when focus returns while this dialog's flag is set.
        premiumOpenMode = _openMode;
        premiumOpenParams = _params;
        if (!galvodexRegisterNewAccountDialog.enabled)
        {
            // The flag is raised only when the dialog actually goes from hidden to shown. It is
            // lowered in OnWindowDialogClosed.
            waitForFocusRegisterDialog = true;
            galvodexRegisterNewAccountDialog.ShowDialog();
        }
    }

    public override void ShowNarrationLoadingDialog(kAnimationPlayer _narrAnimPlayer)
    {
        // Stored before the creation check, so even a reused, already open dialog directs its Yes
        // button to the latest player.
        narrAnimPlayer = _narrAnimPlayer;
        if (!narrationLoadingDialog)
        {
            narrationLoadingDialog = gameObject.AddComponent<kWindowDialog>();
            narrationLoadingDialog.windowId = kConstants.WDIALOG_NARRATION_LOADING_WINDOW;
            narrationLoadingDialog.SetMinWidth(350);
            k.windowManager.AddWindow(narrationLoadingDialog);
            SetupMessages(kConstants.WDIALOG_NARRATION_LOADING_WINDOW, narrationLoadingDialog);
			windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
	                windowDialogs,
	                new kWindowDialog[]
	                {
		                narrationLoadingDialog
	                }
                });
        }
        if (!narrationLoadingDialog.enabled)
            narrationLoadingDialog.ShowDialog();
    }

    public override void ShowQuitWindowDialog()
    {
        // Created once and then reused. Its texts are not refreshed on later calls;
        // OnLanguageChanged handles text changes.
        if (!quitDialog)
        {
            quitDialog = gameObject.AddComponent<kWindowDialog>();
            quitDialog.windowId = kConstants.WDIALOG_QUITWINDOW;
            k.windowManager.AddWindow(quitDialog);
            SetupMessages(kConstants.WDIALOG_QUITWINDOW, quitDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        quitDialog
                    }
                });
        }
        if (!quitDialog.enabled)
            quitDialog.ShowDialog();
    }

    public override void ShowBackToMenu3DWindowDialog()
    {
        // Same create-once pattern as the quit dialog. The Yes handling also clears
        // kService.fromMenu3D.
        if (!backToMenu3DDialog)
        {
            backToMenu3DDialog = gameObject.AddComponent<kWindowDialog>();
            backToMenu3DDialog.windowId = kConstants.WDIALOG_BACK_TO_MENU3D_WINDOW;
            k.windowManager.AddWindow(backToMenu3DDialog);
            SetupMessages(kConstants.WDIALOG_BACK_TO_MENU3D_WINDOW, backToMenu3DDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        backToMenu3DDialog
                    }
                });
        }
        if (!backToMenu3DDialog.enabled)
            backToMenu3DDialog.ShowDialog();
    }

    public override void ShowNavigateToMenu3DDialog()
    {
        // Also shown by the open-premium No button when the stored mode is Menu3D.
        if (!navigateToMenu3DDialog)
        {
            navigateToMenu3DDialog = gameObject.AddComponent<kWindowDialog>();
            navigateToMenu3DDialog.windowId = kConstants.WDIALOG_NAVIGATE_TO_MENU3D_WINDOW;
            k.windowManager.AddWindow(navigateToMenu3DDialog);
            SetupMessages(kConstants.WDIALOG_NAVIGATE_TO_MENU3D_WINDOW, navigateToMenu3DDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        navigateToMenu3DDialog
                    }
                });
        }
        if (!navigateToMenu3DDialog.enabled)
            navigateToMenu3DDialog.ShowDialog();
    }

    public override void ShowOpenRelatedDialog(RelatedStruct _related)
    {
        ShowOpenRelatedDialog(_related, string.Empty);
    }

    public override void ShowOpenRelatedDialog(RelatedStruct _related, string _startButton)
    {
        // The related context is stored before the show check. A call while the dialog is already
        // open replaces the target of Yes without showing the dialog again.
        related = _related;
        relatedStartButton = _startButton;
        if (!openRelatedDialog)
        {
            openRelatedDialog = gameObject.AddComponent<kWindowDialog>();
            openRelatedDialog.windowId = kConstants.WDIALOG_OPEN_RELATED;
            k.windowManager.AddWindow(openRelatedDialog);
            SetupMessages(kConstants.WDIALOG_OPEN_RELATED, openRelatedDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        openRelatedDialog
                    }
                });
        }
        if (!openRelatedDialog.enabled)
            openRelatedDialog.ShowDialog();
    }

    /// <summary>
    /// Calls Hide on every created dialog, whether it is visible or not. Dialogs that were never
    /// created are not in the array and are not touched.
    /// </summary>
    public override void HideAllDialogs()
    {
        int i = 0;
        for (i = 0; i < windowDialogs.Length; i++)
        {
            windowDialogs[i].Hide();
        }
    }

    public override void HideOpenRelatedDialog()
    {
        // Explicit null test, because the field stays unassigned until ShowOpenRelatedDialog first
        // runs.
        if (openRelatedDialog != null)
        {
            openRelatedDialog.Hide();
        }
    }

    public override void ShowLoadFailedDialog()
    {
        if (!loadFailedDialog)
        {
            loadFailedDialog = gameObject.AddComponent<kWindowDialog>();
            loadFailedDialog.windowId = kConstants.WDIALOG_LOAD_FAILED_WINDOW;
            k.windowManager.AddWindow(loadFailedDialog);
            SetupMessages(kConstants.WDIALOG_LOAD_FAILED_WINDOW, loadFailedDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        loadFailedDialog
                    }
                });
        }
        else
        {
            // On reuse this dialog's texts are reloaded each time, unlike most dialogs here.
            SetupMessages(kConstants.WDIALOG_LOAD_FAILED_WINDOW, loadFailedDialog);
        }
        // Called on every show, after the texts have been set, so the size is based on the current
        // text.
        loadFailedDialog.UpdateDialogSize();
        if (!loadFailedDialog.enabled)
            loadFailedDialog.ShowDialog();
    }

    public override void ShowAccessForbiddenDialog()
    {
        if (!accessForbiddenDialog)
        {
            accessForbiddenDialog = gameObject.AddComponent<kWindowDialog>();
            accessForbiddenDialog.windowId = kConstants.WDIALOG_ACCESS_FORBIDDEN;
            k.windowManager.AddWindow(accessForbiddenDialog);
            SetupMessages(kConstants.WDIALOG_ACCESS_FORBIDDEN, accessForbiddenDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        accessForbiddenDialog
                    }
                });
        }
        if (!accessForbiddenDialog.enabled)
            accessForbiddenDialog.ShowDialog();
    }

    public override void ShowUnknownErrorContactDialog()
    {
        if (!unknownErrorContactDialog)
        {
            unknownErrorContactDialog = gameObject.AddComponent<kWindowDialog>();
            unknownErrorContactDialog.windowId = kConstants.WDIALOG_UNKNOWN_ERROR_CONTACT;
            k.windowManager.AddWindow(unknownErrorContactDialog);
            SetupMessages(kConstants.WDIALOG_UNKNOWN_ERROR_CONTACT, unknownErrorContactDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        unknownErrorContactDialog
                    }
                });
        }
        if (!unknownErrorContactDialog.enabled)
            unknownErrorContactDialog.ShowDialog();
    }

    public override void ShowBigScreenDialog()
    {
        // The big-screen, licence, student, free-user and update dialogs follow one pattern. They
        // are created once with a minimum width of 350, and only their first creation loads the
        // texts.
        if (!bigScreenDialog)
        {
            bigScreenDialog = gameObject.AddComponent<kWindowDialog>();
            bigScreenDialog.windowId = kConstants.WDIALOG_BIG_SCREEN;
            k.windowManager.AddWindow(bigScreenDialog);
            bigScreenDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_BIG_SCREEN, bigScreenDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        bigScreenDialog
                    }
                });
        }
        if (!bigScreenDialog.enabled)
            bigScreenDialog.ShowDialog();
    }

    public override void ShowBigScreenBookLicenceDialog()
    {
        if (!bigScreenBookLicenceDialog)
        {
            bigScreenBookLicenceDialog = gameObject.AddComponent<kWindowDialog>();
            bigScreenBookLicenceDialog.windowId = kConstants.WDIALOG_BIG_SCREEN_BOOK_LICENCE;
            k.windowManager.AddWindow(bigScreenBookLicenceDialog);
            bigScreenBookLicenceDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_BIG_SCREEN_BOOK_LICENCE, bigScreenBookLicenceDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        bigScreenBookLicenceDialog
                    }
                });
        }
        if (!bigScreenBookLicenceDialog.enabled)
            bigScreenBookLicenceDialog.ShowDialog();
    }

    public override void ShowBigScreenStudentDialog()
    {
        if (!bigScreenStudentDialog)
        {
            bigScreenStudentDialog = gameObject.AddComponent<kWindowDialog>();
            bigScreenStudentDialog.windowId = kConstants.WDIALOG_BIG_SCREEN_STUDENT;
            k.windowManager.AddWindow(bigScreenStudentDialog);
            bigScreenStudentDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_BIG_SCREEN_STUDENT, bigScreenStudentDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        bigScreenStudentDialog
                    }
                });
        }
        if (!bigScreenStudentDialog.enabled)
            bigScreenStudentDialog.ShowDialog();
    }

    public override void ShowBigScreenFreeUserDialog()
    {
        if (!bigScreenFreeUserDialog)
        {
            bigScreenFreeUserDialog = gameObject.AddComponent<kWindowDialog>();
            bigScreenFreeUserDialog.windowId = kConstants.WDIALOG_BIG_SCREEN_FREE_USER;
            k.windowManager.AddWindow(bigScreenFreeUserDialog);
            bigScreenFreeUserDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_BIG_SCREEN_FREE_USER, bigScreenFreeUserDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        bigScreenFreeUserDialog
                    }
                });
        }
        if (!bigScreenFreeUserDialog.enabled)
            bigScreenFreeUserDialog.ShowDialog();
    }

    public override void ShowCriticalUpdateDialog()
    {
        // The update dialogs' button handling in ProcessButtonPress decides whether the update
        // download and quit follow.
        if (!criticalUpdateDialog)
        {
            criticalUpdateDialog = gameObject.AddComponent<kWindowDialog>();
            criticalUpdateDialog.windowId = kConstants.WDIALOG_CRITICAL_UPDATE;
            k.windowManager.AddWindow(criticalUpdateDialog);
            criticalUpdateDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_CRITICAL_UPDATE, criticalUpdateDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        criticalUpdateDialog
                    }
                });
        }
        if (!criticalUpdateDialog.enabled)
            criticalUpdateDialog.ShowDialog();
    }

    public override void ShowCommonUpdateDialog()
    {
        if (!commonUpdateDialog)
        {
            commonUpdateDialog = gameObject.AddComponent<kWindowDialog>();
            commonUpdateDialog.windowId = kConstants.WDIALOG_COMMON_UPDATE;
            k.windowManager.AddWindow(commonUpdateDialog);
            commonUpdateDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_COMMON_UPDATE, commonUpdateDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        commonUpdateDialog
                    }
                });
        }
        if (!commonUpdateDialog.enabled)
            commonUpdateDialog.ShowDialog();
    }

    public override void ShowUpdateFailedDialog()
    {
        if (!updateFailedDialog)
        {
            updateFailedDialog = gameObject.AddComponent<kWindowDialog>();
            updateFailedDialog.windowId = kConstants.WDIALOG_UPDATE_FAILED;
            k.windowManager.AddWindow(updateFailedDialog);
            updateFailedDialog.SetMinWidth(350);
            SetupMessages(kConstants.WDIALOG_UPDATE_FAILED, updateFailedDialog);
            windowDialogs = (kWindowDialog[]) RuntimeServices.AddArrays(typeof(kWindowDialog), new System.Array[]
                {
                    windowDialogs,
                    new kWindowDialog[]
                    {
                        updateFailedDialog
                    }
                });
        }
        if (!updateFailedDialog.enabled)
            updateFailedDialog.ShowDialog();
    }

    /// <summary>
    /// An if-else chain on reference equality with the cached fields; the first matching branch
    /// handles the press, and a dialog matching none is ignored. Buttons are compared with ==
    /// against the button constants. Each branch decides on its own whether the dialog is hidden,
    /// so some buttons leave a dialog open.
    /// </summary>
    public override void ProcessButtonPress(kWindowDialog dialog, string button)
    {
        if (dialog == quitDialog)
        {
            if (button == kConstants.WDIALOG_YESBUTTON)
            {
                // Yes prefers a quit screen object found by name in the scene: it is activated and
                // told to run its quit sequence. Only if no such object exists does the quit
                // request coroutine start. Every button then hides the dialog.
                GameObject quitScreen = GameObject.Find(kConstants.QUIT_SCREEN_OBJECT);
                if (quitScreen)
                {
                    quitScreen.SetActive(true);
                    quitScreen.SendMessage(kConstants.QUIT_SCREEN_DOQUITSCREEN);
                }
                else
                    StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
            quitDialog.Hide();
        }
        else if (dialog == backToMenu3DDialog)
        {
            if (button == kConstants.WDIALOG_YESBUTTON)
            {
                // Yes opens the 3D menu and resets the static kService.fromMenu3D flag. Any button
                // hides the dialog.
                k.events.DoExecuteMenu3D();
                kService.fromMenu3D = false;
            }
            backToMenu3DDialog.Hide();
        }
        else if (dialog == navigateToMenu3DDialog)
        {
            if (button == kConstants.WDIALOG_YESBUTTON)
                k.events.DoExecuteMenu3D();
            navigateToMenu3DDialog.Hide();
        }
        else if (dialog == openRelatedDialog)
        {
            // The related buttons are deactivated on every press, before the button is examined.
            k.controlButtons.DeactivateRelatedButtons();
            if (button == kConstants.WDIALOG_YESBUTTON)
            {
                // When not in telrilia mode and the access manager uses the GalvoDex API, the open
                // goes through an access request. Otherwise the related scene is executed directly
                // with the stored struct and start button.
                if (!kGlobals.telrilia && k.galvoDexSceneAccessManager.GetUsingGalvodexApi())
                {
                    // Request Open Related object.
                    object[] galvodexAccesspParams = new object[0];
                    // Builds [related, relatedStartButton]. This is the same layout the Related
                    // case of the open-premium No branch reads back: element 0 as the
                    // RelatedStruct, element 1 as the start button.
                    galvodexAccesspParams = ((object[]) RuntimeServices.AddArrays(typeof(object), new System.Array[]
	                {
		                galvodexAccesspParams,
		                new object[]
		                {
			                related
		                }
	                }));
                    galvodexAccesspParams = ((object[]) RuntimeServices.AddArrays(typeof(object), new System.Array[]
	                {
		                galvodexAccesspParams,
		                new object[]
		                {
			                relatedStartButton
		                }
	                }));
                    StartCoroutine(k.galvoDexSceneAccessManager.RequestOpenRelated(galvodexAccesspParams));
                }
                else
                {
                    k.events.DoExecuteRelated(related, relatedStartButton);
                }
                openRelatedDialog.Hide();
            }
            else
            {
                // No hides with Hide(true, true). Any button other than Yes and No leaves the
                // dialog open.
                if (button == kConstants.WDIALOG_NOBUTTON)
                    openRelatedDialog.Hide(true, true);
            }
        }
        else if (dialog == loadFailedDialog)
        {
            // Yes toggles the load-failure details and keeps the dialog open. No hides it and
            // calls ShowElnono3DApp. Other buttons do nothing.
            if (button == kConstants.WDIALOG_YESBUTTON)
                RenderPlayer.renderPlayer.bundleLoadFailedDisplay.ToggleDetails();
            else if (button == kConstants.WDIALOG_NOBUTTON)
            {
                loadFailedDialog.Hide();
                RenderPlayer.renderPlayer.ShowElnono3DApp();
            }
        }
        else if (dialog == accessForbiddenDialog)
        {	
            // Any button on this dialog sets the quit action to immediate and starts the quit
            // request.
            k.service.quitAction = ServiceQuitAction.QuitImmediatelly;
            StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
        }
        else if (dialog == unknownErrorContactDialog)
        {
            // Yes opens a mail to the address under the service's "links"/"email" key. The subject
            // joins "3D: ", the language title and a fixed error code text. The dialog is not
            // hidden here.
            if (button == kConstants.WDIALOG_YESBUTTON)
                k.utils.SendMail(kJson.JsonToString(kData.service["links"]["email"]), ("3D: " + kJson.JsonToString(kData.language.dbinit["title"])) + " - Error code: #001130");
        }
        else if (dialog == bigScreenDialog)
        {
            // Only Cancel closes the big-screen and licence dialogs; other buttons leave them
            // open.
            if (button == kConstants.WDIALOG_CANCELBUTTON)
                bigScreenDialog.Hide();
        }
        else if (dialog == bigScreenBookLicenceDialog)
        {
            if (button == kConstants.WDIALOG_CANCELBUTTON)
                bigScreenBookLicenceDialog.Hide();
        }
        else if (dialog == bigScreenStudentDialog)
        {
            // On the student dialog, Cancel quits immediately. On the free-user dialog below, No
            // does the same. Other buttons do nothing on either.
            if (button == kConstants.WDIALOG_CANCELBUTTON)
            {
                k.service.quitAction = ServiceQuitAction.QuitImmediatelly;
                StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
        }
        else if (dialog == bigScreenFreeUserDialog)
        {
            if (button == kConstants.WDIALOG_NOBUTTON)
            {
                k.service.quitAction = ServiceQuitAction.QuitImmediatelly;
                StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
        }
        else if (dialog == narrationLoadingDialog)
        {
            // Yes plays the stored animation player without narration. Any button hides the
            // dialog.
            if (button == kConstants.WDIALOG_YESBUTTON)
                narrAnimPlayer.PlayWithoutNarration();
            narrationLoadingDialog.Hide();
        }
        else if (dialog == galvodexFreeLimitReachedDialog)
        {
            // Outside the iOS and Android GalvoDex modes, Yes opens the stored premium URL and any
            // button hides the dialog. In those two modes, Yes hands a PURCHASE action with the
            // dialog's lexikon id to AppCallback and leaves the dialog open, while other buttons
            // hide it.
            if ((RenderPlayer.renderPlayer.playerMode != RenderPlayerMode.GalvoDex_Ios) &&
                (RenderPlayer.renderPlayer.playerMode != RenderPlayerMode.GalvoDex_Android))
            {
                if (button == kConstants.WDIALOG_YESBUTTON)
                    Application.OpenURL(galvodexPremiumAccountUrl);
                galvodexFreeLimitReachedDialog.Hide();
            }
            else
            {
                if (button == kConstants.WDIALOG_YESBUTTON)
                    AppCallback("PURCHASE", galvodexFreeLimitReachedDialog.GetLexikonId());
                else galvodexFreeLimitReachedDialog.Hide();
            }
        }
        else if (dialog == galvodexOpenPremiumContentDialog)
        {
            // Yes goes to purchase: the URL outside the mobile modes, a PURCHASE AppCallback
            // inside them. No replays the stored request according to premiumOpenMode. In every
            // case the dialog is hidden afterwards and the related and menu3D context is cleared.
            if (button == kConstants.WDIALOG_YESBUTTON)
            {
                if ((RenderPlayer.renderPlayer.playerMode != RenderPlayerMode.GalvoDex_Ios) &&
                    (RenderPlayer.renderPlayer.playerMode != RenderPlayerMode.GalvoDex_Android))
                    Application.OpenURL(galvodexPremiumAccountUrl);
                else
                    AppCallback("PURCHASE", galvodexOpenPremiumContentDialog.GetLexikonId());
            }
            else if (button == kConstants.WDIALOG_NOBUTTON)
            {
                switch (premiumOpenMode)
                {
                    case SceneOpenMode.Default:
                        k.service.SendMessageToRenderPlayer("LoadBundle", premiumOpenParams);
                        break;
                    case SceneOpenMode.Related:
                        // Example: params [structA, "start"] execute structA from button "start".
                        // A one-element array gives an empty start button, and a non-string second
                        // element gives null through the as cast.
                        k.events.DoExecuteRelated(((RelatedStruct) premiumOpenParams[0]), premiumOpenParams.Length > 1 ? premiumOpenParams[1] as string : string.Empty);
                        break;
                    case SceneOpenMode.Menu3D:
                        // Goes through k.windowDialogManager rather than calling the method
                        // directly, so whatever instance that reference holds shows the navigate
                        // dialog.
                        k.windowDialogManager.ShowNavigateToMenu3DDialog();
                        break;
                    case SceneOpenMode.FromMenu3D:
                        k.events.DoCustomEvent("OnHasAccessToScene", premiumOpenParams);
                        break;
                }
            }
            galvodexOpenPremiumContentDialog.Hide();
            related = null;
            menu3dParams = new object[0];
        }
        else if (dialog == galvodexRegisterNewAccountDialog)
        {
            // Outside the mobile modes, Yes and No both hide the dialog immediately. They then
            // open the base URL joined with the login or the registration path; any other button
            // uses the normal Hide.
            if ((RenderPlayer.renderPlayer.playerMode != RenderPlayerMode.GalvoDex_Ios) &&
                (RenderPlayer.renderPlayer.playerMode != RenderPlayerMode.GalvoDex_Android))
            {
                if (button == kConstants.WDIALOG_YESBUTTON)
                {
                    galvodexRegisterNewAccountDialog.HideImmediate();
                    Application.OpenURL(k.dataSource.GetBaseUrl() + kConstants.GALVODEX_USER_LOGIN_URL);
                }
                else if (button == kConstants.WDIALOG_NOBUTTON)
                {
                    galvodexRegisterNewAccountDialog.HideImmediate();
                    Application.OpenURL(k.dataSource.GetBaseUrl() + kConstants.GALVODEX_USER_REGISTRATION_URL);
                }
                else
                    galvodexRegisterNewAccountDialog.Hide();
            }
            else
            {
                // In the iOS and Android modes, Yes and No pass LOGIN or REGISTRATION with the
                // lexikon id to AppCallback and leave the dialog open. Other buttons do nothing
                // there.
                if (button == kConstants.WDIALOG_YESBUTTON)
                    AppCallback("LOGIN", galvodexRegisterNewAccountDialog.GetLexikonId());
                else if (button == kConstants.WDIALOG_NOBUTTON)
                    AppCallback("REGISTRATION", galvodexRegisterNewAccountDialog.GetLexikonId());
            }
        }
        else if (dialog == criticalUpdateDialog)
        {
            // Yes hides the dialog, starts the update download and then requests quit. No hides
            // and requests quit without downloading. Any other button only hides.
            if (button == kConstants.WDIALOG_YESBUTTON)
            {
                criticalUpdateDialog.Hide();
                RenderPlayer.renderPlayer.selfUpdater.DownloadUpdateOnOtherPlatforms();

                StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
            else if (button == kConstants.WDIALOG_NOBUTTON)
            {
                criticalUpdateDialog.Hide();

                StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
            else
            {
                criticalUpdateDialog.Hide();
            }
        }
        else if (dialog == commonUpdateDialog)
        {
            // Only Yes downloads the update and requests quit; No and every other button just hide
            // the dialog.
            if (button == kConstants.WDIALOG_YESBUTTON)
            {                
                commonUpdateDialog.Hide();
                RenderPlayer.renderPlayer.selfUpdater.DownloadUpdateOnOtherPlatforms();

                StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
            else if (button == kConstants.WDIALOG_NOBUTTON)
            {
                commonUpdateDialog.Hide();
            }
            else
            {
                commonUpdateDialog.Hide();
            }
        }
        else if (dialog == updateFailedDialog)
        {
            // Yes hides and requests quit; every other button only hides.
            if (button == kConstants.WDIALOG_YESBUTTON)
            {				
                updateFailedDialog.Hide();

                StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
            }
            else
            {
                updateFailedDialog.Hide();
            }
        }
    }
    
	/// <summary>
	/// Logs the call, then packs a positional array: the toolbar-exit quit event, a null slot, an
	/// "action" key-value pair and the lexikon id. It passes that array unchanged to the render
	/// player's OnQuitToApp coroutine.
	/// </summary>
	private void AppCallback(string action, string lexikonId)
    {
	    UnityEngine.Debug.Log("AppCallback " + action + " és " + lexikonId);
        KeyValuePair<string,string> @params = new KeyValuePair<string, string>("action", action);
        object[] __params2 = new object[] { ApplicationQuitEvent.ToolBarExitButton, null, @params, lexikonId };


	    StartCoroutine(RenderPlayer.renderPlayer.OnQuitToApp(__params2)); 
    }

    /// <summary>
    /// After initialization, any control button click hides the narration loading dialog if it has
    /// been created.
    /// </summary>
    public override void OnControlButtonClick(object[] @params)
    {
        if (initialized && narrationLoadingDialog != null)
        {
            narrationLoadingDialog.Hide();
        }
    }

    /// <summary>
    /// Reloads the texts of every created dialog in this list so they follow the new language.
    /// Placeholder values are reapplied from the stored fields through SetupMessages. The narration
    /// dialog is hidden before its texts are reloaded.
    /// </summary>
    public override void OnLanguageChanged(object[] @params)
    {
        if (initialized)
        {
            if (quitDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_QUITWINDOW, quitDialog);
            }
            if (backToMenu3DDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_BACK_TO_MENU3D_WINDOW, backToMenu3DDialog);
            }
            if (openRelatedDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_OPEN_RELATED, openRelatedDialog);
            }
            if (navigateToMenu3DDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_NAVIGATE_TO_MENU3D_WINDOW, navigateToMenu3DDialog);
            }
            if (narrationLoadingDialog != null)
            {
                narrationLoadingDialog.Hide();
                SetupMessages(kConstants.WDIALOG_NARRATION_LOADING_WINDOW, narrationLoadingDialog);
            }
            if (galvodexFreeLimitReachedDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, galvodexFreeLimitReachedDialog);
            }
            if (galvodexOpenPremiumContentDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, galvodexOpenPremiumContentDialog);
            }
            if (galvodexRegisterNewAccountDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, galvodexRegisterNewAccountDialog);
            }
            if (accessForbiddenDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_ACCESS_FORBIDDEN, accessForbiddenDialog);
            }
            if (unknownErrorContactDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_UNKNOWN_ERROR_CONTACT, unknownErrorContactDialog);
            }
            if (bigScreenDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_BIG_SCREEN, bigScreenDialog);
            }
            if (bigScreenBookLicenceDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_BIG_SCREEN_BOOK_LICENCE, bigScreenBookLicenceDialog);
            }
            if (bigScreenStudentDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_BIG_SCREEN_STUDENT, bigScreenStudentDialog);
            }
            if (bigScreenFreeUserDialog != null)
            {
                SetupMessages(kConstants.WDIALOG_BIG_SCREEN_FREE_USER, bigScreenFreeUserDialog);
            }
            if (criticalUpdateDialog != null) SetupMessages(kConstants.WDIALOG_CRITICAL_UPDATE, criticalUpdateDialog);
            if (commonUpdateDialog != null) SetupMessages(kConstants.WDIALOG_COMMON_UPDATE, commonUpdateDialog);
            if (updateFailedDialog != null) SetupMessages(kConstants.WDIALOG_UPDATE_FAILED, updateFailedDialog);
        }
    }

    /// <summary>
    /// Each text starts as triple dots. Inside the try, each key that exists yields its string and
    /// a missing key yields an empty string. If the lookup throws, the error is logged and texts
    /// not yet reached keep the dots; for example, a missing "windows" entry leaves all five as
    /// dots. The texts are then applied and the two GalvoDex placeholders substituted.
    /// </summary>
    private void SetupMessages(string dialogName, kWindowDialog dialog)
    {
        string titleMsg = kConstants.STRING_TRIPLE_DOTS;
        string dialogMsg = kConstants.STRING_TRIPLE_DOTS;
        string yesButton = kConstants.STRING_TRIPLE_DOTS;
        string noButton = kConstants.STRING_TRIPLE_DOTS;
        string cancelButton = kConstants.STRING_TRIPLE_DOTS;

        JsonData windowData;
        try
        {
            windowData = kData.language.service["windows"][dialogName];
            titleMsg = (kJson.JsonContainsKey(windowData, kConstants.WDIALOG_TITLEMSG))
                ? kJson.JsonToString(windowData[kConstants.WDIALOG_TITLEMSG]) : string.Empty;
            dialogMsg = (kJson.JsonContainsKey(windowData, kConstants.WDIALOG_DIALOGMSG))
                ? kJson.JsonToString(windowData[kConstants.WDIALOG_DIALOGMSG]) : string.Empty;
            yesButton = (kJson.JsonContainsKey(windowData, kConstants.WDIALOG_YESBUTTON))
                ? kJson.JsonToString(windowData[kConstants.WDIALOG_YESBUTTON]) : string.Empty;
            noButton = (kJson.JsonContainsKey(windowData, kConstants.WDIALOG_NOBUTTON))
                ? kJson.JsonToString(windowData[kConstants.WDIALOG_NOBUTTON]) : string.Empty;
            cancelButton = (kJson.JsonContainsKey(windowData, kConstants.WDIALOG_CANCELBUTTON))
                ? kJson.JsonToString(windowData[kConstants.WDIALOG_CANCELBUTTON]) : string.Empty;
        }
        catch (Exception)
        {
            UnityEngine.Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE_LANG + " - windows/" + dialogName);
        }
        dialog.UpdateText(titleMsg, dialogMsg, yesButton, noButton, cancelButton);
        // Compared by reference. The Show methods assign the field before calling SetupMessages,
        // so substitution already happens on first creation.
        if (dialog == galvodexOpenPremiumContentDialog)
            dialog.SetDialogMsg(dialog.GetDialogMsg().Replace(kConstants.GALVODEX_REMAINING_SCENE_NUMBER,
                string.Empty + galvodexApiRemainingSceneNumber));
        else if (dialog == galvodexFreeLimitReachedDialog)
            dialog.SetDialogMsg(dialog.GetDialogMsg().Replace(kConstants.GALVODEX_LIMIT_RESET_DATE,
                galvodexApiRemainingResetDate));
    }

    /// <summary>
    /// Replays the stored request through the access checks instead of loading directly. Default
    /// asks the render player to check access and load the bundle; Related and FromMenu3D pass the
    /// stored parameters to the access manager. Menu3D passes a one-element array holding null.
    /// </summary>
    public override void ExecuteQueuedSceneStartRequest()
    {
        switch (premiumOpenMode)
        {
            case SceneOpenMode.Default:
                k.service.SendMessageToRenderPlayer("CheckAccessAndLoadBundle", premiumOpenParams);
                break;
            case SceneOpenMode.Related:
                StartCoroutine(k.galvoDexSceneAccessManager.RequestOpenRelated(premiumOpenParams)); 
                break;
            case SceneOpenMode.Menu3D:
                StartCoroutine(k.galvoDexSceneAccessManager.RequestOpen3DMenu(new object[1])); 
                break;
            case SceneOpenMode.FromMenu3D:
                StartCoroutine(k.galvoDexSceneAccessManager.RequestOpenFrom3DMenu(premiumOpenParams)); 
                break;
        }
    }

    /// <summary>
    /// Nothing happens when focus is lost. When it returns while the register-dialog flag is set,
    /// the queued start is replayed; the flag is not cleared here, so each regain of focus replays
    /// it again until the dialog reports closed.
    /// </summary>
    public override void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            if (waitForFocusRegisterDialog)
            {
                ExecuteQueuedSceneStartRequest();
            }
        }
    }

    public override void OnWindowDialogClosed(object[] @params)
    {
        string dialogId = @params[0] as string;
        if (kUtils.StringsEqual(dialogId, kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT))
        {
            waitForFocusRegisterDialog = false;
        }

        if (kUtils.StringsEqual(dialogId, kConstants.WDIALOG_OPEN_RELATED))
        {
            k.events.DoOpenRelatedDialogClosed(related.id);
            k.controlButtons.DeactivateRelatedButtons();
        }
    }

}
