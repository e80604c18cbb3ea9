// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): Graphic, Image, Text and
// Button with an onClick event the host can invoke by the button's object name.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
        internal void CopyFrom(UnityEvent other) { calls = new List<UnityAction>(other.calls); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void Cloned(Component original)
        {
            onClick = new ButtonClickedEvent();
            onClick.CopyFrom(((Button)original).onClick);
        }
    }
}
