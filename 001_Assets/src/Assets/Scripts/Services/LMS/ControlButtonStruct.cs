using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public enum ControlButtonType { Button, Separator }

public enum ControlButtonStyle { Normal, QuizGame, NarrAnim, Narration, Related, OtherGame, Timeline, Walking }

public enum ControlIconStyle { None, Image, Info, Map, Table, Layer, Cut, DataFilter, Search, AddTask, VR, Custom }

// One button of the scene's control bar, read from dbinit's "controlButtons" (a chapter button, a toggle or a separator);
// its popup buttons are read the same way from its "popupButtons".
[Serializable]
public partial class ControlButtonStruct
{
    public string id = string.Empty;
    public int order;
    public bool visible = true;
    public bool state;
    public bool toggle;
    public bool forceHidden;
    public ControlButtonStyle style = ControlButtonStyle.Normal;
    public ControlButtonType type = ControlButtonType.Button;
    public bool hasPopupButtons;
    public ControlButtonStruct[] popupButtons = new ControlButtonStruct[0];
    public string infoId = string.Empty;
    public string serviceLangId = string.Empty;
    public string text = string.Empty;
    public Texture2D icon;
    public Texture2D thumbnail;
    public Rect rect = kConstants.NULLRECT;

    public virtual void JsonToObject(string _id, JsonData jsonData)
    {
        id = _id;
        order = kJson.JsonToInt(kJson.JsonGetData(jsonData, "order"));
        toggle = kJson.JsonToBoolean(kJson.JsonGetData(jsonData, "toggle"));
        forceHidden = kJson.JsonToBoolean(kJson.JsonGetData(jsonData, "forceHidden"));
        infoId = kJson.JsonToString(kJson.JsonGetData(jsonData, "infoId"));
        serviceLangId = kJson.JsonToString(kJson.JsonGetData(jsonData, "serviceLangId"));
        UpdateType(jsonData);
        UpdateStyle(jsonData);
        UpdateVisible(jsonData, _id);
        JsonData popups = kJson.JsonGetData(jsonData, "popupButtons");
        hasPopupButtons = popups != null && popups.IsObject && popups.Count > 0;
        popupButtons = new ControlButtonStruct[hasPopupButtons ? popups.Count : 0];
        int i = 0;
        if (hasPopupButtons)
            foreach (KeyValuePair<string, JsonData> popup in popups)
            {
                popupButtons[i] = new ControlButtonStruct();
                popupButtons[i++].JsonToObject(popup.Key, popup.Value);
            }
    }

    public virtual bool IsButton() { return type != ControlButtonType.Separator; }

    public virtual void SetText(string _text)
    {
        rawText = text = _text;
        ResetRect();
    }

    public virtual void SetVisible(bool _visible)
    {
        visible = _visible;
        ResetRect();
    }

    public virtual void SetState(bool _state)
    {
        state = _state;
        ResetRect();
    }

    // "type" and "style" of the data, where given.
    public virtual void UpdateType(JsonData jsonData)
    {
        if (kJson.JsonContainsKey(jsonData, "type")) type = Parse(kJson.JsonToString(jsonData["type"]), type);
    }

    public virtual void UpdateStyle(JsonData jsonData)
    {
        if (kJson.JsonContainsKey(jsonData, "style")) style = Parse(kJson.JsonToString(jsonData["style"]), style);
    }

    // "visible" of the data where given, else the button's own; a force-hidden button stays hidden.
    public virtual void UpdateVisible(JsonData jsonData, string _id)
    {
        SetVisible((kJson.JsonContainsKey(jsonData, "visible") ? kJson.JsonToBoolean(jsonData["visible"]) : visible) && !forceHidden);
    }

    public virtual void UpdateVisible() { UpdateVisible(null, id); }

    public virtual void ResetRect() { rect = kConstants.NULLRECT; }

    public virtual void ReloadIcons() { icon = LoadSkinTexture(kConstants.CB_IMAGE_PREFIX + " " + style); }

    public virtual void LoadThumbnail() { thumbnail = LoadSkinTexture(kConstants.CB_THUMBNAIL_PREFIX + " " + id); }

    static Texture2D LoadSkinTexture(string name)
    {
        return k.skinManager.LoadAsset(kSkinManager.skin.prefix + name, typeof(Texture2D)) as Texture2D;
    }

    static T Parse<T>(string name, T fallback) where T : struct
    {
        T result;
        return Enum.TryParse(name, true, out result) ? result : fallback;
    }
}
