// Stand-in for UnityEngine.Sprite (Unity's engine is not available here): a rectangle of a texture with a pivot.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { name = ""; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                return new Bounds(new Vector3(rect.width * 0.5f - pivot.x, rect.height * 0.5f - pivot.y, 0f) / pixelsPerUnit, size);
            }
        }
    }
}
