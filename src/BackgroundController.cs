/*
 * Builds and themes the board's backdrop. setUp takes the board dictionary, asks BoardHelper for
 * vine, arrow and grass positions, and instantiates a prefab at each one under this transform; it
 * then applies the region theme and the level UI. Vines are kept in a dictionary keyed by vine
 * coordinate, which is doubled grid, so the key between two adjacent cells is the sum of their
 * positions. setActiveSpaces, activateVines and fadeWinVine look vines up there later; arrows and
 * grass are not kept. The region field is set in setUpTheme and read by setUpLevelImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex;
using GaldeRex.Coroutines;
using System.Linq;

public class BackgroundController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private SpriteRenderer board_background;
    [SerializeField] private Camera main_camera;
    [Header("Canvas References")]
    [SerializeField] private Transform foreground_parent;
    [SerializeField] private Image grass_foreground;
    [SerializeField] private Image level_image;
    [SerializeField] private Transform number_parent;
    [SerializeField] private LevelUI level_ui;
    [Header("Prefabs")]
    [SerializeField] private Vines vine_prefab;
    [SerializeField] private RandomSprite arrow_prefab;
    [SerializeField] private SerializableDictionary<Regions, RandomSprite> grass_prefabs;
    [SerializeField] private SerializableDictionary<Regions, GameObject> foreground_prefabs;
    [SerializeField] private SerializableDictionary<Regions, GameObject> foreground_decor_prefabs;
    [SerializeField] private Image number_image_prefab;

    /// <summary>
    /// Filled only by setUp; the indexer in fadeWinVine throws KeyNotFoundException for a position
    /// that isn't in here.
    /// </summary>
    private Dictionary<Vector2Int, Vines> vines = new();
    private Regions region;

    /// <summary>
    /// Vines, arrows and grass are created before setUpTheme runs; createGrass reads GameHandler's
    /// region directly, so it doesn't depend on the region field being set yet.
    /// </summary>
    public void setUp(Dictionary<Vector2Int, BoardSpace> _board)
    {
        BoardHelper.getAllRequiredVines(_board).ToList().ForEach(_p =>
        {
            vines[_p] = createVine(_p);
        });

        BoardHelper.getAllRequiredArrows(_board).ToList().ForEach(_p =>
        {
            createArrow(_p);
        });

        BoardHelper.getAllRequiredGrassPatches(_board).ToList().ForEach(_p =>
        {
            createGrass(_p);
        });

        setUpTheme(GameHandler.instance.region);
        level_ui.setUp(GameHandler.instance.region);
    }

    public void setUpBackground(float _camera_scale)
    {
        // Ratio of the target height (twice the camera value) to the sprite's current world
        // height, e.g. 5 and a 20-unit-high sprite give 0.5; bounds already include whatever scale
        // the sprite has at the time of the call.
        float scale = _camera_scale * 2 / board_background.bounds.size.y;
        board_background.transform.localScale = new(scale, scale, 1);
        board_background.transform.position = new(main_camera.transform.position.x, main_camera.transform.position.y, 0);
    }

    /// <summary>
    /// Collects the vine key for each pair of adjacent spaces that are both in the set and of which
    /// at least one is traversable; each pair is visited from both sides, but the HashSet keeps one
    /// key, e.g. (1,0) and (2,0) give (3,0).
    /// </summary>
    public void setActiveSpaces(HashSet<BoardSpace> _spaces, OutlineState _wanted_state)
    {
        HashSet<Vector2Int> vine_spaces = new();
        foreach(BoardSpace space in _spaces)
        {
            foreach(BoardSpace neighbour in space.neighbours)
            {
                if (!_spaces.Contains(neighbour)) continue;

                if (!neighbour.Traversable && !space.Traversable) continue;

                vine_spaces.Add(space.grid_position + neighbour.grid_position);
            }
        }

        activateVines(vine_spaces, _wanted_state);
    }

    public void onWin(RecursivePath _end_tile)
    {
        setActiveSpaces(_end_tile.getTiles(), OutlineState.ACTIVE);
    }

    public void activateVines(HashSet<Vector2Int> _vines, OutlineState _wanted_state)
    {
        foreach (KeyValuePair<Vector2Int, Vines> entry in vines)
        {
            // Every vine is touched: those not listed fall back to INACTIVE, so one call replaces
            // the whole previous highlight.
            entry.Value.setOutlineState(_vines.Contains(entry.Key) ? _wanted_state : OutlineState.INACTIVE);
        }
    }

    public Vines createVine(Vector2Int _vine_pos)
    {
        Vines vine = Instantiate(vine_prefab);
        vine.transform.SetParent(transform);

        // An odd x in vine coordinates means the vine sits between horizontally adjacent cells,
        // e.g. (3,0) lies between (1,0) and (2,0); x % 2 is -1 for a negative odd x, which still
        // counts as horizontal.
        vine.setUp(BoardHelper.vineToWorldPos(_vine_pos), _vine_pos.x%2 != 0);

        return vine;
    }

    public RandomSprite createArrow(Vector3 _pos)
    {
        RandomSprite arrow = Instantiate(arrow_prefab);
        arrow.transform.SetParent(transform);

        arrow.transform.position = _pos;

        return arrow;
    }

    public RandomSprite createGrass(Vector2Int _pos)
    {
        RandomSprite grass = Instantiate(grass_prefabs[GameHandler.instance.region]);
        grass.transform.SetParent(transform);

        grass.transform.position = BoardHelper.vineToWorldPos(_pos);

        return grass;
    }

    public void setUpTheme(Regions _region)
    {
        region = _region;

        board_background.sprite = SpriteHandler.instance.getBackground(_region);
        grass_foreground.sprite = SpriteHandler.instance.getForeground(_region);
        Instantiate(foreground_decor_prefabs[_region], grass_foreground.transform);
        Instantiate(foreground_prefabs[_region], foreground_parent);
        // Must come after region is assigned above, since setUpLevelImage reads that field.
        setUpLevelImage();

        // A negative current level skips the number images; otherwise current_level + 1 is
        // requested, e.g. level 0 asks for the sprites of 1.
        if (GameHandler.instance.current_level < 0) return;

        List<Sprite> number_sprites = SpriteHandler.instance.getNumberSprites(_region, GameHandler.instance.current_level + 1);

        for(int i = 0; i < number_sprites.Count; i++)
        {
            Image number_image = Instantiate(number_image_prefab, number_parent);
            number_image.sprite = number_sprites[i];
            number_image.SetNativeSize();
        }
    }

    public void fadeWinVine(Vector2Int _vine_pos, float _alpha)
    {
        vines[_vine_pos].vineWin(_alpha);
    }

    public void setUpLevelImage()
    {
        level_image.sprite = SpriteHandler.instance.getLevelSprite(region);
    }
}
