/*
 * Drives a details sheet for one selected content container. StartDetailsLoading keeps a copy of
 * the chosen container and resets the scroll views. Unless the same item in the same language is
 * already shown, it downloads a main image and sets texts, play and favorite states. It then reads
 * a db init string to derive extras flags and screenshot titles, downloads up to
 * maxScreenshotCount screenshots into carousel holders, and fetches related items to instantiate
 * as list prefabs. The screenshot and related steps set two flags on the DetailsLoadingStruct they
 * are given, and Update calls LoadingDone once the field's flags are both true while checkLoading
 * is set. The play, share, favorite and offline buttons all act on detailsContainer, which is
 * cleared on transition out or close unless a keyword search is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class GalvoDexAppDetails : MonoBehaviour
{
	/// <summary>
	/// Its Text component receives the container title through SetDetailsTexts, written according
	/// to reading direction.
	/// </summary>
	public GameObject title;

	public GameObject description;

	/// <summary>
	/// play and played are always switched as a pair, so exactly one shows, depending on whether
	/// the container's key is in the played list.
	/// </summary>
	public GameObject play;

	public GameObject played;

	/// <summary>
	/// When false, LoadAndSetScreenshotImages sets the screenshots flag early, once the loop index
	/// exceeds coruselImageLoadingTreshold and reading is not right-to-left, so the loading state
	/// can end before every download completes.
	/// </summary>
	public bool waitUntilScreenshotLoadingFinished;

	/// <summary>
	/// Compared with strict greater-than. With the default 3, the early flag needs index 4, but
	/// maxScreenshotCount 4 limits indices to 0..3, so at the defaults it never fires.
	/// </summary>
	public int coruselImageLoadingTreshold;

	[Space(10f)]
	public bool waitUntilRelatedLoadingFinished;

	public int relatedLoadingTreshold;

	/// <summary>
	/// Upper bound on how many related prefabs are instantiated. For example, 14 results show 10,
	/// and 3 results show 3.
	/// </summary>
	public int relatedNumber;

	/// <summary>
	/// Caps both the screenshot holder count and the download count. For example, 6 screenshot
	/// titles yield 4 downloads.
	/// </summary>
	private int maxScreenshotCount;

	[Space(10f)]
	public GalvoDex3DContainer[] currentRelatedContainers;

	[Space(10f)]
	public bool keywordSearchActive;

	/// <summary>
	/// Carousel image holders. They are rebuilt from this object's children (inactive ones
	/// included), grown or shrunk by ClearScreenshots, and stripped of destroyed entries by
	/// ClearScreenshotHolders.
	/// </summary>
	private ScreenshotHolder[] screenshotHolders;

	/// <summary>
	/// The copy made in StartDetailsLoading. It is the target of play, share, favorite and offline
	/// actions, and IsTheSameContainer compares against it.
	/// </summary>
	private GalvoDex3DContainer detailsContainer;

	private GameObject keywordsHolder;

	private ScrollRect coruselScroll;

	private ScrollRect extrasScroll;

	private ScrollRect relatedsScroll;

	private string related_container_prefab_path;

	private string related_container_prefab_path_tablet;

	private string keyword_prefab_path;

	/// <summary>
	/// The two flags relateds and screenshots that Update polls to decide when loading is finished.
	/// </summary>
	private DetailsLoadingStruct loading;

	/// <summary>
	/// Set at the start of each load and cleared by Update, so LoadingDone runs once per load.
	/// </summary>
	private bool checkLoading;

	private bool detailsSetupRunning;

	/// <summary>
	/// Records whether the children of the two RTL-sensitive layout groups are currently swapped,
	/// so RTLize swaps only when the direction actually changes.
	/// </summary>
	private bool rtlized;

	/// <summary>
	/// Language of the last full setup. A language change forces a full reload even for the same
	/// container.
	/// </summary>
	private string lastDetailsLanguage;

	/// <summary>
	/// Scratch vector reused for velocity and sizeDelta edits. Vector2 values convert to and from
	/// it implicitly.
	/// </summary>
	private Vector3 tempPos;

	/// <summary>
	/// Unity applies Inspector-serialized values of the public fields after construction, so these
	/// are only defaults.
	/// </summary>
	public GalvoDexAppDetails()
	{
		coruselImageLoadingTreshold = 3;
		relatedLoadingTreshold = 5;
		relatedNumber = 10;
		maxScreenshotCount = 4;
		currentRelatedContainers = new GalvoDex3DContainer[0];
		related_container_prefab_path = "Prefabs/Containers/projectContainer_list_basic";
		related_container_prefab_path_tablet = "Prefabs/Containers/projectContainer_list_tablet_basic";
		keyword_prefab_path = "Prefabs/KeywordHolder";
		loading = new DetailsLoadingStruct();
		screenshotHolders = new ScreenshotHolder[0];
		lastDetailsLanguage = string.Empty;
	}

	/// <summary>
	/// The scroll rects found here are used without null checks by ResetDetails and
	/// TransitionInFinishedDetailsSheet, so those calls need this lookup to have succeeded.
	/// </summary>
	public virtual void Start()
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null)
		{
			coruselScroll = app.om.GetObject("Corusel").GetComponent<ScrollRect>();
			extrasScroll = app.om.GetObject("ExtrasScroll").GetComponent<ScrollRect>();
			relatedsScroll = app.om.GetObject("RelatedsScroll").GetComponent<ScrollRect>();
			keywordsHolder = app.om.GetObject("KeywordsHolder");
		}
	}

	public virtual void Update()
	{
		if (checkLoading && loading.relateds && loading.screenshots)
		{
			checkLoading = false;
			loading.LoadingDone();
		}
	}

	/// <summary>
	/// Normalized position 1 puts right-to-left content at its right-hand start, and 0 puts
	/// left-to-right content at its left start. The texts are reapplied so their direction matches
	/// the current language.
	/// </summary>
	public virtual void TransitionInFinishedDetailsSheet()
	{
		if (app.language.isRTL)
		{
			extrasScroll.horizontalNormalizedPosition = 1f;
			coruselScroll.horizontalNormalizedPosition = 1f;
		}
		else
		{
			extrasScroll.horizontalNormalizedPosition = 0f;
			coruselScroll.horizontalNormalizedPosition = 0f;
		}
		if (!RuntimeServices.EqualityOperator(detailsContainer, null)) SetDetailsTexts(detailsContainer);
	}

	public virtual void TransitionOutFinishedDetailsSheet()
	{
		if (!keywordSearchActive) detailsContainer = null;
	}

	public virtual void CallDetailsLoading(GalvoDex3DContainer container)
	{
		StartCoroutine(StartDetailsLoading(container));
	}

	/// <summary>
	/// Flags are cleared and checkLoading is set before setup, so Update waits for this load's
	/// flags rather than stale ones.
	/// </summary>
	public virtual IEnumerator StartDetailsLoading(GalvoDex3DContainer container)
	{
		loading.Clear();
		checkLoading = true;
		Resources.UnloadUnusedAssets();
		app.manager.SetLoading("Details");
		// Must be computed before detailsContainer is replaced below; otherwise the new copy would
		// be compared with itself.
		bool same = IsTheSameContainer(container);
		// The copy carries only these constructor fields. Extras flags, screenshot titles and
		// images are written to the passed container, not to this copy.
		detailsContainer = new GalvoDex3DContainer(container.extraItemName, container.title, container.description, container.isFree, container.lexikonID, container.sceneId, container.categoryPath);
		yield return StartCoroutine(SetupDetails(container, loading, same));
		// Opens the sheet only if it is not already showing, so reloading from inside the sheet
		// causes no second transition.
		if (!app.panels.IsPanelActive("DetailsSheet")) app.panels.PanelTransitionByName("DetailsSheet", true);
	}

	public virtual void CloseDetailsSheet()
	{
		ResetDetails(true);
	}

	private void ResetDetails()
	{
		ResetDetails(false);
	}

	/// <summary>
	/// Horizontal velocity is zeroed before positions are set, so leftover scroll inertia cannot
	/// move the views away again. A related-list vertical position of 1 means the top. A hard reset
	/// also clears the loading flags and, outside keyword search, the current container.
	/// </summary>
	private void ResetDetails(bool hard)
	{
		tempPos = coruselScroll.velocity;
		tempPos.x = 0f;
		coruselScroll.velocity = tempPos;
		tempPos = extrasScroll.velocity;
		tempPos.x = 0f;
		extrasScroll.velocity = tempPos;
		tempPos = relatedsScroll.velocity;
		tempPos.x = 0f;
		relatedsScroll.velocity = tempPos;
		coruselScroll.horizontalNormalizedPosition = 0f;
		extrasScroll.horizontalNormalizedPosition = 0f;
		relatedsScroll.verticalNormalizedPosition = 1f;
		if (hard)
		{
			loading.Clear();
			if (!keywordSearchActive) detailsContainer = null;
		}
	}

	/// <summary>
	/// With the same lexikonID and the same language, the previous UI is kept and only both flags
	/// are set. Otherwise every section is rebuilt in sequence, each download awaited before the
	/// next step.
	/// </summary>
	private IEnumerator SetupDetails(GalvoDex3DContainer container, DetailsLoadingStruct loading, bool sameContainer)
	{
		ResetDetails();
		if (!sameContainer || !(lastDetailsLanguage == app.manager.languageId))
		{
			keywordSearchActive = false;
			lastDetailsLanguage = app.manager.languageId;
			yield return StartCoroutine(SetDetailsMainImage(container));
			SetDetailsTexts(container);
			SetDetailsPlay(container);
			SetDetailsFavorite(container);
			yield return StartCoroutine(app.model.GetDbInitOfContainer(container));
			// Runs after GetDbInitOfContainer and reads detailsContainer, which
			// StartDetailsLoading has already replaced.
			CheckOfflineStatus();
			string dbInit = app.model.GetLastDownloadedDbInit();
			// Without a db init, the extras and screenshot steps are skipped, but both flags are
			// still set at the end of this branch.
			if (dbInit != null)
			{
				yield return StartCoroutine(GetAndSetDetailsExtrasInfoFromDbInit(dbInit, container));
				// Screenshot titles come from the keys of the cleaned and parsed JSON, while the
				// extras flags come from substring checks on the raw text.
				yield return StartCoroutine(GetDetailsScreenshotTitlesFromDbInit(JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(dbInit)), container));
				if (container.screenshotTitleArray.Length > 0) yield return StartCoroutine(LoadAndSetupScreenshotImages(container, loading));
				else Debug.Log("Hiba: üres a screenshot titles");
			}
			// Runs after the extras icons are set, so their children are swapped into the current
			// direction before the relateds load.
			RTLize(app.language.isRTL);
			yield return StartCoroutine(GetAndSetRelateds(container, loading));
			loading.relateds = loading.screenshots = true;
		}
		else
		{
			loading.relateds = true;
			loading.screenshots = true;
		}
	}

	/// <summary>
	/// Plain substring tests on the raw string, so a word anywhere in it sets the flag. Flags are
	/// only ever set to true here. For example, text containing "narranim" and "walking" sets
	/// animAndNar, animations, narration and walk.
	/// </summary>
	private IEnumerator GetAndSetDetailsExtrasInfoFromDbInit(string dbinit, GalvoDex3DContainer container)
	{
		if (dbinit.Contains("narration")) container.narration = true;
		if (dbinit.Contains("animation")) container.animations = true;
		if (dbinit.Contains("narranim"))
		{
			container.animAndNar = true;
			container.animations = true;
			container.narration = true;
		}
		if (dbinit.Contains("walking")) container.walk = true;
		if (dbinit.Contains("quizgame")) container.exercise = true;
		if (dbinit.Contains("othergame")) container.game = true;
		yield return StartCoroutine(SetDetailsExtrasInfo(container));
	}

	/// <summary>
	/// Widens the extras holder to the number of children active in the hierarchy times the first
	/// child's width, measured after the Free and VR toggles. For example, 4 active children 120
	/// wide give a width of 480. The animation icon is colored by animAndNar, not by animations.
	/// </summary>
	private IEnumerator SetDetailsExtrasInfo(GalvoDex3DContainer container)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null)
		{
			GameObject holder = app.om.GetObject("ExtrasNewContent");
			bool isTablet = app.utilities.IsDeviceTablet();
			float holderSizePerChild = holder.transform.GetChild(0).GetComponent<RectTransform>().rect.width;
			SetObjectActiveState("Details Extras Free", container.isFree);
			SetObjectActiveState("Details Extras VR", !isTablet);
			SetObjectIconColor("Details Extras Animation", container.animAndNar);
			SetObjectIconColor("Details Extras VR", true);
			SetObjectIconColor("Details Extras Walk", container.walk);
			SetObjectIconColor("Details Extras Exercises", container.exercise);
			SetObjectIconColor("Details Extras Game", container.game);
			int active = 0;
			for (int i = 0; i < holder.transform.childCount; i++) if (holder.transform.GetChild(i).gameObject.activeInHierarchy) active++;
			tempPos = holder.GetComponent<RectTransform>().sizeDelta;
			tempPos.x = active * holderSizePerChild;
			holder.GetComponent<RectTransform>().sizeDelta = tempPos;
		}
		else
		{
			Debug.LogError("Nincs meg az Object Manager");
		}
		yield return null;
	}

	/// <summary>
	/// Names missing from the object manager are silently ignored.
	/// </summary>
	private void SetObjectActiveState(string name, bool isActive)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null)
		{
			GameObject item = app.om.GetObject(name);
			if (item != null) item.SetActive(isActive);
		}
	}

	/// <summary>
	/// Recolors only direct children that carry an Image or a Text component.
	/// </summary>
	private void SetObjectIconColor(string name, bool isActive)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null)
		{
			GameObject item = app.om.GetObject(name);
			if (item != null)
			{
				for (int i = 0; i < item.transform.childCount; i++)
				{
					if ((bool)item.transform.GetChild(i).gameObject.GetComponent<Image>()) item.transform.GetChild(i).gameObject.GetComponent<Image>().color = GetColorByBool(isActive);
					if ((bool)item.transform.GetChild(i).gameObject.GetComponent<Text>()) item.transform.GetChild(i).gameObject.GetComponent<Text>().color = GetColorByBool(isActive);
				}
			}
		}
	}

	/// <summary>
	/// Maps the flag to one of two fixed colors used for active and inactive extras icons.
	/// </summary>
	private Color32 GetColorByBool(bool b)
	{
		return (!b) ? new Color32(164, 164, 164, byte.MaxValue) : new Color32(45, 209, 252, byte.MaxValue);
	}

	/// <summary>
	/// Has no yield, so the body runs as soon as it is called and StartCoroutine receives an
	/// already-empty enumerator. The keys of controlButtons are collected in enumeration order; an
	/// exception is logged and keeps whatever keys were collected before it. The carousel holder is
	/// shown only when at least one title exists.
	/// </summary>
	private IEnumerator GetDetailsScreenshotTitlesFromDbInit(JsonData dbinit, GalvoDex3DContainer container)
	{
		JsonData controlButtons = null;
		string[] control = new string[0];
		try
		{
			if (kJson.JsonContainsKey(dbinit, "controlButtons"))
			{
				controlButtons = dbinit["controlButtons"];
				control = new string[0];
				if (!RuntimeServices.EqualityOperator(controlButtons, null))
				{
					IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(controlButtons);
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, JsonData> btn = (KeyValuePair<string, JsonData>)enumerator.Current;
						control = (string[])RuntimeServices.AddArrays(typeof(string), control, new string[1] { btn.Key });
						UnityRuntimeServices.Update(enumerator, btn);
					}
				}
			}
		}
		catch (Exception x)
		{
			Debug.Log(x);
		}
		container.screenshotTitleArray = control;
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null) app.om.GetObject("CoruselHolder").SetActive(control.Length >= 1);
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Gathers the current holders, lets ClearScreenshots match their count to the screenshot
	/// count, and then pairs titles with holders by index. ClearScreenshots receives the
	/// still-empty downloads array, so its size pass yields zero width. The final SetHolderSize,
	/// run after loading, counts only successful sprites.
	/// </summary>
	private IEnumerator LoadAndSetupScreenshotImages(GalvoDex3DContainer container, DetailsLoadingStruct loading)
	{
		ScreenshotDownloadStruct[] downloads = new ScreenshotDownloadStruct[0];
		container.coruselImages = new Sprite[0];
		screenshotHolders = this.gameObject.GetComponentsInChildren<ScreenshotHolder>(true);
		yield return StartCoroutine(ClearScreenshots(Mathf.Min(maxScreenshotCount, container.screenshotTitleArray.Length), downloads));
		for (int i = 0; i < Mathf.Min(maxScreenshotCount, container.screenshotTitleArray.Length); i++) downloads = (ScreenshotDownloadStruct[])RuntimeServices.AddArrays(typeof(ScreenshotDownloadStruct), downloads, new ScreenshotDownloadStruct[1] { new ScreenshotDownloadStruct(container.screenshotTitleArray[i], screenshotHolders[i]) });
		yield return StartCoroutine(LoadAndSetScreenshotImages(container, downloads, loading));
		StartCoroutine(SetHolderSize(app.om.GetObject("CoruselHolder"), downloads));
	}

	/// <summary>
	/// Also runs synchronously. Surplus holders are destroyed from the end, e.g. 6 holders for 4
	/// titles destroys indices 5 and 4. Missing ones are instantiated from the prefab, e.g. 2
	/// holders for 4 titles adds 2. Unity destroys objects at the end of the frame, so destroyed
	/// entries leave the array only when a later ClearScreenshotHolders runs. Every holder is then
	/// reset to the placeholder sprite with a light gray tint.
	/// </summary>
	private IEnumerator ClearScreenshots(int screenshotCount, ScreenshotDownloadStruct[] downloads)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null)
		{
			GameObject holder = app.om.GetObject("CoruselHolder");
			ScreenshotHolder[] current = screenshotHolders;
			GameObject prefab = (GameObject)Resources.Load("Prefabs/CoruselImage", typeof(GameObject));
			if (screenshotCount < current.Length)
			{
				for (int index = current.Length - 1; index >= screenshotCount; index--) UnityEngine.Object.Destroy(current[index].gameObject);
			}
			else if (screenshotCount > current.Length)
			{
				while (screenshotCount > current.Length)
				{
					GameObject item = (GameObject)UnityEngine.Object.Instantiate(prefab);
					item.transform.SetParent(holder.transform, false);
					item.transform.localScale = new Vector3(1f, 1f, 1f);
					current = (ScreenshotHolder[])RuntimeServices.AddArrays(typeof(ScreenshotHolder), current, new ScreenshotHolder[1] { item.GetComponent<ScreenshotHolder>() });
				}
			}
			screenshotHolders = current;
			StartCoroutine(SetHolderSize(holder, downloads));
			for (int i = 0; i < screenshotHolders.Length; i++)
			{
				Image image = screenshotHolders[i].GetComponent<Image>();
				image.color = new Color(0.87f, 0.87f, 0.87f);
				image.sprite = (Resources.Load("Sprites/Other/ph1") as Sprite);
			}
		}
		else
		{
			Debug.LogError("Nincs meg az object manager");
		}
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Cell height follows the Corusel rect, and cell width follows the prefab's aspect ratio.
	/// Width is count × (cell width + 5). For example, height 200 with a 400×300 prefab gives cells
	/// of 266.7×200, and 3 good sprites give 3×266.7+15 ≈ 815.
	/// </summary>
	private IEnumerator SetHolderSize(GameObject coruselHolder, ScreenshotDownloadStruct[] downloads)
	{
		yield return StartCoroutine(ClearScreenshotHolders());
		int count = 0;
		for (int i = 0; i < downloads.Length; i++) if (downloads[i].sprite != null && !downloads[i].failed) count++;
		GameObject prefab = (GameObject)Resources.Load("Prefabs/CoruselImage", typeof(GameObject));
		float aspectRatio = prefab.GetComponent<RectTransform>().rect.width / prefab.GetComponent<RectTransform>().rect.height;
		Vector2 gridSize = new Vector2(0f, 0f);
		gridSize.y = app.om.GetObject("Corusel").GetComponent<RectTransform>().rect.height;
		gridSize.x = gridSize.y * aspectRatio;
		tempPos = coruselHolder.GetComponent<RectTransform>().sizeDelta;
		tempPos.x = count * gridSize.x + 5f * count;
		coruselHolder.GetComponent<RectTransform>().sizeDelta = tempPos;
		coruselHolder.GetComponent<GridLayoutGroup>().cellSize = gridSize;
	}

	/// <summary>
	/// All downloads are created first, then awaited in order, then processed, so the requests
	/// overlap. Each URL is server base/screenshotFolder/title.jpg.
	/// </summary>
	private IEnumerator LoadAndSetScreenshotImages(GalvoDex3DContainer container, ScreenshotDownloadStruct[] downloads, DetailsLoadingStruct loading)
	{
		Resources.UnloadUnusedAssets();
		container.coruselImages = new Sprite[0];
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.manager != null)
		{
			string baseUrl = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(true), "/"), container.screenshotFolder), "/");
			DownloadStruct[] download = new DownloadStruct[downloads.Length];
			for (int i = 0; i < downloads.Length; i++)
			{
				if (!waitUntilScreenshotLoadingFinished && i > coruselImageLoadingTreshold && !app.language.isRTL)
				{
					StartCoroutine(SetHolderSize(app.om.GetObject("CoruselHolder"), downloads));
					loading.screenshots = true;
				}
				string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(baseUrl, downloads[i].title), ".jpg");
				download[i] = RenderPlayer.downloadManager.CreateDownload(url);
			}
			// A download that fails with an error adds no entry to coruselImages, so that array
			// can be shorter than downloads and its indices need not match them.
			for (int i = 0; i < downloads.Length; i++) yield return StartCoroutine(download[i].WaitForDownload());
			for (int i = 0; i < downloads.Length; i++)
			{
				if (string.IsNullOrEmpty(download[i].error))
				{
					if ((bool)download[i].texture)
					{
						Texture2D texture = download[i].texture;
						texture.wrapMode = TextureWrapMode.Clamp;
						Sprite createdSprite = null;
						// The sprite covers the whole texture with a centered pivot.
						createdSprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						downloads[i].sprite = createdSprite;
						container.coruselImages = (Sprite[])RuntimeServices.AddArrays(typeof(Sprite), container.coruselImages, new Sprite[1] { createdSprite });
						// Started without waiting, so the holders fill in while the loop
						// continues.
						StartCoroutine(SetScreenshot(downloads[i], true));
					}
					else
					{
						container.coruselImages = (Sprite[])RuntimeServices.AddArrays(typeof(Sprite), container.coruselImages, new Sprite[1] { new Sprite() });
						StartCoroutine(SetScreenshot(downloads[i], false));
						Debug.LogWarning("Nincs meg a textúra");
					}
				}
				else
				{
					StartCoroutine(SetScreenshot(downloads[i], false));
					Debug.Log("Hiba a letöltésben");
				}
			}
			// Set after every result is handled, whether or not any failed.
			loading.screenshots = true;
		}
		else
		{
			Debug.Log("Nincs meg a manager");
		}
	}

	/// <summary>
	/// On failure the holder is destroyed and the holder array is pruned. On success the sprite is
	/// applied and the scale is reset to 1.
	/// </summary>
	private IEnumerator SetScreenshot(ScreenshotDownloadStruct download, bool loadingSuccesfull)
	{
		if (RuntimeServices.EqualityOperator(download, null) || download.sprite == null || !loadingSuccesfull)
		{
			UnityEngine.Object.Destroy(download.holder.gameObject);
			download.failed = !loadingSuccesfull;
			yield return StartCoroutine(ClearScreenshotHolders());
		}
		else
		{
			download.holder.gameObject.GetComponent<Image>().sprite = download.sprite;
			download.holder.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	private void SetDetailsTexts(GalvoDex3DContainer container)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null))
		{
			app.texts.SetTextBasedOnReadingDirection(container.title, title.GetComponent<Text>(), true);
			app.texts.SetTextBasedOnReadingDirection(container.description, description.GetComponent<Text>(), true);
		}
		else
		{
			Debug.LogError("Nincs meg az object manager");
		}
	}

	/// <summary>
	/// Pads the played string with spaces and searches for " sceneId#lexikonID ", so only a whole
	/// space-separated token matches. For example, " 12#a 7#b " contains " 7#b " but not " 2#a ".
	/// </summary>
	private void SetDetailsPlay(GalvoDex3DContainer container)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.controller != null && app.om != null)
		{
			if (RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", app.controller.played), " ").Contains(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", container.sceneId), "#"), container.lexikonID), " ")))
			{
				play.SetActive(false);
				played.SetActive(true);
			}
			else
			{
				play.SetActive(true);
				played.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Appends " sceneId#lexikonID". Trim removes the leading space when the list was empty. The
	/// list is then persisted through a get, modify, set round trip on prefs. Reads
	/// detailsContainer, so it relies on DetailsPlay's null check.
	/// </summary>
	private void DetailsAddToPlayed()
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null && app.controller != null && !RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", app.controller.played), " ").Contains(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", detailsContainer.sceneId), "#"), detailsContainer.lexikonID), " ")))
		{
			play.SetActive(false);
			played.SetActive(true);
			app.controller.played = RuntimeServices.op_Addition(app.controller.played, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", detailsContainer.sceneId), "#"), detailsContainer.lexikonID));
			app.controller.played = app.controller.played.Trim();
			UserData data = app.prefs.GetData();
			data.played = app.controller.played;
			app.prefs.SetData(data);
		}
	}

	/// <summary>
	/// Favorites are keyed "sceneId#lexikonID", with no space padding, unlike the played list.
	/// </summary>
	private void SetDetailsFavorite(GalvoDex3DContainer container)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.om != null)
		{
			Image favorite = app.om.GetObject("FavoriteImage").GetComponent<Image>();
			if (app.controller.favorites.Contains(RuntimeServices.op_Addition(RuntimeServices.op_Addition(container.sceneId, "#"), container.lexikonID))) favorite.color = new Color32(252, 154, 38, byte.MaxValue);
			else favorite.color = new Color32(164, 164, 164, byte.MaxValue);
		}
	}

	/// <summary>
	/// Downloads 960.jpg from the scene folder and crops a horizontally centered slice, as tall as
	/// the texture, matching the image's aspect. For example, a 960×540 texture with a square
	/// target gives rect (210, 0, 540, 540). If the target is wider than the texture, the rect runs
	/// past its edges; Sprite.Create rejects it, the catch logs it, and the previous sprite stays.
	/// </summary>
	private IEnumerator SetDetailsMainImage(GalvoDex3DContainer container)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.manager != null && app.om != null)
		{
			string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(true), "/"), container.sceneFolder), "/960.jpg");
			DownloadStruct data = RenderPlayer.downloadManager.CreateDownload(url);
			yield return StartCoroutine(data.WaitForDownload());
			if (string.IsNullOrEmpty(data.error))
			{
				if ((bool)data.texture)
				{
					Image mainImage = app.om.GetObject("MainImage").GetComponent<Image>();
					Texture2D texture = data.texture;
					float aspectRatio = mainImage.rectTransform.rect.width / mainImage.rectTransform.rect.height;
					Rect newRect = new Rect(texture.width * 0.5f - texture.height * aspectRatio * 0.5f, 0f, texture.height * aspectRatio, texture.height);
					texture.wrapMode = TextureWrapMode.Clamp;
					try
					{
						mainImage.sprite = Sprite.Create(texture, newRect, new Vector2(0.5f, 0.5f));
					}
					catch (Exception ex)
					{
						Debug.Log(RuntimeServices.op_Addition("Nem sikerült spriteot kreálni : ", ex));
					}
				}
				else
				{
					Debug.LogError("Nincs meg a textúra");
				}
			}
			else
			{
				Debug.LogError("Hiba a letöltésben");
			}
		}
		else
		{
			Debug.LogError("Nincs meg a manager");
		}
	}

	/// <summary>
	/// The fetched list is stored before the prefabs are built, so currentRelatedContainers is
	/// filled even if instantiation stops early.
	/// </summary>
	private IEnumerator GetAndSetRelateds(GalvoDex3DContainer container, DetailsLoadingStruct loading)
	{
		GalvoDex3DContainerStack stack = new GalvoDex3DContainerStack(new GalvoDex3DContainer[0]);
		yield return StartCoroutine(GetRelatedContainers(stack, container));
		currentRelatedContainers = stack.containers;
		yield return StartCoroutine(SetRelatedContainers(stack, container, loading));
	}

	/// <summary>
	/// Requests related_json for the scene in the uppercase language ID. Each JSON key becomes
	/// sceneId, url becomes extraItemName, and lexikonID is the last '-' segment of url, e.g.
	/// "abc-def-42" gives "42". An error or an empty response leaves the stack empty.
	/// </summary>
	private IEnumerator GetRelatedContainers(GalvoDex3DContainerStack stack, GalvoDex3DContainer container)
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.manager != null)
		{
			string urlPostfix = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("?acmd=related_json&azon=", container.sceneId), "&lang_id="), LanguageData.GetUppercaseLanguageId(app.manager.languageId));
			string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(true), "/"), "lexikon.php"), urlPostfix);
			DownloadStruct data = RenderPlayer.downloadManager.CreateDownload(url);
			yield return StartCoroutine(data.WaitForDownload());
			if (string.IsNullOrEmpty(data.error) && !kUtils.StringEmpty(data.text))
			{
				JsonData json = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(data.text));
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(json);
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, JsonData> kvp = (KeyValuePair<string, JsonData>)enumerator.Current;
					stack.containers = (GalvoDex3DContainer[])RuntimeServices.AddArrays(typeof(GalvoDex3DContainer), stack.containers, new GalvoDex3DContainer[1]
					{
						new GalvoDex3DContainer(kJson.JsonToString(kvp.Value["url"]), kJson.JsonToString(kvp.Value["title"]), kJson.JsonToString(kvp.Value["description"]), kJson.JsonToBoolean(kvp.Value["isFree"]), kJson.JsonToString(kvp.Value["url"]).Split('-')[kJson.JsonToString(kvp.Value["url"]).Split('-').Length - 1], kJson.JsonToString(kvp.Key), kJson.JsonToString(kvp.Value["category"]))
					});
					UnityRuntimeServices.Update(enumerator, kvp);
				}
			}
		}
	}

	/// <summary>
	/// The cell size override applies in list view, or in tablet view when tablet mode is on. Old
	/// children are destroyed first. Icons are loaded one at a time, each awaited before the next
	/// prefab is made. With no containers the flag is not set here, but SetupDetails sets it
	/// afterwards.
	/// </summary>
	private IEnumerator SetRelatedContainers(GalvoDex3DContainerStack stack, GalvoDex3DContainer container, DetailsLoadingStruct loading)
	{
		GameObject relatedHolder = app.om.GetObject("RelatedsHolder");
		if (app.views.activeView.type == ViewType.list || (app.views.activeView.type == ViewType.tablet && app.views.tabletModeEnabled)) relatedHolder.GetComponent<GridLayoutGroup>().cellSize = app.views.activeView.gridSizeOverride;
		if ((bool)relatedHolder)
		{
			if (relatedHolder.transform.childCount > 0) GalvoDexAppUtils.DestroyAllChildren(relatedHolder);
			if (stack.containers.Length > 0)
			{
				int count = stack.containers.Length;
				if (stack.containers.Length >= relatedNumber) count = relatedNumber;
				GameObject prefab = null;
				// The tablet prefab is used only when the device is a tablet and tablet mode is
				// enabled; otherwise the list prefab is used.
				if (!app.views.IsDeviceTablet() || !app.views.tabletModeEnabled) prefab = (GameObject)Resources.Load(related_container_prefab_path, typeof(GameObject));
				else if (app.views.tabletModeEnabled) prefab = (GameObject)Resources.Load(related_container_prefab_path_tablet, typeof(GameObject));
				for (int i = 0; i < count; i++)
				{
					if (!waitUntilRelatedLoadingFinished && i > relatedLoadingTreshold) loading.relateds = true;
					GameObject temp = (GameObject)UnityEngine.Object.Instantiate(prefab);
					temp.transform.SetParent(relatedHolder.transform, false);
					temp.transform.localScale = new Vector3(1f, 1f, 1f);
					GalvoDexAppProject project = temp.GetComponent<GalvoDexAppProject>();
					project.container = stack.containers[i];
					project.SetProjectTexts();
					project.container.project = project;
					yield return StartCoroutine(app.manager.LoadImage(project.container, ImageType.icon));
					project.SetImage();
				}
				loading.relateds = true;
			}
		}
	}

	/// <summary>
	/// Marks the item as played before starting the access check that handles the scene.
	/// </summary>
	public virtual void DetailsPlay()
	{
		if (detailsContainer != null)
		{
			DetailsAddToPlayed();
			StartCoroutine(app.access.CheckSceneAccessForGalvodexApp(detailsContainer));
			Resources.UnloadUnusedAssets();
		}
		else
		{
			Debug.LogError("Nincs konténer amit lejátszhatnánk");
		}
	}

	/// <summary>
	/// Steps back through panel history and prunes destroyed screenshot holders.
	/// </summary>
	public virtual void DetailsBackButton()
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.panels != null && app.access != null)
		{
			app.panels.PanelHistory();
			StartCoroutine(ClearScreenshotHolders());
			Resources.UnloadUnusedAssets();
		}
		else
		{
			Debug.LogError("Nincs meg a panels");
		}
	}

	public virtual void DetailsShare()
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.manager != null)
		{
			Debug.Log(RuntimeServices.op_Addition(detailsContainer.extraItemName, "megosztva"));
			// The share link is the base URL from CreateUrl() without the argument, followed by
			// /languageId/extraItemName.
			string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(), "/"), app.manager.languageId), "/"), detailsContainer.extraItemName);
			NativeShareOnPlatforms.Share(text, "valdatroShare");
		}
		else
		{
			Debug.LogError("Nincs manager");
		}
	}

	/// <summary>
	/// Toggles the favorite and its icon color. CheckFavorites runs even when the guard fails.
	/// </summary>
	public virtual void DetailsFavorite()
	{
		if (!RuntimeServices.EqualityOperator(typeof(app), null) && app.controller != null && app.om != null)
		{
			Image favorite = app.om.GetObject("FavoriteImage").GetComponent<Image>();
			if (app.controller.favorites.Contains(RuntimeServices.op_Addition(RuntimeServices.op_Addition(detailsContainer.sceneId, "#"), detailsContainer.lexikonID)))
			{
				app.controller.RemoveFavorite(RuntimeServices.op_Addition(RuntimeServices.op_Addition(detailsContainer.sceneId, "#"), detailsContainer.lexikonID));
				favorite.color = new Color32(164, 164, 164, byte.MaxValue);
			}
			else
			{
				app.controller.AddFavorite(detailsContainer);
				favorite.color = new Color32(252, 154, 38, byte.MaxValue);
			}
		}
		GalvoDexAppUtils.CheckFavorites();
	}

	/// <summary>
	/// Rebuilds the array without destroyed holders, which test false through Unity's object
	/// boolean conversion. Runs synchronously, like ClearScreenshots.
	/// </summary>
	private IEnumerator ClearScreenshotHolders()
	{
		ScreenshotHolder[] newArray = new ScreenshotHolder[0];
		foreach (ScreenshotHolder holder in screenshotHolders) if ((bool)holder) newArray = (ScreenshotHolder[])RuntimeServices.AddArrays(typeof(ScreenshotHolder), newArray, new ScreenshotHolder[1] { holder });
		screenshotHolders = newArray;
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Only lexikonID is compared; sceneId and the other fields are ignored.
	/// </summary>
	private bool IsTheSameContainer(GalvoDex3DContainer container)
	{
		return !RuntimeServices.EqualityOperator(detailsContainer, null) && container.lexikonID == detailsContainer.lexikonID;
	}

	/// <summary>
	/// Swapping is its own inverse, so toggling on each direction change keeps the order consistent
	/// with isRTL.
	/// </summary>
	private void RTLize(bool isRTL)
	{
		if (isRTL && !rtlized)
		{
			rtlized = true;
			SwitchObjectsInLayoutGroup(app.om.GetObject("ExtrasNewContent"));
			SwitchObjectsInLayoutGroup(app.om.GetObject("FunctionsHolder"));
		}
		else if (!isRTL && rtlized)
		{
			rtlized = false;
			SwitchObjectsInLayoutGroup(app.om.GetObject("ExtrasNewContent"));
			SwitchObjectsInLayoutGroup(app.om.GetObject("FunctionsHolder"));
		}
	}

	/// <summary>
	/// Moves the second child of each child to the front, which swaps its first two children, e.g.
	/// icon and label. Children with fewer than two children are left as they are.
	/// </summary>
	private void SwitchObjectsInLayoutGroup(GameObject holder)
	{
		for (int i = 0; i < holder.transform.childCount; i++)
		{
			GameObject child = holder.transform.GetChild(i).gameObject;
			if (child.transform.childCount >= 2) child.transform.GetChild(1).SetAsFirstSibling();
		}
	}

	public virtual void CheckOfflineStatus()
	{
		SetSavedIcon(app.offline.GetHasSavedContainer(detailsContainer));
	}

	public virtual void SaveForOfflineUseButton()
	{
		// Saves when no saved copy exists, otherwise deletes. Both act on detailsContainer.
		if (!app.offline.GetHasSavedContainer(detailsContainer)) StartCoroutine(SaveForOfflineUse());
		else StartCoroutine(DeleteOfflineContainer());
	}

	private IEnumerator SaveForOfflineUse()
	{
		yield return StartCoroutine(app.offline.SaveContainer(detailsContainer));
		// The saved state is queried again rather than assumed, so a save that did not complete
		// leaves the download button showing.
		SetSavedIcon(app.offline.GetHasSavedContainer(detailsContainer));
	}

	private IEnumerator DeleteOfflineContainer()
	{
		yield return StartCoroutine(app.offline.DeleteContainer(detailsContainer));
		SetSavedIcon(false);
	}

	/// <summary>
	/// showOfflineSaveIcons is always true, so the comparisons are plain truth tests. Buttons
	/// appear only for premium users with offline mode on: a saved item shows delete, an unsaved
	/// one shows download, and statusSetFromCode mirrors each button's visibility.
	/// </summary>
	private void SetSavedIcon(bool value)
	{
		bool showOfflineSaveIcons = true;
		GameObject saveButtonDownload = app.om.GetObject("OfflineSaveButtonDownload", app.manager.gameObject);
		GameObject saveButtonDelete = app.om.GetObject("OfflineSaveButtonDelete", app.manager.gameObject);
		GalvoDexAppSandwichMenuButton saveSandwichButtonDownload = null;
		GalvoDexAppSandwichMenuButton saveSandwichButtonDelete = null;
		if (saveButtonDownload != null && saveButtonDelete != null)
		{
			saveSandwichButtonDownload = saveButtonDownload.GetComponent<GalvoDexAppSandwichMenuButton>();
			saveSandwichButtonDelete = saveButtonDelete.GetComponent<GalvoDexAppSandwichMenuButton>();
		}
		if (saveButtonDownload != null && saveButtonDelete != null && app.manager.galvodexLoginInfo.IsPremiumUser() && app.offline.offlineModeEnabled == showOfflineSaveIcons)
		{
			if (value == showOfflineSaveIcons)
			{
				saveButtonDownload.SetActive(false);
				saveSandwichButtonDownload.statusSetFromCode = TriBool.False;
				saveButtonDelete.SetActive(true);
				saveSandwichButtonDelete.statusSetFromCode = TriBool.True;
			}
			else
			{
				saveButtonDownload.SetActive(true);
				saveSandwichButtonDownload.statusSetFromCode = TriBool.True;
				saveButtonDelete.SetActive(false);
				saveSandwichButtonDelete.statusSetFromCode = TriBool.False;
			}
		}
		else if (!app.offline.offlineModeEnabled)
		{
			saveButtonDownload.SetActive(false);
			saveButtonDelete.SetActive(false);
			saveSandwichButtonDownload.statusSetFromCode = TriBool.False;
			saveSandwichButtonDelete.statusSetFromCode = TriBool.False;
		}
	}
}
