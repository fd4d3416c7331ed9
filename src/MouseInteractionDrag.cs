/*
 * Tells a short click apart from a drag. A left or right press starts a 0.15-second timer.
 * Releasing before it expires fires the matching click event. If the timer expires, on_drag fires
 * with true for the left button, and the later release fires on_drag_end.
 */
using System.Collections;
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using GaldeRex;
public class MouseInteractionDrag : MouseInteraction
{
    [Header("Drag")]
    [SerializeField]
    private UnityEvent<bool> on_drag;
    [SerializeField]
    private UnityEvent<PointerEventData> on_drag_end;
    [SerializeField]
    private UnityEvent<PointerEventData> on_click_left;
    [SerializeField]
    private UnityEvent<PointerEventData> on_click_right;

    /// <summary>
    /// Holds the pending timer. Both a release and the timer itself clear it, so an empty value
    /// means a drag has begun or no button is pressed.
    /// </summary>
    private Maybe<Coroutine> convert_drag = new Maybe<Coroutine>();

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (eventData.button != PointerEventData.InputButton.Middle)
        {
            convert_drag = StartCoroutine(convertToDrag(eventData.button == PointerEventData.InputButton.Left)).maybe();
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if(convert_drag.is_some)
        {
            StopCoroutine(convert_drag.value);
            convert_drag = new Maybe<Coroutine>();
            if(eventData.button == PointerEventData.InputButton.Left)
            {
                on_click_left.Invoke(eventData);
                return;
            }
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                on_click_right.Invoke(eventData);
                return;
            }
        }
        else if (eventData.button != PointerEventData.InputButton.Middle)
        {
            // The timer has run out, so a drag end is reported; a middle-button press started no drag.
            on_drag_end.Invoke(eventData);
        }
    }
    private IEnumerator convertToDrag(bool _left)
    {
        yield return CoroutineLibrary.wait(0.15f);
        // The timer is cleared before on_drag fires, so the next release takes the drag-end path
        // instead of the click path.
        convert_drag = new Maybe<Coroutine>();
        on_drag.Invoke(_left);
    }
}
