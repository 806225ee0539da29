/*
 * Holds server, username and password strings as serializable plain data.
 */
using System;

[System.Serializable()]
public class EditorProxySettingsStruct {

	/// <summary>
	/// Each field starts as an empty string, not null.
	/// </summary>
	public string server = string.Empty;
	public string username = string.Empty;
	public string password = string.Empty;
}
