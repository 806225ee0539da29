// The page service (k.pageManager): shows one page at a time and raises the page events.
public class kPageManager : kAsset {
	kPage currentPage;

	public virtual kPage GetCurrentPage() { return currentPage; }

	public virtual void ShowPage(PageType type) {
		foreach (kPage page in FindObjectsOfType<kPage>()) {
			if (page.type != type) continue;
			if (currentPage) HidePage();
			currentPage = page;
			k.events.DoPageShow(page);
			return;
		}
	}

	public virtual void HidePage() {
		kPage page = currentPage;
		currentPage = null;
		if (page) k.events.DoPageHide(page);
	}
}
