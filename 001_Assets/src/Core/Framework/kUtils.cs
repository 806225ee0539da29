// Small helpers of the framework.
public static partial class kUtils {
	public static bool StringEmpty(string text) {
		return string.IsNullOrEmpty(text);
	}

	public static bool StringsEqual(string a, string b) {
		return StringsEqual(a, b, false);
	}

	public static bool StringsEqual(string a, string b, bool ignoreCase) {
		return string.Equals(a, b, ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal);
	}

	public static bool IsLayerInLayerMask(int layer, int layerMask) {
		return (layerMask & (1 << layer)) != 0;
	}
}
