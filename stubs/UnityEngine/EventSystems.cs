// Stand-in for the Unity engine (not Unity): UnityEngine.EventSystems, the selected object and
// whether the host's current touch is over the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; set; }

        public bool IsPointerOverGameObject() => Input.overUI;

        public bool IsPointerOverGameObject(int pointerId) => Input.overUI;
    }
}
