// Stand-in for the Unity engine: the UI (Canvas, CanvasGroup, UnityEngine.UI, UnityEvent). Nothing
// is drawn or laid out; components hold what the scripts set and read, and a Button, Toggle or
// Slider calls its listeners when the host clicks it or a script changes its value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time; as in Unity, Instantiate does not copy them.</summary>
    [Serializable]
    public class UnityEvent
    {
        /// <summary>The listeners set in the editor (here: in an asset's JSON).</summary>
        public List<PersistentCall> calls = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (PersistentCall c in calls.ToArray()) c.Invoke(null);
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall c in calls.ToArray()) c.Invoke(arg0);
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }

    /// <summary>A listener set in the editor: "Component.Method" on the target object, with a fixed
    /// argument (parsed to the method's parameter) or else the event's own.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(object eventArg)
        {
            string[] parts = method.Split('.');
            object receiver = target is GameObject go
                ? go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]) : target;
            if (receiver == null) { Debug.LogError($"No {parts[0]} on {target} for {method}"); return; }
            MethodInfo[] named = receiver.GetType().GetMethods().Where(x => x.Name == parts[1] && x.GetParameters().Length <= 1).ToArray();
            MethodInfo m = named.FirstOrDefault(x => x.GetParameters().Length == 1 && (argument != null || eventArg != null))
                ?? named.First(x => x.GetParameters().Length == 0);
            ParameterInfo[] ps = m.GetParameters();
            object arg = ps.Length == 0 ? null : argument == null ? eventArg
                : ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, argument)
                : Convert.ChangeType(argument, ps[0].ParameterType, CultureInfo.InvariantCulture);
            try { m.Invoke(receiver, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public partial class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Unity's setter clamps fillAmount to 0..1; this plain field keeps any value it is given.
        /// </summary>
        public float fillAmount = 1f;
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable = true;
        internal bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) onClick.Invoke();
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        /// <summary>
        /// A plain field here: in Unity, setting group registers the toggle, and if the toggle is
        /// on, turns the group's other toggles off; assigning it here does neither.
        /// </summary>
        public ToggleGroup group;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // in a group one toggle stays on, and turning one on turns the others off
                if (group != null && group.isActiveAndEnabled && isActiveAndEnabled
                    && (m_IsOn || !group.AnyTogglesOn() && !group.allowSwitchOff))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) isOn = !isOn;
        }
    }

    public partial class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        IEnumerable<Toggle> Toggles => FindObjectsOfType<Toggle>().Where(t => t.group == this);
        public bool AnyTogglesOn() => Toggles.Any(t => t.isOn);
        public void NotifyToggleOn(Toggle toggle)
        {
            // Unity throws when the toggle is not in this group; this stub skips that check and
            // turns off every other toggle of the group.
            foreach (Toggle other in Toggles) if (other != toggle) other.isOn = false;
        }
    }

    public partial class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Plain fields here: in Unity, changing minValue or maxValue re-clamps value and can fire
        /// onValueChanged, while here value keeps what it held until it is next set.
        /// </summary>
        public float minValue, maxValue = 1f;
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public partial class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public partial class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }
}
