/*
 * Keeps one SpaceObject per grid position, created in setUp, and forwards board events to the
 * object at that position key: outline highlights, undo restores, space type changes and gate
 * states. On a win it walks the recursive path back to its start. It then plays a timed animation
 * that marks each tile, fades the vine between consecutive tiles and finally invokes the callback.
 * setUp must run before the other calls, because they look up spaces by position.
 */
using System.Collections;
using System.Linq;
using GaldeRex;
using GaldeRex.Coroutines;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BoardController : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    SpaceObject space_prefab = null;

    [Header("Reference")]
    [SerializeField]
    BackgroundController background_controller;
    [SerializeField]
    LevelAudioController audio_controller;

    [Header("Settings")]
    [SerializeField]
    float win_duration_per_step = 0.2f;

    [Header("Callbacks")]
    [SerializeField]
    UnityEvent on_win_animation_callback;

    Dictionary<Vector2Int, SpaceObject> spaces = new Dictionary<Vector2Int, SpaceObject>();

    public void setActiveSpaces(HashSet<BoardSpace> _spaces, OutlineState _wanted_state)
    {
        HashSet<Vector2Int> pos = _spaces
            .Select(_s => _s.grid_position)
            .toHashSet();

        // Every space is touched: those in the set get the wanted state, and all others are reset
        // to NONE.
        foreach (var space in spaces) space.Value.setOutlineState(pos.Contains(space.Key) ? _wanted_state : OutlineState.NONE);
    }

    public void onWin(RecursivePath _end_tile)
    {
        this.start(goThroughPath(_end_tile));
    }

    public void setUp(Dictionary<Vector2Int, BoardSpace> _board)
    {
        foreach (KeyValuePair<Vector2Int, BoardSpace> pair in _board)
        {
            SpaceObject _so = Instantiate(space_prefab);
            _so.transform.SetParent(this.transform);
            _so.setUp(pair.Value);
            spaces[pair.Key] = _so;
        }
    }

    public void onUndo(List<BoardSpace> _spaces)
    {
        _spaces.ForEach(_s =>
        {
            // The space's saved extra data is passed as the gate check value, together with its
            // current type and sprite key.
            spaces[_s.grid_position].modify(_s.Type, CardsHelper.spriteKey(_s), _s.getSaveData().extra_data);
        } );
    }

    public void onSpaceChanged(Vector2Int _pos, BoardSpace.SpaceType _type)
    {
        spaces[_pos].modify(_type);
    }


    List<Vector2Int> getFinalPathWayPoints(RecursivePath _path)
    {
        List<Vector2Int> _pos_list = _path.space.grid_position.makeListFromItem();
        RecursivePath _temp = _path;

        // Follows previous_tile links until a tile with no predecessor, collecting each position;
        // the collected list is reversed before it is returned.
        while(_temp.previous_tile.is_some)
        {
            _temp = _temp.previous_tile.value;
            _pos_list.add(_temp.space.grid_position, 1);
        }

        _pos_list.Reverse();
        return _pos_list;
    }

    public void setButton(BoardSpace _trigger, List<BoardSpace> _gates, bool _on)
    {
        _gates.ForEach(_gate => spaces[_gate.grid_position].setGate((_gate as SpaceButtonGate).Open));
    }

    IEnumerator goThroughPath(RecursivePath _path)
    {
        yield return null;
        audio_controller.calculateWinTileSounds(_path);
        List<Vector2Int> targets = getFinalPathWayPoints(_path);

        // Example: 5 waypoints give a 1 second animation, and each step waits until f passes
        // (i+1)/4, about 0.25 s apart. The last step's target of 1.25 is never reached, so that
        // step ends when time reaches the duration.
        float duration = win_duration_per_step * targets.Count;
        float time = 0;
        float f = 0;

        for(int i = 0; i < targets.Count; ++i)
        {
            spaces[targets[i]].createWin();
            this.start(CoroutineLibrary.wait(0.1f, () => audio_controller.onWinTile()));

            // The vine key is the sum of two consecutive positions, e.g. (2,3) and (3,3) give
            // (5,3).
            if (i > 0) background_controller.fadeWinVine(targets[i - 1] + targets[i], 0.5f);

            float next_f = (i + 1) / (float)(targets.Count - 1);
            while (f < next_f && time < duration)
            {
                time += Time.deltaTime;
                f = time / duration;
                yield return null;
            }
        }
        yield return CoroutineLibrary.wait(0.5f);
        on_win_animation_callback.Invoke();
    }
}
