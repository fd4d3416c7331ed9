/*
 * Names the outline display states; NOT_INIT is -1, so NONE is zero.
 */
using UnityEngine;

[System.Serializable]
public enum OutlineState
{
    NOT_INIT = -1,
    NONE,
    INACTIVE,
    SELECTED,
    ACTIVE,
    HALF_SELECTED
}
