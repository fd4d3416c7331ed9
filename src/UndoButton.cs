/*
 * Drives an undo button from both clicks and a hotkey. It undoes through the level controller and
 * refreshes whether further undos are possible, and it pulses the button every 5 seconds until the
 * first undo.
 */
using GaldeRex.Coroutines;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static GaldeRex.Extensions;

public class UndoButton : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Button undo_button;
    [SerializeField]
    private LevelController controller;

    public void Start() => CoroutineLibrary.start(pulse(), this);

    /// <summary>
    /// The interactable state is read only at the end of the frame, after the frame's other updates
    /// have run, instead of immediately.
    /// </summary>
    public void checkInteractability() => StartCoroutine(checkInteractabilityAtEndOfFrame());

    public void undoHotKey(InputAction.CallbackContext _callback)
    {
        // Only the performed phase undoes, so the started and canceled callbacks of one key press
        // trigger nothing.
        if (_callback.performed)
            undoMove();
    }

    public void undoMove()
    {
        // The hotkey obeys the same rule as the button: nothing happens while the button is not
        // interactable.
        if (!undo_button.interactable)
            return;
        controller.tryUndoMove();
        checkInteractability();
        // Ends pulsing, though a wait already in progress may still finish and give one last
        // pulse.
        should_pulse = false;
    }

    private bool should_pulse = true;

    private IEnumerator checkInteractabilityAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        undo_button.interactable = controller.canUndoMove();
    }

    private IEnumerator pulse()
    {
        // Every 5 seconds, the button scales to 1.05 and back over 0.25 seconds each way, but only
        // while it is interactable.
        while (should_pulse)
        {
            yield return CoroutineLibrary.wait(5f);
            if (undo_button.interactable)
            {
                yield return CoroutineLibrary.scaleTransform(transform, 1.05f, 0.25f, easeInOutFunc);
                yield return CoroutineLibrary.scaleTransform(transform, 1f, 0.25f, easeInOutFunc);
            }
        }
    }
}
