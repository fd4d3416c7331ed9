/*
 * Sets this object's sprite from a list of sprite and integer pairs through weightedChoose with
 * the game's shared random generator; with on_start set it picks once in Start, otherwise callers
 * invoke changeSprite.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using System.Linq;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomSprite : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private bool on_start;
    [Header("Sprites")]
    [SerializeField] private List<STupple<Sprite, int>> sprites;

    private SpriteRenderer sprite_renderer;

    private void Awake()
    {
        // Cached in Awake so changeSprite works even when called before Start; RequireComponent
        // guarantees the renderer exists.
        sprite_renderer = GetComponent<SpriteRenderer>();
    }

    public void Start()
    {
        if (!on_start) return;

        changeSprite();
    }

    public void changeSprite()
    {
        sprite_renderer.sprite = sprites.Select(_s => _s.get()).ToList().weightedChoose(GameHandler.instance.random).value;
    }
}
