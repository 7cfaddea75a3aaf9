// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems and the
// CanvasGroup): graphics keep their colour and sprite or text, buttons keep their listeners, and
// the host's clicks go through EventSystem.Click, which reaches a button only when it is active
// and interactable.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Like Unity, a listener that throws is logged and the others still run.
        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                try
                {
                    listener();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class PointerEventData
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public static class EventSystem
    {
        // The host's click on an object: pointer down, pointer up, then the button's click when
        // it is active and interactable. Returns whether a button was clicked.
        public static bool Click(GameObject target)
        {
            if (!target.activeInHierarchy || Groups(target, g => !g.blocksRaycasts))
            {
                return false;
            }
            var data = new PointerEventData();
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
            Button button = target.GetComponent<Button>();
            if (button == null || !button.enabled || !button.IsInteractable())
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        // Whether a canvas group on the object or above it matches.
        internal static bool Groups(GameObject target, Func<CanvasGroup, bool> match)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && match(group))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private float canvasAlpha = 1f;

        public virtual Color color { get; set; } = Color.white;

        // Fades the canvas renderer's alpha, which multiplies the colour's; the stand-in sets it
        // at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasAlpha = alpha;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }

        public bool IsInteractable()
        {
            return interactable && !EventSystem.Groups(gameObject, g => !g.interactable);
        }
    }

    public class Button : Selectable
    {
        [NonSerialized] private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
