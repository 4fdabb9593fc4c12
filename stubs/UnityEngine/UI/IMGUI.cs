// Stand-in for Unity's immediate-mode GUI as FPSDisplay2 uses it (GUI.Label with a GUIStyle,
// TextAnchor, RectOffset, GUIStyleState). Nothing is drawn: the stand-in has no display, so a label
// is only kept as the last text drawn (GUI.lastLabel).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static string lastLabel { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            lastLabel = text;
        }
    }
}
