// Stand-in for the Unity engine's UI components (UnityEngine.UI): only the members the game calls.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }

    public class Image : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class ScrollRect : Component
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
