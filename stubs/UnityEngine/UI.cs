// Stand-in for the Unity engine: UI graphics, the graphic raycaster and pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        // The stand-in's own: where the graphic lies on the screen, in pixels.
        public Rect screenRect;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class GraphicRaycaster : Behaviour
    {
        // The active graphics under this canvas whose screen rectangle holds the pointer.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) =>
            resultAppendList.AddRange(GetComponentsInChildren<Graphic>()
                .Where(g => g.enabled && g.screenRect.Contains(eventData.position))
                .Select(g => new RaycastResult { gameObject = g.gameObject }));
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
