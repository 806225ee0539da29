// Stand-in for the TelriLia learning platform's host side (the LMS program that embeds the scene is outside): what an
// exercise drop hands it is kept and written to the log (the data decoded).
public class kTelriLiaJsonInspector : kAsset {
	public string image = string.Empty;
	public string activity = string.Empty;
	public string data = string.Empty;

	public virtual void AddExerciseDropFunction(string _image, string _activity, string _data, string _extra) {
		image = _image;
		activity = _activity;
		data = _data;
		UnityEngine.Debug.Log("TelriLia exercise drop: " + _activity + ", image " + _image.Length + " chars, data (decoded) "
			+ kConverter.SwapBrackets(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_data))));
	}
}
