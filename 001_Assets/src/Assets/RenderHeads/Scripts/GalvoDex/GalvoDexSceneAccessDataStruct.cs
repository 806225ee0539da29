using System;

// The access server's answer about one scene: valid (may be opened), the reason, the weekly free limit (remaining
// openings, reset date, shop link), the user and the scene's lexikon id. Nothing granted by default.
[Serializable]
public class GalvoDexSceneAccessDataStruct {
	public bool valid;
	public bool showDialog;
	public string accessReason = string.Empty;
	public int limitRemaining;
	public string limitResetDate = string.Empty;
	public string shopUrl = string.Empty;
	public string username = string.Empty;
	public string lexikon_id = string.Empty;
}
