/*
 * Places one board tile in the world from its grid position and passes all visual changes through
 * to its TileVisuals.
 */
using UnityEngine;
using GaldeRex.Coroutines;
using FMODUnity;

public class SpaceObject : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    TileVisuals visuals;

    public void setUp(BoardSpace _space)
    {
        transform.position = BoardHelper.gridToWorldPos(_space.grid_position);
        visuals.setUpTileVisuals(_space.Type, CardsHelper.spriteKey(_space));
        // Gate spaces also get their open or closed look at setup.
        if (_space is SpaceButtonGate) setGate((_space as SpaceButtonGate).Open);
    }
    /// <summary>
    /// Here _extra is the sprite key.
    /// </summary>
    public void modify(BoardSpace.SpaceType _type, int _extra = 0, int _check_gate = 0) =>
        visuals.changeTileVisuals(_type, _extra, _check_gate);

    public void setOutlineState(OutlineState _state) => visuals.setOutlineState(_state);

    /// <summary>
    /// Adds the marker that the board's win animation places on each tile of the path.
    /// </summary>
    public void createWin() => visuals.createWinSprite();

    public void setGate(bool _open) => visuals.setGate(_open);

    public void setButton(bool _open) => visuals.setButton(_open);

}
