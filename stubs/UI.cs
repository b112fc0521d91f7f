// Stand-in for Unity's UI, EventSystem and UnityEvent (not Unity): a click on a button that is not active, or whose
// Button is disabled, does nothing.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> llamadas = new List<UnityAction>();
        public void AddListener(UnityAction call) => llamadas.Add(call);
        public void Invoke() => llamadas.ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Outline : Behaviour { }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public EventSystem() { current = this; }

        // No UI is hit by the host's touches: they fall on the game.
        public bool IsPointerOverGameObject(int pointerId) => false;

        // For the host: a click, as the EventSystem gives it.
        public void Click(GameObject boton)
        {
            var button = boton?.GetComponent<Button>();
            if (button == null || !button.enabled || !boton.activeInHierarchy)
            {
                return;
            }
            currentSelectedGameObject = boton;
            button.onClick.Invoke();
        }
    }
}
