/*
 * Runs the level editor board. It keeps a map from grid cell to placed editor space, adds, changes
 * and deletes spaces and cards, keeps the ring of add-space buttons around the board, and updates
 * the decor and UI helpers after each change. Most edits go through interact_position: a click
 * handler stores the target cell, then addSpace, changeSpace or addCard read it and usually clear
 * it. canPlay is re-run after edits to enable or disable the play and save buttons. getLevel packs
 * the board into LevelDesignSaveData for saving or for handing to GameHandler before a scene load.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class LevelEditor : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform add_space_parent;
    [SerializeField] private Transform space_parent;
    [SerializeField] private LevelEditorDecor decor_handler;
    [SerializeField] private Transition transition;

    [Header("UI References")]
    [SerializeField] private LevelEditorUI ui_handler;
    [SerializeField] private CardMenu card_menu;
    [SerializeField] private TileMenu tile_menu;
    [SerializeField] private TileMenu tile_menu_2;
    [SerializeField] private List<Button> region_buttons;

    [Header("Prefabs")]
    [SerializeField] private AddSpace add_space_prefab;
    [SerializeField] private LevelEditorSpace space_prefab;

    [Header("Settings")]
    [SerializeField] private bool is_dev;
    [SerializeField] private Vector2Int max_size;

    /// <summary>
    /// Target cell of the pending edit. addSpace, changeSpace and addCard read .value without
    /// checking it, so a click handler, SpaceUI or setUpLevelInGameHandler must set it first.
    /// </summary>
    public Maybe<Vector2Int> interact_position { get; private set; } = new();
    private string level_name = "Creation";
    /// <summary>
    /// Placed spaces keyed by grid cell. Its keys also drive the add-space contour, the decor and
    /// the play checks.
    /// </summary>
    private Dictionary<Vector2Int, LevelEditorSpace> board_created;
    private List<AddSpace> add_spaces = new();
    private bool waiting_confirmation;
    private Regions editor_region;

    private void Start()
    {
        board_created = new Dictionary<Vector2Int, LevelEditorSpace>();

        // Coming back from a test play of an editor level rebuilds that level; otherwise the board
        // starts as one normal space at the origin.
        if (GameHandler.instance.level_from_editor && GameHandler.instance.level_to_load.is_some)
        {
            setUpLevelInGameHandler();
            return;
        }

        interact_position = Vector2Int.zero.maybe();
        addSpace(new SpaceNormal(interact_position.value));
    }

    public void setUpLevelInGameHandler()
    {
        LevelDesignSaveData level_to_load = GameHandler.instance.getLevel();

        // Fires the saved region's button as if the player had clicked it, so whatever that button
        // is wired to runs.
        region_buttons[(int) level_to_load.region].onClick.Invoke();

        level_name = level_to_load.name;
        ui_handler.setLevelName(level_name);

        // interact_position is set again before each addSpace and addCard because both clear it
        // after a successful edit.
        level_to_load.board.ForEach(_space =>
        {
            interact_position = _space.position.toVector2Int().maybe();
            addSpace(_space.createBoardSpace());

            if (_space.occupant != null)
            {
                interact_position = _space.position.toVector2Int().maybe();
                addCard(_space.occupant.createDeck().Top_card);
            }
        });
        ui_handler.setPlayAndSaveButtons(canPlay());
    }

    public void resetLevel()
    {
        GameHandler.instance.resetLevelToLoad();
        transition.startLevelTransition(() => GameHandler.instance.loadScene("LevelEditorScene"));
    }

    public void playLevel()
    {
        // A default or empty name is replaced before play, so the level handed to GameHandler
        // always has a name.
        if (level_name == "Creation" || level_name == "")
        {
            level_name = "Untitled";
        }

        GameHandler.instance.setLevelEditorLevelToLoad(getLevel());

        transition.startLevelTransition(() => GameHandler.instance.loadScene("GameScene"));
    }

    public void saveLevel()
    {
        LevelDesignSaveData data = getLevel();

        // A failed save throws instead of showing an error in the UI.
        if (!GameHandler.instance.save_handler.saveCreatedLevel(data, is_dev))
        {
            throw new ArgumentException($"Level {data.name} failed to save {(is_dev ? "in dev folder" : "")}!");
        }

        Debug.Log($"Level {data.name} saved {(is_dev ? "in dev folder" : "")}!");
    }

    public void setLevelName(string _name) => level_name = _name;

    public void setLevelRegion(int _region)
    {
        editor_region = (Regions) _region;
        ui_handler.setTheme(editor_region);
        decor_handler.setTheme(editor_region);
    }

    public void loadLevel(string _level_name)
    {
        GameHandler.instance.setLevelEditorLevelToLoad(GameHandler.instance.save_handler.loadCreatedLevel(_level_name));
        transition.startLevelTransition(() => GameHandler.instance.loadScene("LevelEditorScene"));
    }

    public void addCard(CardData _card)
    {
        // If the space refuses the card, an error is shown, but the target is still cleared and
        // the buttons are refreshed.
        if (!board_created[interact_position.value].addCard(_card))
        {
            ui_handler.displayError("LE_Card", true);
        }

        interact_position = new Maybe<Vector2Int>();
        ui_handler.setPlayAndSaveButtons(canPlay());
    }

    /// <summary>
    /// Only refreshes play/save, since removing a card can drop the card count to zero.
    /// </summary>
    public void onDeleteCard(Vector2Int _pos)
    {
        ui_handler.setPlayAndSaveButtons(canPlay());
    }

    public void addSpace(BoardSpace _space)
    {
        // A button trigger whose key already exists anywhere on the board is refused. This
        // includes the cell being edited, and interact_position stays set.
        if (_space is SpaceButtonTrigger && !noButtonOfKey((_space as SpaceButtonTrigger).key))
        {
            ui_handler.displayError("LE_Button", true);
            return;
        }

        // An occupied cell is modified in place through changeSpace rather than replaced by a new
        // space.
        if (board_created.ContainsKey(interact_position.value) && board_created[interact_position.value] != null)
        {
            changeSpace(_space.maybe());
            return;
        }

        // The new space must be in board_created before setAddSpaces recomputes the contour and
        // before the decor reads the board.
        board_created[interact_position.value] = createSpace(_space);
        setAddSpaces();
        interact_position = new Maybe<Vector2Int>();

        decor_handler.addTile(_space.grid_position, board_created);
        ui_handler.setPlayAndSaveButtons(canPlay());
    }

    public void changeSpace(Maybe<BoardSpace> _space)
    {
        // An empty Maybe, as sent by SpaceUI.deleteSpace, deletes the targeted space.
        if (!_space.is_some)
        {
            onSpaceDelete(interact_position.value);
            return;
        }

        if (board_created[interact_position.value].modifySpace(_space.value) == false)
        {
            ui_handler.displayError("LE_ModifySpace", true);
        }

        interact_position = new Maybe<Vector2Int>();
    }

    /// <summary>
    /// An add slot takes the choice of the first open tile menu, or a plain normal space when
    /// neither menu is open.
    /// </summary>
    public void onAddSpaceClicked(Vector2Int _pos)
    {
        interact_position = _pos.maybe();

        if (tile_menu.is_open_and_interactable)
        {
            addSpace(tile_menu.getBoardSpace(_pos));
            return;
        }

        if (tile_menu_2.is_open_and_interactable)
        {
            addSpace(tile_menu_2.getBoardSpace(_pos));
            return;
        }

        addSpace(new SpaceNormal(_pos));
    }

    /// <summary>
    /// On an existing space, an open card menu places its card. Otherwise the space changes to
    /// tile_menu_2's choice if that menu is open, or else to tile_menu's current choice even when
    /// tile_menu is closed.
    /// </summary>
    public void onSpaceClicked(Vector2Int _pos)
    {
        interact_position = _pos.maybe();

        if (card_menu.is_open)
        {
            addCard(card_menu.Card);
            return;
        }

        if (tile_menu_2.is_open_and_interactable)
        {
            addSpace(tile_menu_2.getBoardSpace(_pos));
            return;
        }

        addSpace(tile_menu.getBoardSpace(_pos));
    }

    public void onSpaceDelete(Vector2Int _pos)
    {
        // Decor and add slots are recomputed only after the key is removed, so they see the board
        // without this tile.
        Destroy(board_created[_pos].gameObject);
        board_created.Remove(_pos);

        decor_handler.removeTile(_pos, board_created);

        setAddSpaces();
        ui_handler.setPlayAndSaveButtons(canPlay());
    }

    public void onCardClicked(Vector2Int _pos)
    {
        interact_position = _pos.maybe();
    }

    /// <summary>
    /// Playable only with at least 4 spaces, a y span (max minus min) of at least 2, at least one
    /// card, and no auto win. For example, spaces at y 0, 1 and 2 give size.y 2 and pass, while y 0
    /// and 1 give 1 and fail.
    /// </summary>
    public bool canPlay()
    {
        if (board_created.Count < 4)
        {
            return false;
        }

        var min_pos = BoardHelper.getMin(board_created);
        var max_pos = BoardHelper.getMax(board_created);

        var size = max_pos - min_pos;

        if (size.y <= 1)
        {
            return false;
        }

        int nb_cards = 0;
        foreach (var value in board_created)
        {
            nb_cards += value.Value.hasCard() ? 1 : 0;
        }

        if (nb_cards < 1)
        {
            return false;
        }

        return !isAutoWin(min_pos.y, max_pos.y);
    }

    private bool isAutoWin(int _min_y, int _max_y)
    {
        // Every space is relinked to its current board neighbours so the reachability search below
        // uses the edited layout.
        foreach (var kv in board_created)
        {
            kv.Value.space.setNeighbours(BoardHelper.getNeighbours(kv.Value.space, board_created, _s => _s.space), true);
        }

        // Starts from every space on the lowest y and collects all spaces reachable from there.
        // The level is an auto win if any reachable space on the highest y has Empty true.
        var reachable_spaces = board_created.where((_pos, _v) => _pos.y == _min_y).select((_k, _v) => _v.space).Values.toHashSet()
            .getAllSpacesFromStart();

        return reachable_spaces.ToList().Exists(_s => _s.grid_position.y == _max_y && _s.Empty);
    }

    private LevelEditorSpace createSpace(BoardSpace _space)
    {
        LevelEditorSpace new_space = Instantiate(space_prefab);
        new_space.transform.SetParent(space_parent);
        new_space.setUp(_space, onSpaceClicked, onCardClicked, onSpaceDelete, onDeleteCard);
        return new_space;
    }

    private AddSpace createAddSpace(Vector2Int _pos)
    {
        AddSpace new_space = Instantiate(add_space_prefab);
        new_space.transform.SetParent(add_space_parent);
        new_space.setUp(_pos, onAddSpaceClicked);
        add_spaces.Add(new_space);

        return new_space;
    }

    /// <summary>
    /// Works out which cells need add buttons: the board's contour, or only the origin for an empty
    /// board. It then reuses buttons. Those already in place stay, unneeded ones move to new cells,
    /// and only the rest are created or deleted. For example, 3 new cells and 5 unneeded buttons
    /// give 3 moves and 2 deletions.
    /// </summary>
    public void setAddSpaces()
    {
        var add_spaces_required = BoardHelper.getContour(board_created.Select(_s => _s.Key).ToList());

        if (add_spaces_required.Count == 0)
        {
            add_spaces_required.Add(Vector2Int.zero);
        }
        else
        {
            var min = BoardHelper.getMin(board_created);
            var max = BoardHelper.getMax(board_created);
            var current_size = max - min;

            // current_size is the span minus one, so adding 1 gives the column count. Once that
            // count reaches max_size.x, only contour cells within the existing x range are kept,
            // so the board cannot widen. For example, x from 0 to 4 with max_size.x 5 gives 5 >=
            // 5.
            if (current_size.x + 1 >= max_size.x)
            {
                add_spaces_required = add_spaces_required.Where(_s => _s.x >= min.x && _s.x <= max.x).ToList();
            }

            if (current_size.y + 1 >= max_size.y)
            {
                add_spaces_required = add_spaces_required.Where(_s => _s.y >= min.y && _s.y <= max.y).ToList();
            }
        }

        var to_destroy = new List<AddSpace>();

        add_spaces.ForEach(_s =>
        {
            if (add_spaces_required.Contains(_s.grid_position))
            {
                add_spaces_required.Remove(_s.grid_position);
            }
            else
            {
                to_destroy.Add(_s);
            }
        });

        // up_till ends equal to the number of required cells. Moved buttons stay in add_spaces,
        // and only the unused tail of to_destroy is removed from the list and deleted.
        int up_till = 0;
        for (int i = 0; i < add_spaces_required.Count; i++)
        {
            up_till++;
            if (to_destroy.Count > i)
            {
                to_destroy[i].moveSpace(add_spaces_required[i]);
            }
            else
            {
                createAddSpace(add_spaces_required[i]);
            }
        }

        for (int i = up_till; i < to_destroy.Count; i++)
        {
            add_spaces.Remove(to_destroy[i]);
            to_destroy[i].deleteSpace();
        }
    }

    public List<BoardSpace> getBoard() => board_created.Select(_sp => _sp.Value.space).ToList();

    /// <summary>
    /// Uses the OS user name as author. If reading it throws, the error is logged and an empty
    /// string is returned.
    /// </summary>
    public string getAuthor()
    {
        try
        {
            return Environment.UserName;
        }
        catch (Exception _e)
        {
            Debug.Log($"Failed to get author! {_e}");
        }

        Debug.Log("Author stuff not set up!");
        return "";
    }

    public LevelDesignSaveData getLevel() => new LevelDesignSaveData(getBoard(), level_name, getAuthor(), editor_region, 0);

    /// <summary>
    /// Returns false as soon as any placed space is a button trigger with this key.
    /// </summary>
    private bool noButtonOfKey(int _key)
    {
        foreach (var kv in board_created)
        {
            if (kv.Value.space is SpaceButtonTrigger && (kv.Value.space as SpaceButtonTrigger).key == _key)
            {
                return false;
            }
        }

        return true;
    }
}
