// Stand-in for Unity's UnityEngine.EventSystems: the EventSystem (with the work of its standalone
// input module folded in), UIBehaviour, pointer event data, raycast results and the pointer handler
// interfaces. The raycast is the graphic raycaster's: active Graphics with raycastTarget under an
// active Canvas, whose CanvasGroups all block raycasts, that contain the point (UIHost does the
// walking). Each frame the current EventSystem turns a mouse/touch press from Input into
// pointer down / up / click events on the topmost UI object under it, as the input module does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentInputModule = eventSystem;
        }

        // The stand-in's EventSystem is also its input module.
        public EventSystem currentInputModule { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; } = InputButton.Left;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
        public int depth;
        public int sortingOrder;
        public bool isValid => gameObject != null;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private GameObject pressHit;
        private GameObject clickCandidate;

        private void OnEnable()
        {
            if (current == null)
                current = this;
        }

        private void OnDisable()
        {
            if (current == this)
                current = null;
        }

        private void OnDestroy()
        {
            if (current == this)
                current = null;
        }

        // True when the pointer lies over a UI raycast target. Mouse and the first touch follow the
        // same press, so the mouse position answers for every pointer id.
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return UIHost.TopAt(PointerPosition(pointerId)) != null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            int depth = 0;
            foreach (Graphic g in UIHost.HitsAt(eventData.position))
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    screenPosition = eventData.position,
                    depth = depth++,
                    sortingOrder = UIHost.SortingOrderOf(g.gameObject),
                });
            }
        }

        private static Vector2 PointerPosition(int pointerId)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.fingerId == pointerId)
                    return t.position;
            }
            Vector3 m = Input.mousePosition;
            return new Vector2(m.x, m.y);
        }

        // The input module's part: press, release and click on the object under the pointer.
        private void Update()
        {
            if (current != this)
                return;
            Vector3 m = Input.mousePosition;
            Vector2 pos = new Vector2(m.x, m.y);
            if (Input.GetMouseButtonDown(0))
            {
                PointerEventData data = new PointerEventData(this) { position = pos, pressPosition = pos };
                pressHit = UIHost.TopAt(pos);
                clickCandidate = null;
                if (pressHit != null)
                {
                    clickCandidate = UIHost.HandlerOf<IPointerClickHandler>(pressHit);
                    UIHost.ExecuteHierarchy<IPointerDownHandler>(pressHit, h => h.OnPointerDown(data));
                }
            }
            if (Input.GetMouseButtonUp(0) && pressHit != null)
            {
                PointerEventData data = new PointerEventData(this) { position = pos };
                GameObject down = pressHit;
                GameObject candidate = clickCandidate;
                pressHit = null;
                clickCandidate = null;
                UIHost.ExecuteHierarchy<IPointerUpHandler>(down, h => h.OnPointerUp(data));
                GameObject releaseHit = UIHost.TopAt(pos);
                if (candidate != null && releaseHit != null && UIHost.HandlerOf<IPointerClickHandler>(releaseHit) == candidate)
                    UIHost.ExecuteHierarchy<IPointerClickHandler>(candidate, h => h.OnPointerClick(data));
            }
        }
    }
}
