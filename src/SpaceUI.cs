/*
 * Menu buttons that replace the space at the editor's interact_position with the chosen type, or
 * delete it, and then close the menu. interact_position must already be set by an earlier click.
 */
#region

using GaldeRex;
using UnityEngine;

#endregion

public class SpaceUI : MenuController
{
    [SerializeField] private LevelEditor lvl_editor;

    public void emptySpace()
    {
        lvl_editor.addSpace(new SpaceNormal(lvl_editor.interact_position.value));
        closeMenu();
    }

    public void blockedSpace()
    {
        lvl_editor.addSpace(new SpaceBlock(lvl_editor.interact_position.value));
        closeMenu();
    }

    public void colourSpace(int _colour)
    {
        lvl_editor.addSpace(new SpaceColour(lvl_editor.interact_position.value, (CardColours) _colour));
        closeMenu();
    }

    /// <summary>
    /// _add chooses a step of +1 or -1 for the number space.
    /// </summary>
    public void numberSpace(bool _add)
    {
        lvl_editor.addSpace(new SpaceNumber(lvl_editor.interact_position.value, _add ? 1 : -1));
        closeMenu();
    }

    public void deleteSpace()
    {
        lvl_editor.changeSpace(new Maybe<BoardSpace>());
        closeMenu();
    }
}
