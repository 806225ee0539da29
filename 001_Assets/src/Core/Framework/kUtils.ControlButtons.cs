// Sorting in place.
public static partial class kUtils {
	public static void SelectionSort(object[] items, System.Comparison<object> compare) {
		for (int i = 0; i < items.Length - 1; i++) {
			int min = i;
			for (int j = i + 1; j < items.Length; j++) if (compare(items[j], items[min]) < 0) min = j;
			object item = items[i]; items[i] = items[min]; items[min] = item;
		}
	}
}
