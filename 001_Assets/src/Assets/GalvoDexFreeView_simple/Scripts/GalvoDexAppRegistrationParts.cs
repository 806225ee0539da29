// The parts of the GalvoDex app that its registration form uses: the countries and their picker, the device's location,
// the panels by name, the language's texts, the e-mail check and the form's send button.
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

// The countries the form offers (names shown and picked, codes sent), set in the view.
public partial class GalvoDexAppCountry
{
	[Serializable]
	public class Country { public string code = string.Empty, name = string.Empty; }

	public Country[] countries = new Country[0];
	public string[] pickerItems = new string[0];
	public string locationCode = string.Empty;  // the country of the device's location, when known

	// The picker's items: the country names in alphabetical order.
	public void SetupCountryPicker() { pickerItems = countries.Select(c => c.name).OrderBy(n => n, StringComparer.Ordinal).ToArray(); }

	// The form's country: the device's location's, until the user picks one.
	public void SetRegisterPanelCountry()
	{
		Text field = app.om.GetObject("RCountryInput").GetComponent<Text>();
		Country country = countries.FirstOrDefault(c => c.code == locationCode);
		if (field.text == string.Empty && country != null) field.text = country.name;
	}

	public string GetCountryCode(string name)
	{
		Country country = countries.FirstOrDefault(c => c.name == name);
		return country == null ? string.Empty : country.code;
	}
}

// Stand-in for the device's location service (no device here): the country found is the view's `countryCode`.
public class GalvoDexAppLocationServices : MonoBehaviour
{
	public string countryCode = string.Empty;

	public IEnumerator GetLocation()
	{
		app.country.locationCode = countryCode;
		yield break;
	}
}

// The country picker: the panel "CountryPicker" under the app, one item a country (a copy of its "PickerItem") in its
// "PickerHolder"; a picked item answers "PickerCallback" + id and closes the picker.
public partial class GalvoDexAppPicker
{
	public static void ShowCountryPicker(string[] items, string titleId, string id, string selected)
	{
		activePicker = id;
		GameObject picker = app.om.GetObject("CountryPicker"), template = app.om.GetObject("PickerItem", picker), holder = app.om.GetObject("PickerHolder", picker);
		picker.SetActive(true);
		app.om.GetObject("Title", picker).GetComponent<Text>().text = app.language.GetLanguageItem(titleId, null);
		foreach (string name in items.Concat(app.country.pickerItems))
		{
			GameObject item = (GameObject)UnityEngine.Object.Instantiate(template);
			item.transform.SetParent(holder.transform, false);
			item.name = name;
			item.SetActive(true);
			app.om.GetObject("picker_text", item).GetComponent<Text>().text = name;
			GalvoDexAppPickerItem pickerItem = item.GetComponent<GalvoDexAppPickerItem>();
			item.GetComponent<Button>().onClick.AddListener(() => { pickerItem.PickerCallback(); pickerItem.DestroyPicker(picker); });
		}
	}
}

// A panel of the app: its object, found by its name (as GalvoDexAppPanels finds its panels).
public class GalvoDexAppPanel
{
	public string name;
	public GameObject @object;
}

public partial class GalvoDexAppPanels
{
	public GalvoDexAppPanel GetPanelByName(string name) { return new GalvoDexAppPanel { name = name, @object = app.om.GetObject(name) }; }

	// Back to the panel before (nothing is animated here).
	public void PanelHistory(bool animated) { PanelHistory(); }

	// A button's way to open a panel over the current one.
	public void PanelTransition(string name) { PanelTransitionByName(name, true); }
}

// The texts of the app's language: Resources "GalvoDexTexts/<language id>" (a JSON object, text id -> text).
public partial class GalvoDexAppLang
{
	// The text of the id (the id itself where the language has none), placed for the reading direction in the Text.
	public string GetLanguageItem(string id, Text text)
	{
		if (text) m3DStatic.ReverseTextAlignment(text);
		TextAsset texts = Resources.Load<TextAsset>("GalvoDexTexts/" + app.manager.languageId);
		JsonData item = texts ? kJson.JsonGetData(JsonMapper.ToObject<JsonData>(texts.text), id) : null;
		return item == null ? id : item.ToString();
	}
}

public partial class m3DStatic
{
	public static bool ValidateEmail(string email) { return Regex.IsMatch(email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$"); }

	public static bool ArrayContains(string[] array, string value) { return Array.IndexOf(array, value) >= 0; }
}

// The registration form's send button: not clickable while a registration is sent, again when the form answers.
public class GalvoDexAppRegistrationButton : MonoBehaviour
{
	public void Send()
	{
		GetComponent<Button>().interactable = false;
		app.register.RegisterWrapper();
	}

	public void OnEnable() { GetComponent<Button>().interactable = true; }
	public void ActivateRegistrationButtonCallback() { GetComponent<Button>().interactable = true; }
}
