/*
 * Keeps the editor board's vine and grass decorations in line with its tiles. Vines are keyed by
 * the sum of a tile and an occupied neighbour. Grass goes on the tile's surrounding grass
 * positions that pass checkGrassPos. Both dictionaries prevent duplicate objects. LevelEditor
 * calls addTile and removeTile after it has updated the board dictionary. setTheme rebuilds all
 * grass with the new region's prefab.
 */
#region

using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine;

#endregion

public class LevelEditorDecor : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform board_parent;

    [Header("Prefabs")]
    [SerializeField] private SerializableDictionary<Regions, RandomSprite> grass_prefabs;
    [SerializeField] private Vines vine_prefab;

    private Dictionary<Vector2Int, Vines> vines = new();
    private Dictionary<Vector2Int, RandomSprite> grass = new();
    private Regions editor_region;

    public void setTheme(Regions _region)
    {
        // A repeated region returns early. Otherwise every grass object is destroyed and recreated
        // at the same positions with the new region's prefab; vines are not touched.
        if (editor_region == _region)
        {
            return;
        }

        editor_region = _region;

        // Positions are copied before the dictionary is cleared, so they survive the rebuild.
        var grass_needed = new HashSet<Vector2Int>().addRange(grass.Keys.ToList());

        foreach (var tile in grass)
        {
            Destroy(tile.Value.gameObject);
        }

        grass.Clear();

        setUpNewGrass(grass_needed);
    }

    public void addTile(Vector2Int _tile, Dictionary<Vector2Int, LevelEditorSpace> _board)
    {
        var (vines_needed, grass_needed) = getVinesAndGrassAround(_tile, _board);

        setUpNewVines(vines_needed);
        setUpNewGrass(grass_needed);
    }

    public void removeTile(Vector2Int _tile, Dictionary<Vector2Int, LevelEditorSpace> _board)
    {
        var old_decor = getVinesAndGrassAround(_tile, _board);

        // Around the removed tile, grass is dropped only at positions that no longer pass
        // checkGrassPos on the updated board.
        var grass_not_needed = BoardHelper.getSurroundingGrassPositions(_tile).Where(_p => !old_decor.Item2.Contains(_p)).toHashSet();

        // Each vine between this tile and a still-present neighbour goes, since the tile itself is
        // gone.
        removeVines(old_decor.Item1);
        removeGrass(grass_not_needed);
    }

    private (HashSet<Vector2Int>, HashSet<Vector2Int>) getVinesAndGrassAround(Vector2Int _tile, Dictionary<Vector2Int, LevelEditorSpace> _board)
    {
        // Neighbour positions are checked directly as board keys, so only occupied neighbours
        // produce a vine.
        var neighbour_positions = BoardHelper.getNeighbourPositions(_tile).Where(_p => _board.ContainsKey(_p)).ToList();

        var vines_needed = new HashSet<Vector2Int>();
        var grass_needed = new HashSet<Vector2Int>();

        for (int i = 0; i < neighbour_positions.Count; i++)
        {
            // The key is the sum of both cells, so a pair gets the same key from either side. For
            // example, tile (1,0) and neighbour (2,0) both give (3,0).
            vines_needed.Add(neighbour_positions[i] + _tile);
        }

        BoardHelper.getSurroundingGrassPositions(_tile)
            .ForEach(_p =>
                     {
                         if (BoardHelper.checkGrassPos(_p, _board, 3))
                         {
                             grass_needed.Add(_p);
                         }
                     });

        return (vines_needed, grass_needed);
    }

    /// <summary>
    /// Keys that already exist are skipped, so overlapping sets from neighbouring tiles never
    /// create a second vine; setUpNewGrass does the same for grass.
    /// </summary>
    public void setUpNewVines(HashSet<Vector2Int> _positions)
    {
        foreach (var positions in _positions)
        {
            if (!vines.ContainsKey(positions))
            {
                vines[positions] = createVine(positions);
            }
        }
    }

    public void setUpNewGrass(HashSet<Vector2Int> _positions)
    {
        foreach (var position in _positions)
        {
            if (!grass.ContainsKey(position))
            {
                grass[position] = createGrass(position);
            }
        }
    }

    public void removeVines(HashSet<Vector2Int> _positions)
    {
        foreach (var position in _positions)
        {
            if (vines.ContainsKey(position))
            {
                Destroy(vines[position].gameObject);
                vines.Remove(position);
            }
        }
    }

    public void removeGrass(HashSet<Vector2Int> _positions)
    {
        foreach (var position in _positions)
        {
            if (grass.ContainsKey(position))
            {
                Destroy(grass[position].gameObject);
                grass.Remove(position);
            }
        }
    }

    private RandomSprite createGrass(Vector2Int _pos)
    {
        RandomSprite new_grass = Instantiate(grass_prefabs[editor_region]);
        new_grass.transform.SetParent(board_parent);
        new_grass.transform.position = BoardHelper.vineToWorldPos(_pos);
        return new_grass;
    }

    private Vines createVine(Vector2Int _pos)
    {
        Vines vine = Instantiate(vine_prefab);
        vine.transform.SetParent(board_parent);
        // The flag passed to setUp is true when the key's x is odd, as in (3,0).
        vine.setUp(BoardHelper.vineToWorldPos(_pos), _pos.x % 2 != 0);
        return vine;
    }
}
