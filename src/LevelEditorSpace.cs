/*
 * One editable tile in the level editor. It wraps a BoardSpace, shows that space's tile visuals
 * and an optional card, and forwards left, right and card clicks to callbacks along with its grid
 * position. setUp must run first, because the callbacks and the space start unset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GaldeRex;
using UnityEngine.InputSystem;

public class LevelEditorSpace : MonoBehaviour
{
    [Header("References")]

    [SerializeField]
    private TileVisuals visuals;
    public Vector2Int grid_position
    {
        get
        {
            return space.grid_position;
        }
    }

    [SerializeField]
    private LevelEditorCard card;

    public BoardSpace space;

    private System.Action<Vector2Int> on_clicked;

    private System.Action<Vector2Int> on_card_clicked;
    private System.Action<Vector2Int> on_delete_clicked;
    private System.Action<Vector2Int> on_delete_card;

    public bool canAddCard()
    {
        return BoardHelper.canHaveCardOnStart(space.Type);
    }

    public bool addCard(CardData _card)
    {
        if (!canAddCard())
        {
            return false;
        }
        space.overrideDeck(CardsHelper.createAbstractDeck(_card, false));
        card.setUp(_card);
        return true;
    }
    public void removeCard()
    {
        card.hide();
        space.overrideDeleteDeck();
    }

    public void setUp(BoardSpace _space, System.Action<Vector2Int> _clicked, System.Action<Vector2Int> _card, System.Action<Vector2Int> _delete, System.Action<Vector2Int> _delete_card)
    {
        modifySpace(_space, true);
        transform.position = BoardHelper.gridToWorldPos(grid_position);
        on_clicked = _clicked;
        on_card_clicked = _card;
        on_delete_clicked = _delete;
        on_delete_card = _delete_card;
    }

    ///<returns> Can modify </returns>
    public bool modifySpace(BoardSpace _space, bool _set_up = false)
    {
        // During setUp the new space is accepted as it is. Afterwards, a tile that holds a card
        // refuses any type that cannot start with a card, and returns false with nothing changed.
        if (!_set_up && hasCard() && !BoardHelper.canHaveCardOnStart(_space.Type))
        {
            return false;
        }
        if (!_set_up && hasCard())
        {
            // The current occupant is carried onto the replacement space, so the card survives the
            // type change.
            _space.overrideDeck(space.occupant.value);
        }
        space = _space;
        // Only button-gate spaces pass their key to the visuals; every other type passes -1.
        visuals.setUpTileVisuals(_space.Type, CardsHelper.spriteKey(_space), _space is SpaceButtonGate ? (_space as SpaceButtonGate).key : -1);
        return true;
    }

    public void click(PointerEventData _data)
    {
        //check mouse button
        if (_data.button == PointerEventData.InputButton.Left)
        {
            on_clicked(grid_position);
        }
        else if (_data.button == PointerEventData.InputButton.Right)
        {
            // This checks whether the card view is shown, not the space's occupant. A visible card
            // is removed first, and the tile itself is deleted only by a right click when no card
            // is showing.
            if (card.gameObject.activeSelf)
            {
                removeCard();
                on_delete_card(grid_position);
            }
            else
            {
                deleteClick();
            }
        }
    }
    public void cardClick()
    {
        on_card_clicked(grid_position);
    }
    public void deleteClick()
    {
        on_delete_clicked(grid_position);
    }
    public bool hasCard()
    {
        return space.occupant.is_some;
    }
}
