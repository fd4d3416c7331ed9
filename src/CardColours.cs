/*
 * Names the four card colours, marked serializable for Unity.
 */
using UnityEngine;

[System.Serializable]
public enum CardColours
{
    BLUE,
    RED,
    GREEN,
    PURPLE
}
