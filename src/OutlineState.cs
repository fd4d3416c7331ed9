using UnityEngine;

/// <summary>
/// Serialized by index; reordering changes values stored in scenes and prefabs.
/// </summary>
[System.Serializable]
public enum OutlineState
{
    NONE,
    INACTIVE,
    SELECTED,
    ACTIVE,
    HALF_SELECTED
}
