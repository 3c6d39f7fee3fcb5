// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A vertex of a UI mesh; the game only names the type.</summary>
    public struct UIVertex
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>A uGUI element that would be drawn: colour and material, no mesh.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        private static Material s_DefaultGraphicMaterial;
        private Material m_Material;

        /// <summary>The material used by every Graphic that has none of its own (one shared instance).</summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (object.ReferenceEquals(s_DefaultGraphicMaterial, null))
                    s_DefaultGraphicMaterial = new Material("Default UI Material");
                return s_DefaultGraphicMaterial;
            }
        }

        public Color color { get; set; } = Color.white;

        /// <summary>The material set on this Graphic, else the shared default one.</summary>
        public Material material
        {
            get { return object.ReferenceEquals(m_Material, null) ? defaultGraphicMaterial : m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        /// <summary>Would fill the vertex list of the element's mesh; nothing is drawn here.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>A button: its onClick is invoked by the player's click (the EventSystem's part).</summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public bool interactable { get; set; } = true;
    }

    /// <summary>A one-line text field. The player types into it with <see cref="Type"/>.</summary>
    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public enum CharacterValidation
        {
            None,
            Alphanumeric,
        }

        private string m_Text = "";

        /// <summary>The text. Text set by code is stored as it is.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public CharacterValidation characterValidation { get; set; } = CharacterValidation.None;

        public void DeactivateInputField()
        {
        }

        /// <summary>
        /// The player's typing: replaces the text with <paramref name="s"/>, keeping only the
        /// characters the validation allows (as Unity checks them one by one while typing), then
        /// ends the edit: onEndEdit is invoked with the text.
        /// </summary>
        public void Type(string s)
        {
            StringBuilder typed = new StringBuilder();
            foreach (char ch in s ?? "")
            {
                char c = Validate(ch);
                if (c != '\0') typed.Append(c);
            }
            m_Text = typed.ToString();
            if (onEndEdit != null) onEndEdit.Invoke(m_Text);
        }

        // Unity's rules for a typed character; '\0' rejects it.
        private char Validate(char ch)
        {
            switch (characterValidation)
            {
                case CharacterValidation.None:
                    return ch == '\n' || ch == '\r' ? '\0' : ch;
                case CharacterValidation.Alphanumeric:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    return '\0';
                default:
                    return ch;
            }
        }
    }
}
