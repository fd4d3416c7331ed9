// Stand-in for the engine's events and UI: UnityEngine.Events (UnityEvent with 0 to 3 arguments),
// UnityEngine.EventSystems (EventSystem with its pointer input and 2D raycast, PointerEventData, the
// IPointer*Handler interfaces) and UnityEngine.UI (Graphic, Image, Selectable, Button honouring its
// parent CanvasGroups, CanvasScaler), plus CanvasGroup.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);
    public delegate void UnityAction<T0, T1>(T0 _arg0, T1 _arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 _arg0, T1 _arg1, T2 _arg2);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// This stub keeps only listeners added from code. Unity also calls persistent listeners
        /// set up in the inspector.
        /// </summary>
        protected readonly List<Delegate> listeners = new List<Delegate>();
        protected void invoke(Action<Delegate> _call) => listeners.ToList().ForEach(_call);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction _call) => listeners.Add(_call);
        public void Invoke() => invoke(_d => ((UnityAction)_d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> _call) => listeners.Add(_call);
        public void Invoke(T0 _arg0) => invoke(_d => ((UnityAction<T0>)_d)(_arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> _call) => listeners.Add(_call);
        public void Invoke(T0 _arg0, T1 _arg1) => invoke(_d => ((UnityAction<T0, T1>)_d)(_arg0, _arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> _call) => listeners.Add(_call);
        public void Invoke(T0 _arg0, T1 _arg1, T2 _arg2) => invoke(_d => ((UnityAction<T0, T1, T2>)_d)(_arg0, _arg1, _arg2));
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem _event_system) => currentInputModule = _event_system;
        internal EventSystem currentInputModule;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem _event_system) : base(_event_system) { }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public override string ToString() => $"{button} at {position}";
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance { get; set; }
        public int sortingLayer { get; set; }
        public int sortingOrder { get; set; }
    }

    /// <summary>
    /// Also plays the input module's part: the host moves, presses and releases the pointer, and
    /// the events go to what the raycast finds under it (objects with an enabled Collider2D).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private Vector2 pointer_position;
        private GameObject hovered;
        private readonly Dictionary<PointerEventData.InputButton, (GameObject press, GameObject click)> pressed = new Dictionary<PointerEventData.InputButton, (GameObject, GameObject)>();

        private void OnEnable()
        {
            if (current == null) current = this;
        }

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// The pointer id is ignored here, and the test is a fresh raycast at the last moved-to
        /// position. Unity checks the input module's stored data for that pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int _pointer_id) => raycast(pointer_position).Count > 0;

        public void RaycastAll(PointerEventData _event_data, List<RaycastResult> _results)
        {
            _results.Clear();
            _results.AddRange(raycast(_event_data.position));
        }

        /// <summary>Hits of the 2D physics raycaster, topmost first.</summary>
        private List<RaycastResult> raycast(Vector2 _screen)
        {
            // Only enabled Collider2D objects seen through Camera.main are hit here. UI Graphics
            // on a canvas, which Unity's GraphicRaycaster would find, are never returned.
            Camera camera = Camera.main;
            if (camera == null) return new List<RaycastResult>();
            Vector3 world = camera.ScreenToWorldPoint(new Vector3(_screen.x, _screen.y, 0));
            var hits = new List<(RaycastResult hit, int index)>();
            int index = 0;
            foreach (GameObject go in Engine.scene_objects())
            {
                index++;
                if (!go.activeInHierarchy || !go.GetComponents<Collider2D>().Any(_c => _c.enabled && _c.OverlapPoint(world))) continue;
                (int layer, int order) = sortingOf(go);
                hits.Add((new RaycastResult { gameObject = go, sortingLayer = layer, sortingOrder = order, distance = go.transform.position.z - camera.transform.position.z }, index));
            }
            return hits.OrderByDescending(_h => _h.hit.sortingLayer).ThenByDescending(_h => _h.hit.sortingOrder)
                       .ThenBy(_h => _h.hit.distance).ThenByDescending(_h => _h.index).Select(_h => _h.hit).ToList();
        }

        private static (int, int) sortingOf(GameObject _go)
        {
            for (Transform t = _go.transform; t != null; t = t.parent)
            {
                SortingGroup group = t.GetComponent<SortingGroup>();
                if (group != null && group.enabled) return (SortingLayer.GetLayerValueFromName(group.sortingLayerName), group.sortingOrder);
            }
            SpriteRenderer r = _go.GetComponent<SpriteRenderer>();
            return r == null ? (0, 0) : (SortingLayer.GetLayerValueFromName(r.sortingLayerName), r.sortingOrder);
        }

        private GameObject topHit() => raycast(pointer_position).Select(_h => _h.gameObject).FirstOrDefault();

        private static GameObject handlerOf<T>(GameObject _go)
        {
            for (Transform t = _go == null ? null : _go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Length > 0) return t.gameObject;
            return null;
        }

        private PointerEventData eventData(PointerEventData.InputButton _button) => new PointerEventData(this) { position = pointer_position, button = _button };

        private static void execute<T>(GameObject _target, PointerEventData _data, Action<T, PointerEventData> _call)
        {
            if (_target == null || !_target.activeInHierarchy) return;
            foreach (T handler in _target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { _call(handler, _data); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>The pointer moved to a screen position: enter and exit events follow.</summary>
        public void movePointer(Vector2 _screen)
        {
            pointer_position = _screen;
            // Enter and exit go to a single object each in this stub, while Unity sends them along
            // the hovered object's parent chain up to the ancestor shared with the previous one.
            GameObject now = handlerOf<IPointerEnterHandler>(topHit()) ?? handlerOf<IPointerExitHandler>(topHit());
            if (now == hovered) return;
            GameObject before = hovered;
            hovered = now;
            execute<IPointerExitHandler>(before, eventData(PointerEventData.InputButton.Left), (_h, _d) => _h.OnPointerExit(_d));
            execute<IPointerEnterHandler>(now, eventData(PointerEventData.InputButton.Left), (_h, _d) => _h.OnPointerEnter(_d));
        }

        /// <summary>A pointer button went down over what lies under the pointer.</summary>
        public void pressPointer(PointerEventData.InputButton _button)
        {
            movePointer(pointer_position);
            GameObject top = topHit();
            GameObject press = handlerOf<IPointerDownHandler>(top);
            pressed[_button] = (press, handlerOf<IPointerClickHandler>(top));
            execute<IPointerDownHandler>(press, eventData(_button), (_h, _d) => _h.OnPointerDown(_d));
        }

        /// <summary>A pointer button came up: the pressed object gets the up event, and a click if still under the pointer.</summary>
        public void releasePointer(PointerEventData.InputButton _button)
        {
            if (!pressed.TryGetValue(_button, out var targets)) return;
            pressed.Remove(_button);
            execute<IPointerUpHandler>(targets.press, eventData(_button), (_h, _d) => _h.OnPointerUp(_d));
            if (targets.click != null && handlerOf<IPointerClickHandler>(topHit()) == targets.click)
                execute<IPointerClickHandler>(targets.click, eventData(_button), (_h, _d) => _h.OnPointerClick(_d));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Its own flag, and every CanvasGroup above it up to one that ignores its parents.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                    stop |= group.enabled && group.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// The value is only stored and no canvas is scaled here, while Unity's CanvasScaler
        /// resizes the canvas to fit the screen.
        /// </summary>
        public float matchWidthOrHeight { get; set; }
    }
}
