// Stand-in for the Unity engine: UnityEngine.EventSystems. There is no screen to hit: the host
// says which UI object the pointer is over (Enter/Exit) and clicks objects by name; the pointer
// handlers are called on the object, or on its nearest parent that has one, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public partial class UIBehaviour : MonoBehaviour { }

    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public partial class EventSystem : UIBehaviour
    {
        static EventSystem shared;
        readonly List<GameObject> hovered = new List<GameObject>();

        /// <summary>The live EventSystem; one is made (and kept across scenes) when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (shared != null && shared.isActiveAndEnabled) return shared;
                shared = FindObjectOfType<EventSystem>();
                if (shared == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    shared = go.AddComponent<EventSystem>();
                }
                return shared;
            }
        }

        /// <summary>The objects the pointer is over (as the host has said), the last entered first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject g in Enumerable.Reverse(hovered))
                if (g != null && g.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = g });
        }

        // The host's pointer: enter, exit and click a UI object.
        public static void PointerEnter(GameObject target)
        {
            EventSystem es = current;
            es.hovered.Remove(target);
            es.hovered.Add(target);
            Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(es.Data(target, PointerEventData.InputButton.Left)));
        }

        public static void PointerExit(GameObject target)
        {
            EventSystem es = current;
            es.hovered.Remove(target);
            Execute<IPointerExitHandler>(target, h => h.OnPointerExit(es.Data(target, PointerEventData.InputButton.Left)));
        }

        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            EventSystem es = current;
            PointerEventData data = es.Data(target, button);
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        PointerEventData Data(GameObject target, PointerEventData.InputButton button) => new PointerEventData(this)
        {
            button = button, position = Input.mousePosition, pointerCurrentRaycast = new RaycastResult { gameObject = target },
        };

        static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) call(h);
                return;
            }
        }
    }

    /// <summary>Only its nested types are used (through "using static").</summary>
    public partial class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
    }
}
