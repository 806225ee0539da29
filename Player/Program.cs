// The host example: plays Unity's part for the project's programs. It builds a start view, runs the frame loop and reads
// typed commands from standard input, one a line (see README); the log goes to standard output.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Player <start view> [Type.member=value ...]");
            return 2;
        }
        Views.LoadScene(args[0], args.Skip(1));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (words[0] == "quit") break;
                Run(words);
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames": PlayerLoop.Frames(int.Parse(w[1])); break;
            case "tree": Console.Write(PlayerLoop.Tree(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null)); break;
            case "press":
                var point = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
                GUIHost.Click(point);
                Input.Press(KeyCode.Mouse0);
                PlayerLoop.Frame();
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                Input.Press(key);
                GUIHost.Key(key);
                PlayerLoop.Frame();
                break;
            case "click":
                var target = Find(string.Join(" ", w.Skip(1)));
                foreach (var handler in target.GetComponents<IPointerClickHandler>())
                    handler.OnPointerClick(new PointerEventData(EventSystem.current));
                target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                PlayerLoop.Frame();
                break;
            case "type":
                string text;
                var field = Find(w, out text).GetComponent<InputField>();
                field.text = text ?? "";
                field.onEndEdit.Invoke(field.text);
                PlayerLoop.Frame();
                break;
            case "send":
                string message;
                var receiver = Find(w, out message);
                var parts = message.Split(new[] { ' ' }, 2);
                receiver.SendMessage(parts[0], parts.Length > 1 ? parts[1] : null, SendMessageOptions.RequireReceiver);
                break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }

    // The longest run of words that names an object (names may hold spaces); the rest of the line after it.
    static GameObject Find(string[] w, out string rest)
    {
        var words = string.Join(" ", w.Skip(1)).Split(' ');
        for (int n = words.Length; n > 0; n--)
        {
            var go = PlayerLoop.FindPath(string.Join(" ", words.Take(n)), true);
            rest = n < words.Length ? string.Join(" ", words.Skip(n)) : null;
            if (go != null) return go;
        }
        throw new ArgumentException("no object " + words[0]);
    }

    static GameObject Find(string path)
    {
        return PlayerLoop.FindPath(path, true) ?? throw new ArgumentException("no object " + path);
    }
}
