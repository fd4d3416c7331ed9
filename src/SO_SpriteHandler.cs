/*
 * Holds the sprite and prefab references for cards, tiles, gates, backgrounds and UI, and answers
 * lookups by index, enum key or flag. Most getters return a field or one list or dictionary entry.
 * getRandomVine and getNumberSprites combine several lookups, and getLevelSprite goes through the
 * localization asset table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex;
using System;
using UnityEngine.Localization.Settings;

//Stores the sprites used by cards, tiles, backgrounds and UI
[CreateAssetMenu(menuName = "SO/SpritesHandler")]
public class SO_SpriteHandler : ScriptableObject
{
    // FIELDS
    //Sprite References
    [Header("Sprite References")]
    [SerializeField] private Sprite card_back;

    [SerializeField] private List<Sprite> number_sprites;
    [SerializeField] private SerializableDictionary<CardColours, CardVisual.CardSprites> card_backgrounds;

    /// <summary>
    /// Each space type maps to a list of tile sprite sets, picked by the index passed to
    /// getTileVisuals.
    /// </summary>
    [SerializeField] private SerializableDictionary<BoardSpace.SpaceType, List<TileVisuals.TileSprites>> tile_visuals;
    /// <summary>
    /// The on and off gate lists are indexed by the same number, so both need an entry for each
    /// gate variant.
    /// </summary>
    [SerializeField] private List<GateVisuals> gate_sprites_on;
    [SerializeField] private List<GateVisuals> gate_sprites_off;

    [SerializeField] private Sprite default_i_outline;
    [SerializeField] private Sprite default_a_outline;

    [SerializeField] private Sprite win_sprite_trigger;
    [SerializeField] private Sprite win_sprite_gate;

    [SerializeField] private Sprite web_sprite;
    [SerializeField] private Sprite tangle_sprite;

    [Header("Background References")]
    [SerializeField] private List<STupple<Sprite, Sprite>> horizontal_vines;
    [SerializeField] private List<STupple<Sprite, Sprite>> vertical_vines;
    /// <summary>
    /// Keyed by the regular vine sprite, so each first sprite in both vine lists needs a white
    /// counterpart here.
    /// </summary>
    [SerializeField] private SerializableDictionary<Sprite, Sprite> white_vines;

    [SerializeField] private SerializableDictionary<Regions, Sprite> background;
    [SerializeField] private SerializableDictionary<Regions, Sprite> foreground;

    [Header("Level Text Images")]
    [SerializeField] private string localisation_level_table_name;
    [SerializeField] private SerializableDictionary<Regions, string> level_sprite;
    /// <summary>
    /// Each region's list is indexed by a digit's value, so it needs entries 0 to 9 for every
    /// number to render.
    /// </summary>
    [SerializeField] private SerializableDictionary<Regions, List<Sprite>> number_sprite;

    [Header("UI Images")]
    [SerializeField] private SerializableDictionary<Regions, Sprite> tree_buttons;
    [SerializeField] private SerializableDictionary<Regions, Sprite> ui_backgrounds_fill;
    [SerializeField] private SerializableDictionary<Regions, Sprite> ui_buttons;
    [SerializeField] private SerializableDictionary<Regions, List<GameObject>> ui_buttons_decor;

    // METHODS

    public Sprite getCardNumber(int _nb) {
        // _nb indexes the list directly, so card number 0 uses the first sprite.
        return number_sprites[_nb];
    }

    public CardVisual.CardSprites getCardBackground(CardColours _colour)
    {
        return card_backgrounds[_colour];
    }
    public Sprite getCardBack()
    {
        return card_back;
    }

    public Sprite getWinSprite(bool _trigger)
    {
        return _trigger ? win_sprite_trigger : win_sprite_gate;
    }

    public TileVisuals.TileSprites getTileVisuals(BoardSpace.SpaceType _type, int _key = 0)
    {
        // _key defaults to 0, the first sprite set for the type.
        return tile_visuals[_type][_key];
    }

    public GateVisuals getGateVisuals(int _extra, bool _on)
    {
        return _on ? gate_sprites_on[_extra] : gate_sprites_off[_extra]; 
    }

    Sprite getWhiteVine(Sprite _inactive_vine)
    {
        return white_vines[_inactive_vine];
    }
    public (Sprite, Sprite, Sprite) getRandomVine(bool _horizontal) //sprite 1 regular, sprite 2 trim, finally the white vine
    {
        // Random.Next(count) returns 0 to count - 1, so a list of three yields index 0, 1 or 2;
        // the chosen list must not be empty.
        int rand = GameHandler.instance.random.Next(_horizontal ? horizontal_vines.Count : vertical_vines.Count);

        (Sprite, Sprite) rand_vine = _horizontal ? horizontal_vines[rand].get() : vertical_vines[rand].get();

        // The white vine is found from the regular sprite, which keeps all three sprites of the
        // tuple from the same vine.
        return (rand_vine.Item1, rand_vine.Item2, getWhiteVine(rand_vine.Item1));
    }
    public Sprite getBackground(Regions _region)
    {
        return background[_region];
    }
    public Sprite getForeground(Regions _region)
    {
        return foreground[_region];
    }

    public Sprite getLevelSprite(Regions _region)
    {
        return LocalizationSettings.AssetDatabase.GetLocalizedAsset<Sprite>(localisation_level_table_name, level_sprite[_region]); //could be null
    }
    public List<Sprite> getNumberSprites(Regions _region, int _number)
    {
        // One sprite is added per digit from splitDigits, so 12 gives two sprites and 100 gives
        // three.
        List<int> number_split_digit = _number.splitDigits();
        List<Sprite> to_ret = new List<Sprite>();
        for (int i = 0; i < number_split_digit.Count; i++)
        {
            to_ret.add(number_sprite[_region][number_split_digit[i]], 1);
        }

        return to_ret;
    }

    public Sprite getTreeButtonSprite(Regions _region)
    {
        return tree_buttons[_region];
    }
    public Sprite getUIButtonSprite(Regions _region)
    {
        return ui_buttons[_region];
    }
    /// <summary>
    /// Uses the caller's Random rather than the GameHandler one, so the caller controls the
    /// sequence.
    /// </summary>
    public GameObject getRandomDecorPrefab(Regions _region, System.Random _rnd)
    {
        return ui_buttons_decor[_region].getRandomElementFromList(_rnd);
    }
    public Sprite getUIBackgroundFill(Regions _region)
    {
        return ui_backgrounds_fill[_region];
    }

    public Sprite getDefaultOutline(bool _active)
    {
        return _active ? default_a_outline : default_i_outline;
    }

    public Sprite getWebSprite(bool _web)
    {
        return _web ? web_sprite : tangle_sprite;
    }
}
