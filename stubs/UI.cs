// Stand-in for Unity UI (UnityEngine.UI) and TextMeshPro (TMPro): graphics that keep their values,
// Button with onClick, Slider and Scrollbar, and the CanvasGroup that an animator fades. Nothing is
// drawn; the host prints what is active and not under a faded group.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        private float sliderValue;

        public float minValue = 0f;
        public float maxValue = 1f;

        public float value
        {
            get { return sliderValue; }
            // Changing minValue or maxValue afterwards leaves the stored value as it is, unlike
            // Unity's Slider, whose limit setters clamp the value again; no onValueChanged event
            // is raised here either.
            set { sliderValue = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Scrollbar : Selectable
    {
        private float scrollValue;

        public float value
        {
            get { return scrollValue; }
            set { scrollValue = Mathf.Clamp01(value); }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private System.Collections.Generic.List<UnityAction> listeners = new System.Collections.Generic.List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
                listener();
        }

        /// <summary>For Instantiate: the same listeners, bound to the clones of their targets.</summary>
        internal UnityEvent Copy(System.Func<object, object> remap)
        {
            var copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            foreach (UnityAction listener in listeners)
            {
                object target = remap(listener.Target);
                copy.listeners.Add(target == listener.Target ? listener : (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, listener.Method));
            }
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects are destroyed and the scene is built again.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// There are no members here, unlike Unity IAP, which lists reasons such as
    /// PurchasingUnavailable; PurchaseFailureReason likewise keeps only PaymentDeclined of its many
    /// values.
    /// </summary>
    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { PaymentDeclined }
}
