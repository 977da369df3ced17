// Stand-in for Unity's UI, event system and UnityEvent (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): components keep their state; nothing is drawn. The host presses buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Persistent listeners are what the editor stores: a target object, a method name
    /// and an optional argument. They are cloned with the object; runtime listeners are not.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object Target;
            public string Method;
            public object Argument;
            public bool HasArgument;
            public UnityEventCallState State = UnityEventCallState.RuntimeOnly;
        }

        List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName)
        {
            calls.Add(new PersistentCall { Target = target, Method = methodName });
        }

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            calls.Add(new PersistentCall { Target = target, Method = methodName, Argument = argument, HasArgument = true });
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state) { calls[index].State = state; }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.calls = calls.Select(c => new PersistentCall { Target = remap(c.Target), Method = c.Method, Argument = c.Argument, HasArgument = c.HasArgument, State = c.State }).ToList();
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in calls.ToList())
            {
                if (call.State == UnityEventCallState.Off || !call.Target) continue;
                object[] args = call.HasArgument ? new[] { call.Argument } : dynamicArgs;
                MethodInfo method = call.Target.GetType()
                    .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == call.Method)
                    .OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1)
                    .FirstOrDefault();
                if (method == null) continue;
                ParameterInfo[] ps = method.GetParameters();
                object[] callArgs = ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
                try { method.Invoke(call.Target, callArgs); }
                catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in listeners.ToList()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in listeners.ToList()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;

        public static EventSystem current
        {
            get { return currentSystem ? currentSystem : currentSystem = FindObjectOfType<EventSystem>(); }
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        /// <summary>
        /// Does nothing here, while Unity resizes the image's RectTransform to the sprite's own
        /// pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>Turning one on turns the others of its group off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // allowSwitchOff is never read, so a grouped toggle can be switched off even when
                // it is the last one on; Unity's Toggle refuses that while allowSwitchOff is
                // false.
                if (value && group)
                    foreach (Toggle other in Engine.All<Toggle>())
                        if (other != this && other.group == group) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0, 1); } }

        // Dragging is never simulated, so both do nothing; while disabled Unity's guard does the same.
        public void OnDrag(PointerEventData eventData) { }
        public void OnPointerEnter(PointerEventData eventData) { }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }
}
