// The engine stand-in's host side of IMGUI (Unity's engine is not available here): runs the OnGUI passes for queued clicks and keys,
// records each control with its screen rect and text, and hit-tests the scripted clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class GUIHost
    {
        public sealed class Control
        {
            public string Owner, Kind, Text, Style;
            public Rect Rect;
            public bool Enabled;
        }

        static readonly List<Control> controls = new List<Control>();
        static readonly Stack<KeyValuePair<Vector2, Rect>> groups = new Stack<KeyValuePair<Vector2, Rect>>();
        static readonly Rect unclipped = new Rect(-1e7f, -1e7f, 2e7f, 2e7f);
        static Vector2 offset;
        static Rect clip = unclipped;
        static Vector2? click;
        static KeyCode? key;
        static int ownerIndex, counter;
        static string owner = "";

        // The controls of the last frame's Repaint pass.
        public static IReadOnlyList<Control> Controls { get { return controls; } }
        internal static Vector2 Offset { get { return offset; } }

        // Host input for the next frame's OnGUI: a mouse click at a GUI point (y from the top of the screen), or a key.
        public static void Click(Vector2 guiPoint)
        {
            click = guiPoint;
            Input.mousePosition = new Vector3(guiPoint.x, Screen.height - guiPoint.y, 0f);
        }
        public static void Key(KeyCode keyCode) { key = keyCode; }

        public static void Reset()
        {
            controls.Clear(); click = null; key = null; Event.current = null;
            GUIUtility.hotControl = 0;
        }

        public static void RunOnGUI(MonoBehaviour[] receivers, Action<MonoBehaviour> callOnGUI)
        {
            if (click.HasValue)
            {
                Pass(NewEvent(EventType.MouseDown, click.Value), receivers, callOnGUI);
                Pass(NewEvent(EventType.MouseUp, click.Value), receivers, callOnGUI);
                GUIUtility.hotControl = 0;
            }
            if (key.HasValue)
            {
                var e = NewEvent(EventType.KeyDown, click ?? MouseGui());
                e.keyCode = key.Value; e.character = CharOf(key.Value);
                Pass(e, receivers, callOnGUI);
            }
            Pass(NewEvent(EventType.Repaint, MouseGui()), receivers, callOnGUI);
            click = null; key = null;
            Event.current = null;
        }

        static Vector2 MouseGui() { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }

        static Event NewEvent(EventType type, Vector2 point)
        {
            var e = new Event { type = type, rawType = type, screenPosition = point };
            if (type == EventType.MouseDown || type == EventType.MouseUp) e.clickCount = 1;
            return e;
        }

        static char CharOf(KeyCode k)
        {
            var n = k.ToString();
            if (n.Length == 1) return char.ToLowerInvariant(n[0]);
            if ((n.StartsWith("Alpha") && n.Length == 6) || (n.StartsWith("Keypad") && n.Length == 7 && char.IsDigit(n[6]))) return n[n.Length - 1];
            return n == "Space" ? ' ' : '\0';
        }

        // Each receiver starts with Unity's fresh GUI state; an input event stops at the first receiver that uses it.
        static void Pass(Event e, MonoBehaviour[] receivers, Action<MonoBehaviour> callOnGUI)
        {
            controls.Clear();
            for (int i = 0; i < receivers.Length; i++)
            {
                Event.current = e;
                ownerIndex = i; counter = 0; owner = receivers[i].GetType().Name;
                groups.Clear(); offset = Vector2.zero; clip = unclipped;
                GUI.ResetState();
                callOnGUI(receivers[i]);
                if (e.type == EventType.Used) break;
            }
            groups.Clear(); offset = Vector2.zero; clip = unclipped;
        }

        internal static int NextId() { return ownerIndex * 100000 + ++counter; }

        internal static Rect ToScreen(Rect local) { return new Rect(local.x + offset.x, local.y + offset.y, local.width, local.height); }

        internal static bool Hit(Rect local)
        {
            var e = Event.current;
            return e != null && ToScreen(local).Contains(e.screenPosition) && clip.Contains(e.screenPosition);
        }

        internal static void Record(string kind, Rect local, GUIContent content, GUIStyle style)
        {
            string text = content == null ? "" : content.text ?? "";
            var image = content == null ? null : content.image;
            if (image != null) text = "[image " + image.name + "]" + (text.Length > 0 ? " \"" + text + "\"" : "");
            else text = "\"" + text + "\"";
            controls.Add(new Control { Owner = owner, Kind = kind, Rect = ToScreen(local), Text = text, Style = style == null ? "" : style.name, Enabled = GUI.enabled });
        }

        internal static void PushGroup(Rect local)
        {
            groups.Push(new KeyValuePair<Vector2, Rect>(offset, clip));
            var s = ToScreen(local);
            offset = s.position;
            clip = Rect.MinMaxRect(Mathf.Max(clip.xMin, s.xMin), Mathf.Max(clip.yMin, s.yMin), Mathf.Min(clip.xMax, s.xMax), Mathf.Min(clip.yMax, s.yMax));
        }

        internal static void PopGroup()
        {
            if (groups.Count == 0) return;
            var g = groups.Pop();
            offset = g.Key; clip = g.Value;
        }

        static string N(float v) { return v.ToString("0.#", CultureInfo.InvariantCulture); }

        public static IEnumerable<string> Describe()
        {
            return controls.Select(c => c.Owner + " " + c.Kind + " (" + N(c.Rect.x) + ", " + N(c.Rect.y) + ", " + N(c.Rect.width) + ", " + N(c.Rect.height) + ") "
                + c.Text + (c.Style.Length > 0 ? " style \"" + c.Style + "\"" : "") + (c.Enabled ? "" : " disabled")).ToList();
        }
    }
}
