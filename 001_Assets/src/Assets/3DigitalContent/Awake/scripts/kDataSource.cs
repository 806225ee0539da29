using UnityEngine;

// Where the scene's web data comes from (k.dataSource): the player's web server, also the server of the logins and
// access questions.
public partial class kDataSource : MonoBehaviour {
	public virtual string GetBaseUrl() {
		return RenderPlayer.renderPlayer ? RenderPlayer.renderPlayer.GetBaseUrl() : string.Empty;
	}

	public virtual string GetAuthBaseUrl() {
		return GetBaseUrl();
	}
}
