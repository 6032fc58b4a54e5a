// Stand-in for the Unity engine's UnityEngine.EventSystems: the scene's EventSystem answers the host's pointer-over-UI state; the host delivers pointer events through the handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        // The active EventSystem in the scene.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null || !s_Current.isActiveAndEnabled) s_Current = FindObjectOfType<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        public BaseInputModule currentInputModule
        {
            get
            {
                foreach (var m in GetComponents<BaseInputModule>()) if (m.isActiveAndEnabled) return m;
                return null;
            }
        }

        public bool IsPointerOverGameObject() => EngineHost.pointerOverUI;
        /// <summary>
        /// The pointerId is ignored: every id gets the host's single over-UI flag, whereas Unity
        /// asks the current input module about that particular pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.pointerOverUI;
    }

    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition => Input.mousePosition;
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        BaseInput m_Input;

        // The BaseInput on this object, added when missing.
        public BaseInput input
        {
            get
            {
                if (m_Input == null) m_Input = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>();
                return m_Input;
            }
        }
    }

    /// <summary>
    /// Empty here, so it reads no input and sends no events, whereas Unity's module processes
    /// mouse, touch and navigation input every frame.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule { }

    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule => m_EventSystem.currentInputModule;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerPress { get; set; }
    }
}
