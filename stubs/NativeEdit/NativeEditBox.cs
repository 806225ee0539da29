// Stand-in for the NativeEdit plug-in's NativeEditBox (the project's copy of the NativeEditPlugin; the device's native
// text box is not available here): a plain native box that mirrors its InputField. What is typed is already in the
// InputField; SetTextNative writes the field's text; focus (one box at a time) and visibility are kept and shown in the tree.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace NativeEdit
{
    public class NativeEditBox : MonoBehaviour
    {
        public bool focused, visible = true;

        public void SetInputTextFromNative() { }
        public void SetTextNative(string text) { GetComponent<InputField>().text = text; }
        public void SetVisible(bool show) { visible = show; }
        public void SetRectNative(RectTransform rect) { }

        public void SetFocus(bool focus)
        {
            if (focus) foreach (var box in FindObjectsOfType<NativeEditBox>()) box.focused = false;
            focused = focus;
        }

        public IEnumerator ActivateInputField() { SetFocus(true); yield break; }

        internal override string Shown() { return focused ? "focused" : visible ? null : "hidden"; }
    }
}
