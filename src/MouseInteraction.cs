/*
 * Relays the four pointer events that the EventSystem sends to this object, passing the event data
 * on to UnityEvents assigned in the inspector. The handlers are virtual, so subclasses can call
 * the base version and then add their own routing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MouseInteraction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private UnityEvent<PointerEventData> on_pointer_down;
    [SerializeField]
    private UnityEvent<PointerEventData> on_pointer_up;
    [SerializeField]
    private UnityEvent<PointerEventData> on_pointer_enter;
    [SerializeField]
    private UnityEvent<PointerEventData> on_pointer_exit;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        on_pointer_down.Invoke(eventData);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        on_pointer_enter.Invoke(eventData);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        on_pointer_exit.Invoke(eventData);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        on_pointer_up.Invoke(eventData);
    }
}
