using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

/// <summary>
/// The player's mouse and keys, routed as the engine routes them: first the Input System actions that
/// the scenes' PlayerInput components bind (Point, Click, Scroll, Undo), then the event system's
/// pointer events to whatever lies under the pointer.
/// </summary>
class Player
{
    private readonly List<(string action, Component owner, Action<InputAction.CallbackContext> call)> bindings = new();

    public Vector2 pointer { get; private set; }

    public void bind(string _action, Component _owner, Action<InputAction.CallbackContext> _call) => bindings.Add((_action, _owner, _call));

    private void send(string _action, InputActionPhase _phase, object _value)
    {
        bindings.RemoveAll(_b => _b.owner == null);
        foreach (var b in bindings.ToList())
        {
            if (b.action != _action || b.owner == null || !b.owner.gameObject.activeInHierarchy) continue;
            try { b.call(new InputAction.CallbackContext(_phase, _value)); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public void point(Vector2 _screen)
    {
        pointer = _screen;
        send("Point", InputActionPhase.Performed, _screen);
        if (EventSystem.current != null) EventSystem.current.movePointer(_screen);
    }

    public void press(PointerEventData.InputButton _button)
    {
        send("Click", InputActionPhase.Performed, 1f);
        if (EventSystem.current != null) EventSystem.current.pressPointer(_button);
    }

    public void release(PointerEventData.InputButton _button)
    {
        send("Click", InputActionPhase.Canceled, 0f);
        if (EventSystem.current != null) EventSystem.current.releasePointer(_button);
    }

    public void scroll(float _amount) => send("Scroll", InputActionPhase.Performed, _amount);

    public void key(string _action)
    {
        send(_action, InputActionPhase.Performed, 1f);
        send(_action, InputActionPhase.Canceled, 0f);
    }
}
