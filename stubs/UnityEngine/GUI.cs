// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// The immediate-mode GUI, driven by the player instead of a mouse. Each frame records what
    /// OnGUI drew (<see cref="Drawn"/>). <see cref="Press"/> makes the next Button with that label
    /// return true (or the next Toggle flip); <see cref="SetSlider"/> makes the Nth HorizontalSlider
    /// of the next frame return a value.
    /// </summary>
    public static class GUI
    {
        private static readonly List<string> s_Drawn = new List<string>();
        private static readonly HashSet<string> s_PendingPresses = new HashSet<string>();
        private static readonly Dictionary<int, float> s_PendingSliders = new Dictionary<int, float>();
        private static int s_SliderCount;

        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// What the last frame's OnGUI drew, in order: "button LABEL", "toggle LABEL on|off",
        /// "slider N VALUE (MIN..MAX)" (N from 1), "label TEXT", "texture [NAME] alpha A".
        /// </summary>
        public static IReadOnlyList<string> Drawn { get { return s_Drawn; } }

        /// <summary>The next GUI.Button(label) returns true, the next GUI.Toggle(label) flips.</summary>
        public static void Press(string label)
        {
            s_PendingPresses.Add(label);
        }

        /// <summary>The index-th HorizontalSlider (counted from 1) of the next frame returns value, clamped to its range.</summary>
        public static void SetSlider(int index, float value)
        {
            s_PendingSliders[index] = value;
        }

        /// <summary>Called by the frame loop before OnGUI: forgets the last frame's drawing.</summary>
        internal static void BeginFrame()
        {
            s_Drawn.Clear();
            s_SliderCount = 0;
        }

        /// <summary>Clears everything, pending presses and sliders included (for tests).</summary>
        public static void Reset()
        {
            s_Drawn.Clear();
            s_PendingPresses.Clear();
            s_PendingSliders.Clear();
            s_SliderCount = 0;
            color = Color.white;
        }

        public static bool Button(Rect position, string text)
        {
            s_Drawn.Add("button " + text);
            return s_PendingPresses.Remove(text ?? "");
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (s_PendingPresses.Remove(text ?? "")) value = !value;
            s_Drawn.Add("toggle " + text + (value ? " on" : " off"));
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            int index = ++s_SliderCount;
            float pending;
            if (s_PendingSliders.TryGetValue(index, out pending))
            {
                s_PendingSliders.Remove(index);
                float min = System.Math.Min(leftValue, rightValue);
                float max = System.Math.Max(leftValue, rightValue);
                value = pending < min ? min : (pending > max ? max : pending);
            }
            s_Drawn.Add("slider " + index + " " + Format(value) + " (" + Format(leftValue) + ".." + Format(rightValue) + ")");
            return value;
        }

        public static void Label(Rect position, string text)
        {
            s_Drawn.Add("label " + text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            string name = object.ReferenceEquals(image, null) ? "" : image.name;
            s_Drawn.Add("texture " + (string.IsNullOrEmpty(name) ? "" : name + " ") + "alpha " + Format(color.a));
        }

        private static string Format(float f)
        {
            return f.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
