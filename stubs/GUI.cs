// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI.Label records its text, GUI.Button
// records its caption and returns true in the frame the host clicks that caption.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records label texts and button captions each frame instead of drawing them, ignoring
    /// position and style, while Unity draws them and takes a Button click from pointer input.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>(), buttons = new List<string>();
        internal static readonly List<string> shownLabels = new List<string>(), shownButtons = new List<string>();
        internal static string pendingClick;
        internal static bool clickTaken;

        public static void Label(Rect position, string text) => labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);

        public static bool Button(Rect position, string text)
        {
            buttons.Add(text);
            if (clickTaken || text != pendingClick)
                return false;
            clickTaken = true;
            return true;
        }

        internal static void BeginFrame()
        {
            labels.Clear();
            buttons.Clear();
            clickTaken = false;
        }

        internal static void EndFrame()
        {
            shownLabels.Clear();
            shownLabels.AddRange(labels);
            shownButtons.Clear();
            shownButtons.AddRange(buttons);
            pendingClick = null;
        }
    }
}
