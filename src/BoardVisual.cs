/*
 * Base for board graphics with two outline layers, an inactive one and an active one, that
 * subclasses supply through getOutline. setOutlineState maps each OutlineState to a pair of target
 * alphas and fades both layers to them over 0.25 seconds with ease-in-out. Before starting, it
 * stops any fades still running from the previous change, so they don't fight over the same
 * renderers.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BoardVisual : MonoBehaviour
{
    /// <summary>
    /// Starts at -1 cast to the enum, so the first setOutlineState call with any other value isn't
    /// dropped by the equality check.
    /// </summary>
    protected OutlineState outline_state { get; private set; } = (OutlineState)(-1);

    /// <summary>
    /// Handles of the running fades, kept so the next state change can stop them first.
    /// </summary>
    private Maybe<Coroutine> i_outline_coroutine = new();
    private Maybe<Coroutine> a_outline_coroutine = new();

    protected abstract SpriteRenderer getOutline(bool _active);

    public void setOutlineState(OutlineState _state)
    {
        // Repeated calls with the current state do nothing and leave running fades alone.
        if (outline_state == _state) return;
        outline_state = _state;

        i_outline_coroutine.doActionIfSome(_c => StopCoroutine(_c));
        a_outline_coroutine.doActionIfSome(_c => StopCoroutine(_c));

        // Target alphas as inactive/active layer: NONE 0/0, INACTIVE 1/0, SELECTED 1/0.75, ACTIVE
        // 1/1, HALF_SELECTED 1/0.45; a value not listed stops both fades and starts none.
        switch (_state)
        {
            case OutlineState.NONE:
                i_outline_coroutine = CoroutineLibrary.start(i_outline_coroutine, getOutline(false).fadeToAlpha(0, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                a_outline_coroutine = CoroutineLibrary.start(a_outline_coroutine, getOutline(true).fadeToAlpha(0, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                break;
            case OutlineState.INACTIVE:
                i_outline_coroutine = CoroutineLibrary.start(i_outline_coroutine, getOutline(false).fadeToAlpha(1, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                a_outline_coroutine = CoroutineLibrary.start(a_outline_coroutine, getOutline(true).fadeToAlpha(0, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                break;
            case OutlineState.SELECTED:
                i_outline_coroutine = CoroutineLibrary.start(i_outline_coroutine, getOutline(false).fadeToAlpha(1, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                a_outline_coroutine = CoroutineLibrary.start(a_outline_coroutine, getOutline(true).fadeToAlpha(0.75f, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                break;
            case OutlineState.ACTIVE:
                i_outline_coroutine = CoroutineLibrary.start(i_outline_coroutine, getOutline(false).fadeToAlpha(1, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                a_outline_coroutine = CoroutineLibrary.start(a_outline_coroutine, getOutline(true).fadeToAlpha(1, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                break;
            case OutlineState.HALF_SELECTED:
                i_outline_coroutine = CoroutineLibrary.start(i_outline_coroutine, getOutline(false).fadeToAlpha(1, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                a_outline_coroutine = CoroutineLibrary.start(a_outline_coroutine, getOutline(true).fadeToAlpha(0.45f, 0.25f, GaldeRex.Extensions.easeInOutFunc), this);
                break;
        }
    }
    
    private IEnumerator outlineLoopCoroutine(bool _outline, float _alpha_1, float _alpha_2, float _duration)
    {
        while (true)
        {
            yield return getOutline(_outline).fadeToAlpha(_alpha_1, _duration, GaldeRex.Extensions.easeInOutFunc);
            yield return getOutline(_outline).fadeToAlpha(_alpha_2, _duration, GaldeRex.Extensions.easeInOutFunc);
        }
    }
}
