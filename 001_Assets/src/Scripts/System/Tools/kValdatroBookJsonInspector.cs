using System;
using UnityEngine;

// The messages for the Valdatro Book host program (k.valdatroBookJsonInspector): an image dropped into the book.
public partial class kValdatroBookJsonInspector : MonoBehaviour
{
    public string imageTitle = string.Empty;
    public string imagePng { get; private set; }

    public virtual void AddImageDropFunction(string base64Png, string title)
    {
        imagePng = base64Png;
        imageTitle = title;
        UnityEngine.Debug.Log("ValdatroBook image drop \"" + title + "\": PNG of " + Convert.FromBase64String(base64Png).Length + " bytes");
    }
}
