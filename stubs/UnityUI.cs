// Stand-in for Unity's UI (UnityEngine.UI): buttons with click listeners, texts, input fields and
// images. Only the members that the scripts and the example use.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) { listeners.Add(a); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap: the listeners run if the button is active and interactable.</summary>
        public void click()
        {
            if (gameObject.activeInHierarchy && enabled && interactable) onClick.Invoke();
        }
    }

    /// <summary>The text is also shown in textComponent, as the field's own label.</summary>
    public class InputField : Selectable
    {
        public Text textComponent;
        string value = "";
        public string text
        {
            get { return value; }
            set
            {
                this.value = value ?? "";
                if (textComponent != null) textComponent.text = this.value;
            }
        }
    }
}
