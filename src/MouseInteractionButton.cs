/*
 * Adds separate left-button and right-button events for press and release to the generic pointer
 * forwarding. The generic event always fires first, followed by at most one button event.
 * Middle-button presses reach only the generic event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MouseInteractionButton : MouseInteraction
{
    [Header("Mouse button events")]
    [SerializeField]
    private UnityEvent<PointerEventData> on_mouse_left_down;
    [SerializeField]
    private UnityEvent<PointerEventData> on_mouse_left_up;
    [SerializeField]
    private UnityEvent<PointerEventData> on_mouse_right_down;
    [SerializeField]
    private UnityEvent<PointerEventData> on_mouse_right_up;


    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            on_mouse_left_down.Invoke(eventData);
            return;
        }
        if(eventData.button == PointerEventData.InputButton.Right)
        {
            on_mouse_right_down.Invoke(eventData);
            return;
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        // A release is routed only by the button in its own event data, whichever button began the
        // press.
        base.OnPointerUp(eventData);
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            on_mouse_left_up.Invoke(eventData);
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            on_mouse_right_up.Invoke(eventData);
            return;
        }
    }
}
