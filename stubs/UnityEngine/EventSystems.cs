// Stand-in for Unity's UnityEngine.EventSystems: EventSystem (current, the selected object),
// PointerEventData and IPointerDownHandler. No pointer input is raycast here.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The event system enabled last.</summary>
        public static EventSystem current { get; set; }

        GameObject m_Selected;

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        /// <summary>Selecting another object (or null) takes the focus from an input field.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            m_Selected = selected;
            if (InputField.focused != null && InputField.focused.gameObject != selected) InputField.focused = null;
        }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
