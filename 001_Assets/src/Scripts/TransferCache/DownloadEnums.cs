// How a download is made, what it holds, and the kinds of an external file's content.
public enum DownloadMethod { UnityWWW, UnityWebClient, WebRequest }

public enum DownloadType { Text, Image, Movie, Audio, Raw, Bundle }

public enum FileType { None, Raw, Text, Texture, Audio }

public enum ExternalAudioType { }
