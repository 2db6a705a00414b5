// Stand-in for the Unity engine: UnityEngine.EventSystems. There is no screen to hit: the host
// calls the pointer handlers of the object it names and tells the EventSystem which UI objects the
// pointer is over (what RaycastAll finds).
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

        /// <summary>The host says when the pointer enters or leaves a UI object.</summary>
        public void SetPointerOver(GameObject target, bool over)
        {
            hovered.Remove(target);
            if (over) hovered.Add(target);
        }
    }

    /// <summary>Named by a "using static" only.</summary>
    public partial class EventTrigger : MonoBehaviour { }
}
