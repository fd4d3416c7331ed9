/*
 * Gives scene code one persistent access point to the sprites and prefabs held in an
 * SO_SpriteHandler asset assigned in the inspector. Every getter forwards its arguments unchanged
 * to that asset, except getDecorPrefab, which also supplies GameHandler's shared random source.
 * The first instance to wake becomes the singleton and survives scene loads; later ones remove
 * themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; null until the first instance wakes.
    /// </summary>
    public static SpriteHandler instance { get; private set; }
    private void Awake()
    {
        // A second instance destroys only this component, not its GameObject, and returns before
        // claiming the singleton.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }

    /// <summary>
    /// Must be set in the inspector, since every getter dereferences it.
    /// </summary>
    [Header("Scriptable Object")]
    [SerializeField] private SO_SpriteHandler sprite_handler;

    public Sprite getCardNumber(int _nb)
    {
        return sprite_handler.getCardNumber(_nb);
    }

    public CardVisual.CardSprites getCardBackground(CardColours _colour)
    {
        return sprite_handler.getCardBackground(_colour);
    }

    public Sprite getCardBack()
    {
        return sprite_handler.getCardBack();
    }

    public Sprite getWinSprite(bool _trigger)
    {
        return sprite_handler.getWinSprite(_trigger);
    }


    public TileVisuals.TileSprites getTileVisuals(BoardSpace.SpaceType _type, int _key = 0)
    {
        return sprite_handler.getTileVisuals(_type, _key);
    }
    public GateVisuals getGateVisuals(int _extra, bool _on)
    {
        return sprite_handler.getGateVisuals(_extra, _on);
    }
    public (Sprite, Sprite, Sprite) getRandomVine(bool _horizontal)
    {
        return sprite_handler.getRandomVine(_horizontal);
    }


    public Sprite getBackground(Regions _region)
    {
        return sprite_handler.getBackground(_region);
    }

    public Sprite getForeground(Regions _region)
    {
        return sprite_handler.getForeground(_region);
    }

    public Sprite getLevelSprite(Regions _region)
    {
        return sprite_handler.getLevelSprite(_region);
    }

    public List<Sprite> getNumberSprites(Regions _region, int _number)
    {
        return sprite_handler.getNumberSprites(_region, _number);
    }

    public Sprite getTreeButtonSprite(Regions _region)
    {
        return sprite_handler.getTreeButtonSprite(_region);
    }

    public Sprite getUIButtonSprite(Regions _region)
    {
        return sprite_handler.getUIButtonSprite(_region);
    }

    public Sprite getUIBackgroundFill(Regions _region)
    {
        return sprite_handler.getUIBackgroundFill(_region);
    }

    public GameObject getDecorPrefab(Regions _region)
    {
        // Uses GameHandler.instance.random, so decor picks draw from the game's shared random
        // source and GameHandler must exist.
        return sprite_handler.getRandomDecorPrefab(_region, GameHandler.instance.random);
    }

    public Sprite getDefaultOutline(bool _active)
    {
        return sprite_handler.getDefaultOutline(_active);
    }

    public Sprite getWebSprite(bool _web)
    {
        return sprite_handler.getWebSprite(_web);
    }
}
