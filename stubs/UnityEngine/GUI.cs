// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI with nothing drawn. The host
// presses a button, toggle or selection-grid entry by its text or a point, and types into the text
// field drawn after a given label (FrameInput); the N-th control with that text or label in the
// frame's drawing order takes it (FrameInput.index), and a point goes to the first control it fits.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public Texture image;
        public GUIContent(Texture image) { this.image = image; }
    }

    public class GUI
    {
        static FrameInput frame = new FrameInput();
        static bool taken, typed;
        static int pressed, labelled;
        static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        static string lastLabel;

        public static Color backgroundColor { get; set; }

        internal static void Set(FrameInput input)
        {
            frame = input;
            taken = typed = false;
            pressed = labelled = 0;
            offsets.Clear();
            lastLabel = null;
        }

        internal static bool Pressed(string text, Rect? rect)
        {
            if (taken) return false;
            bool hit = frame.press != null && frame.press == text && ++pressed == frame.index;
            if (!hit && rect != null && frame.at != null)
            {
                var o = offsets.Count > 0 ? offsets.Peek() : new Vector2();
                var r = rect.Value;
                hit = new Rect(r.x + o.x, r.y + o.y, r.width, r.height).Contains(frame.at.Value);
            }
            taken = hit;
            return hit;
        }

        internal static string Typed(string text)
        {
            if (typed || frame.typeLabel == null || frame.typeLabel != lastLabel || labelled != frame.index) return text;
            typed = true;
            return frame.typeValue;
        }

        internal static void Labelled(string text)
        {
            lastLabel = text;
            if (text == frame.typeLabel) labelled++;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            offsets.Push(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (offsets.Count > 0) offsets.Pop();
        }

        public static void Label(Rect position, GUIContent content) { }

        public static bool Button(Rect position, string text) { return Pressed(text, position); }

        public static bool Toggle(Rect position, bool value, string text) { return Pressed(text, position) ? !value : value; }
    }

    public class GUILayout
    {
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }

        public static void Label(string text) { GUI.Labelled(text); }

        public static bool Button(string text) { return GUI.Pressed(text, null); }

        public static string TextField(string text) { return GUI.Typed(text); }

        public static int SelectionGrid(int selected, string[] texts, int xCount) { return Toolbar(selected, texts); }

        public static int Toolbar(int selected, string[] texts)
        {
            for (int i = 0; i < texts.Length; i++)
                if (GUI.Pressed(texts[i], null)) return i;
            return selected;
        }
    }
}
