/*
 * A card's colour and value as a value type, compared field by field.
 */
using UnityEngine;
using GaldeRex;

[System.Serializable]
public struct CardData
{
    public CardColours colour;
    public int value;

    public CardData(CardColours _colour, int _value)
    {
        colour = _colour;
        value = _value;
    }

    public CardData(System.Random _rng)
    {
        colour = (CardColours)_rng.Next(0, 4);
        // The colour is cast from 0 to 3, and the value ranges from 0 to 13, the same 14 steps
        // that SpaceNumber wraps around.
        value = _rng.Next(0, 14);
    }

    public static bool operator ==(CardData _c1, CardData _c2) => _c1.colour == _c2.colour && _c1.value == _c2.value;
    public static bool operator !=(CardData _c1, CardData _c2) => !(_c1 == _c2);

    public override bool Equals(object obj)
    {
        if (obj == null || !GetType().Equals(obj.GetType())) return false;
        return (CardData) obj == this;
    }

    /// <summary>
    /// Example: colour 2 with value 7 hashes to 307; for values below 100, each card gets its own
    /// hash.
    /// </summary>
    public override int GetHashCode() => ((int)colour + 1) * 100 + value;

    public override string ToString() => $"{colour} {value}";
}
