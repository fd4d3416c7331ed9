/*
 * Tile choice menu. Its setters record a space type and an int of extra data, and getBoardSpace
 * turns that pair into a new board space at a given cell. The extra data is a colour index, a
 * +1/-1 number step, or a button or gate key, and is -1 for normal and blocking tiles. Start loads
 * the inspector's starting values, so until then both properties hold defaults.
 */
#region

using UnityEngine;

#endregion

public class TileMenu : ChoiceMenu
{
    [Header("TM_Setting")]
    [SerializeField] private BoardSpace.SpaceType starting_type;

    [SerializeField] private int starting_data;

    public BoardSpace.SpaceType type { get; private set; }
    public int extra_data { get; private set; }

    private void Start()
    {
        type = starting_type;
        extra_data = starting_data;
    }

    public void setTileNormal()
    {
        type = BoardSpace.SpaceType.NORMAL;
        extra_data = -1;
    }

    public void setTileColour(int _colour)
    {
        type = BoardSpace.SpaceType.COLOUR_CHANGE;
        extra_data = _colour;
    }

    public void setTileNumber(bool _add)
    {
        type = BoardSpace.SpaceType.NUMBER_CHANGE;
        extra_data = _add ? 1 : -1;
    }

    public void setTileBlocking()
    {
        type = BoardSpace.SpaceType.BLOCKING;
        extra_data = -1;
    }

    public void setTileButton(int _data)
    {
        type = BoardSpace.SpaceType.BUTTON_TRIGGER;
        extra_data = _data;
    }

    public void setTileGate(int _data)
    {
        type = BoardSpace.SpaceType.BUTTON_GATE;
        extra_data = _data;
    }

    /// <summary>
    /// extra_data is cast to CardColours or passed on without any range check. Duplicate button
    /// keys are rejected later by LevelEditor.addSpace. Any type without a case throws
    /// ArgumentException.
    /// </summary>
    public BoardSpace getBoardSpace(Vector2Int _pos)
        => type switch
           {
               BoardSpace.SpaceType.NORMAL        => new SpaceNormal(_pos),
               BoardSpace.SpaceType.COLOUR_CHANGE => new SpaceColour(_pos, (CardColours) extra_data),
               BoardSpace.SpaceType.NUMBER_CHANGE => new SpaceNumber(_pos, extra_data),
               BoardSpace.SpaceType.BLOCKING      => new SpaceBlock(_pos),
               BoardSpace.SpaceType.BUTTON_TRIGGER => new SpaceButtonTrigger(_pos, extra_data),
               BoardSpace.SpaceType.BUTTON_GATE    => new SpaceButtonGate(_pos, extra_data),
               _                                   => throw new System.ArgumentException($"No board space set up in TileMenu.getBoardSpace() for type {type}!")
           };
}
