/*
 * Vine drawn between two board cells with inactive, active and win layers. setUp places it, takes
 * a random sprite set for its orientation and starts it INACTIVE, while vineWin fades the win
 * layer apart from the outline states.
 */
using UnityEngine;
using GaldeRex.Coroutines;

public class Vines : BoardVisual
{
    [Header("References")]
    [SerializeField] private SpriteRenderer vine_inactive;
    [SerializeField] private SpriteRenderer vine_active;
    [SerializeField] private SpriteRenderer vine_win;

    public void setUp(Vector3 _pos, bool _horizontal)
    {
        transform.position = _pos;
        (Sprite i, Sprite a, Sprite w) = SpriteHandler.instance.getRandomVine(_horizontal);
        vine_inactive.sprite = i;
        vine_active.sprite = a;
        vine_win.sprite = w;
        setOutlineState(OutlineState.INACTIVE);
    }

    protected override SpriteRenderer getOutline(bool _active)
    {
        // false selects the inactive layer and true the active one, matching the fades in
        // BoardVisual.
        if (!_active) return vine_inactive;
        else return vine_active;
    }

    public void vineWin(float _alpha)
    {
        CoroutineLibrary.start(vine_win.fadeToAlpha(_alpha, 0.5f, GaldeRex.Extensions.easeOutFunc), this);
    }
}
