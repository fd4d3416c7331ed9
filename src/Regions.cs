/*
 * Names the five regions, marked serializable for Unity.
 */
using UnityEngine;

[System.Serializable]
public enum Regions
{
    MEADOW,
    WETLANDS,
    UNDERGROWTH,
    HARVEST,
    DUSK
}
