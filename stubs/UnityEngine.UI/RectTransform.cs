// Stand-in for Unity's RectTransform, Canvas and CanvasGroup (Unity's engine is not available here): the rect follows from anchors, pivot and size as in Unity.
using System.Globalization;

namespace UnityEngine
{
    public class RectTransform : Transform
    {

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }

        // A root canvas covers the screen; other rects stretch with their parent rect between their anchors.
        Rect ParentRect
        {
            get
            {
                if (parent is RectTransform p) return p.rect;
                return Rect.zero;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size;
                if (!(parent is RectTransform) && GetComponent<Canvas>() != null) size = new Vector2(Screen.width, Screen.height);
                else size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 AnchorReference
        {
            get { var r = ParentRect; return r.min + Vector2.Scale(r.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot)); }
        }
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set { var a = AnchorReference; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f); corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f); corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal override string Shown()
        {
            var r = rect;
            return "anchored " + anchoredPosition + " size (" + F(r.width) + ", " + F(r.height) + ")";
        }
        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
        internal override string Shown()
        {
            return "alpha " + alpha.ToString("0.###", CultureInfo.InvariantCulture) + (interactable ? "" : ", not interactable") + (blocksRaycasts ? "" : ", no raycasts");
        }
    }
}
