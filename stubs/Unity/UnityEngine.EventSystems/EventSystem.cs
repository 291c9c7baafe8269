// Stand-in for Unity's EventSystem: the current one (last enabled) and UI raycasts (no UI geometry here: no hits).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>The selected UI object (null when nothing is selected).</summary>
        public GameObject currentSelectedGameObject { get; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
                current = null;
        }

        /// <summary>Fills results with the UI objects under the pointer; nothing is laid out, so it stays empty.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
