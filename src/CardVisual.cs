/*
 * Draws a card's face or back from sprites supplied by SpriteHandler, with two outline renderers
 * handed to the BoardVisual base. A colour change is shown as a crossfade. A temporary copy of
 * this visual in the old colour fades out and is destroyed, while this one, already holding the
 * new sprites, fades in. Green cards drop their decoration and use default outlines unless the
 * spiders setting is on. A separate web overlay fades in or out.
 */
using System.Collections;
using GaldeRex;
using GaldeRex.Coroutines;
using UnityEngine;

public class CardVisual : BoardVisual
{
    [Header("Prefabs")]
    [SerializeField]
    CardVisual card_visual_prefab;

    [Header("References")]
    [SerializeField]
    SpriteRenderer background;

    [SerializeField]
    SpriteRenderer web_visual;

    [SerializeField]
    SpriteRenderer symbol_left;

    [SerializeField]
    SpriteRenderer symbol_right;

    [SerializeField]
    SpriteRenderer decoration;

    [SerializeField]
    SpriteRenderer outline_inactive;

    [SerializeField]
    SpriteRenderer outline_active;

    CardColours current_colour;

    /// <summary>
    /// Holds the running web fade, if any, so that web and unweb can stop it before starting
    /// another.
    /// </summary>
    Maybe<Coroutine> web_coroutine = new Maybe<Coroutine>();

    public void setUpCardVisuals(CardColours _colour, bool _visible)
    {
        current_colour = _colour;
        if (!_visible)
        {
            setBack();
            return;
        }

        setSpritesAlpha(1);
        setUpCardVisuals(SpriteHandler.instance.getCardBackground(_colour), !SettingsHandler.spiders && _colour == CardColours.GREEN);
        // The first face setup moves the outline from NOT_INIT to NONE; later setups keep whatever
        // state has been set.
        if (outline_state == OutlineState.NOT_INIT) setOutlineState(OutlineState.NONE);
    }

    void setBack()
    {
        background.sprite = SpriteHandler.instance.getCardBack();
        // All sprites go transparent, then the background alone is made opaque, so only the back
        // shows.
        setSpritesAlpha(0);
        background.color = new Color(1, 1, 1, 1);
    }

    void setUpCardVisuals(CardSprites _sprites, bool _hide_decoration)
    {
        background.sprite = _sprites.background;
        symbol_left.sprite = _sprites.symbol;
        symbol_right.sprite = _sprites.symbol;
        decoration.sprite = _sprites.decoration;
        decoration.enabled = !_hide_decoration;
        // When the decoration is hidden, the card-specific offsets are skipped, and default
        // outlines at the origin are used instead.
        if (_hide_decoration) { setDecorAndOutlineHiding(); return; }
        decoration.transform.localPosition = _sprites.decoration_local_pos;
        outline_inactive.sprite = _sprites.inactive_outline;
        outline_inactive.transform.localPosition = _sprites.outline_offset;
        outline_active.sprite = _sprites.active_outline;
        outline_active.transform.localPosition = _sprites.outline_offset;
    }

    void setDecorAndOutlineHiding()
    {
        decoration.transform.localPosition = Vector3.zero;
        outline_inactive.sprite = SpriteHandler.instance.getDefaultOutline(false);
        outline_inactive.transform.localPosition = Vector3.zero;
        outline_active.sprite = SpriteHandler.instance.getDefaultOutline(true);
        outline_active.transform.localPosition = Vector3.zero;
    }

    public void switchToColour(CardColours _colour)
    {
        // The same colour does nothing. current_colour is updated only after the switch, so the
        // copy made inside it is still drawn in the old colour.
        if (current_colour != _colour) switchToColour(SpriteHandler.instance.getCardBackground(_colour), !SettingsHandler.spiders && _colour == CardColours.GREEN);
        current_colour = _colour;
    }

        

    void switchToColour(CardSprites _sprites, bool _hide_decoration)
    {
        CardVisual _card = Instantiate(card_visual_prefab);
        _card.transform.SetParent(transform.parent);
        _card.transform.localPosition = new Vector3(0, 0, 0);
        _card.setUpCardVisuals(current_colour, true);

        // This visual is cleared to alpha 0 before taking the new sprites, so it can fade in over
        // the old copy.
        setSpritesAlpha(0);
        setUpCardVisuals(_sprites, _hide_decoration);
        
        this.start(fadeAlpha(1, 0.45f));
        this.start(_card.fadeAlpha(0, 0.45f).addCallback(() => Destroy(_card.gameObject)));
    }

    void setSpritesAlpha(float _alpha)
    {
        background.color = new Color(1, 1, 1, _alpha);
        symbol_left.color = new Color(1, 1, 1, _alpha);
        symbol_right.color = new Color(1, 1, 1, _alpha);
        decoration.color = new Color(1, 1, 1, _alpha);
        outline_inactive.color = new Color(1, 1, 1, _alpha);
        outline_active.color = new Color(1,1, 1, _alpha);
    }

    public IEnumerator fadeAlpha(float _alpha, float _duration)
    {
        // The fade starts from symbol_left's alpha, taken as the alpha of all sprites, and ends
        // with an exact set, so easing leaves no remainder.
        float start_alpha = symbol_left.color.a;
        float diff = _alpha - start_alpha;
        yield return CoroutineLibrary.doActionForTime((_f) => { setSpritesAlpha(_f.easeInOutFunc() * diff + start_alpha); }, _duration);
        setSpritesAlpha(_alpha);
    }


    protected override SpriteRenderer getOutline(bool _active)
    {
        if (!_active) return outline_inactive;
        return outline_active;
    }

    public void web(bool _web)
    {
        web_visual.sprite = SpriteHandler.instance.getWebSprite(_web);
        // The webbed sprite sorts behind the card at -1, and the other one in front at 10.
        web_visual.sortingOrder = _web ? -1 : 10;
        CoroutineLibrary.stopCoroutineIfSome(web_coroutine, this);
        // Both states fade the overlay in to full alpha over 0.5 s; only unweb fades it out.
        web_coroutine = CoroutineLibrary.start(web_coroutine, CoroutineLibrary.fadeToAlpha(web_visual, 1, 0.5f, _f => _f.easeInOutFunc()), this);
    }
    public void unweb()
    {
        CoroutineLibrary.stopCoroutineIfSome(web_coroutine, this);
        web_coroutine = CoroutineLibrary.start(web_coroutine, CoroutineLibrary.fadeToAlpha(web_visual, 0, 0.5f, _f => _f.easeInOutFunc()), this);
    }

    [System.Serializable]
    public struct CardSprites
    {
        public Sprite background;
        public Sprite symbol;
        public Sprite decoration;
        public Vector3 decoration_local_pos;
        public Sprite inactive_outline;
        public Sprite active_outline;
        public Vector3 outline_offset;
    }
}
