/*
 * Passes Input System callbacks on to the shared InputHandler: every pointer position update, and
 * button changes only when performed (a press) or canceled (a release).
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInputReciever : MonoBehaviour
{
    public void OnMousePosition(InputAction.CallbackContext _callback)
    {
        InputHandler.instance.setMousePosition(_callback.ReadValue<Vector2>());
    }

    public void OnMouseClick(InputAction.CallbackContext _callback)
    {
        if(!_callback.performed && !_callback.canceled)
        {
            return;
        }
        InputHandler.instance.onMouseClick(!_callback.canceled);
    }
}
