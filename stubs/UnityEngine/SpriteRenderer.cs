// Stand-in for UnityEngine (outside code): draws a 2D sprite; it keeps its sprite and tint and
// draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
