/*
 * Draws one board tile from the TileSprites that SpriteHandler gives for a space type and sprite
 * key. Optional decoration, symbol and foreground renderers are turned on or off by whether each
 * sprite exists. The last type and key are cached, so changeTileVisuals redraws only on a real
 * change. For button gates, a gate value of 10 or more means open, and the gate sprites come from
 * the key's last digit.
 */
using UnityEngine;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Coroutines;

public class TileVisuals : BoardVisual
{
    [Header("Prefabs")]
    [SerializeField]
    GameObject win_sprite;

    [Header("References")]
    [SerializeField]
    SpriteRenderer background;

    [SerializeField]
    SpriteRenderer symbol;

    [SerializeField]
    SpriteRenderer decoration;

    [SerializeField]
    SpriteRenderer outline_inactive;

    [SerializeField]
    SpriteRenderer outline_active;

    [SerializeField]
    SpriteRenderer foreground;


    BoardSpace.SpaceType type;
    int extra;

    public void setUpTileVisuals(BoardSpace.SpaceType _type, int _extra = 0, int _check_gate = -1)
    {
        type = _type;
        extra = _extra;
        setUpTileVisuals(SpriteHandler.instance.getTileVisuals(_type, _extra));
        // The default of -1 skips the gate step; e.g. 12 opens the gate and 3 closes it.
        if (_check_gate >= 0 && _type == BoardSpace.SpaceType.BUTTON_GATE) setGate(_check_gate >= 10);
    }

    public void changeTileVisuals(BoardSpace.SpaceType _type, int _extra = 0, int _check_gate = 0)
    {
        // An unchanged type and key skip the redraw, and the gate check with it.
        if (type == _type && extra == _extra) return;
        // Called without a gate value, so the gate check runs only once, below.
        setUpTileVisuals(_type, _extra);
        if (_check_gate >= 0 && _type == BoardSpace.SpaceType.BUTTON_GATE) setGate(_check_gate >= 10);
    }

    void setUpTileVisuals(TileSprites _sprites)
    {
        // A background is picked at random from the list using the game's shared random source, so
        // a redraw can change it.
        background.sprite = _sprites.background.getRandomElementFromList(GameHandler.instance.random);
        outline_inactive.sprite = _sprites.outline;
        outline_active.sprite = _sprites.active_outline;
        outline_inactive.transform.localPosition = _sprites.outline_pos;
        outline_active.transform.localPosition = _sprites.outline_pos;
        if (_sprites.decor != null)
        {
            decoration.sprite = _sprites.decor;
            decoration.enabled = true;
            decoration.transform.localPosition = _sprites.decor_pos;
        }
        else
        {
            decoration.enabled = false;
        }

        if (_sprites.symbol != null)
        {
            symbol.sprite = _sprites.symbol;
            symbol.enabled = true;
        }
        else
        {
            symbol.enabled = false;
        }

        if (_sprites.foreground != null)
        {
            foreground.sprite = _sprites.foreground;
            foreground.transform.localPosition = _sprites.foreground_pos;
            foreground.enabled = true;
        }
        else
        {
            foreground.enabled = false;
        }

        // Tiles start with the INACTIVE outline, whereas cards start at NONE.
        if (outline_state == OutlineState.NOT_INIT) setOutlineState(OutlineState.INACTIVE);
    }

    protected override SpriteRenderer getOutline(bool _active)
    {
        if (!_active) return outline_inactive;
        return outline_active;
    }


    [System.Serializable]
    public struct TileSprites
    {
        public List<Sprite> background;
        public Sprite outline;
        public Sprite active_outline;
        public Vector3 outline_pos;
        public Sprite decor;
        public Vector3 decor_pos;
        public Sprite symbol;
        public Sprite foreground;
        public Vector3 foreground_pos;
    }

    public void createWinSprite()
    {
        // The marker is parented to the tile's parent rather than to the tile, and starts at scale
        // zero.
        GameObject _gm = Instantiate(win_sprite, transform.parent);

        if (type == BoardSpace.SpaceType.BUTTON_TRIGGER) _gm.GetComponent<SpriteRenderer>().sprite = SpriteHandler.instance.getWinSprite(true);
        if (type == BoardSpace.SpaceType.BUTTON_GATE) _gm.GetComponent<SpriteRenderer>().sprite = SpriteHandler.instance.getWinSprite(false);

        _gm.transform.localPosition = Vector3.zero;
        _gm.transform.localScale = Vector3.zero;
        // Grows to full size over 0.5 s with an ease-out curve.
        this.start(CoroutineLibrary.scaleTransform(_gm.transform, 1, 0.5f, _f => _f.easeOutFunc()));
    }

    public void setGate(bool _open)
    {
        // Example: sprite key 13 selects gate sprites 3.
        GateVisuals _visuals = SpriteHandler.instance.getGateVisuals(extra % 10, _open);
        outline_active.sprite = _visuals.outline_active;
        outline_inactive.sprite = _visuals.outline_inactive;
        background.sprite = _visuals.background;
    }

    public void setButton(bool _open)
    {

    }
}
