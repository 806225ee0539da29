// URL and file-name helpers of the downloads.
public static partial class kUtils {
	public static string AddHttpProtocol(string url) {
		return url.IndexOf("://") < 0 ? "http://" + url : url;
	}

	public static string ForceSecureProtocol(string url) {
		return url.StartsWith("http://") ? "https://" + url.Substring(7) : url;
	}

	public static string ForceNonSecureProtocol(string url) {
		return url.StartsWith("https://") ? "http://" + url.Substring(8) : url;
	}

	public static string TrimEnd(string text, string suffix) {
		return text.EndsWith(suffix) ? text.Substring(0, text.Length - suffix.Length) : text;
	}

	public static string ClearUrlParameterListFromEnd(string url) {
		int query = url.IndexOf('?');
		return query < 0 ? url : url.Substring(0, query);
	}

	// The folder part of a path or URL, with its last slash.
	public static string ExtractDirectory(string path) {
		return path.Substring(0, path.Replace('\\', '/').LastIndexOf('/') + 1);
	}

	public static string ExtractFileName(string path) {
		return path.Substring(path.Replace('\\', '/').LastIndexOf('/') + 1);
	}

	// The file name without its extension.
	public static string ExtractName(string path) {
		string name = ExtractFileName(path);
		int dot = name.LastIndexOf('.');
		return dot < 0 ? name : name.Substring(0, dot);
	}

	public static string ExtractExtension(string path) {
		string name = ExtractFileName(path);
		int dot = name.LastIndexOf('.');
		return dot < 0 ? string.Empty : name.Substring(dot + 1);
	}
}
