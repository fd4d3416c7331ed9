/*
 * Holds a gate's background sprite plus its inactive and active outline sprites.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.InputSystem;

[System.Serializable]
public struct GateVisuals
{
    public Sprite background;
    public Sprite outline_inactive;
    public Sprite outline_active;
}
