/*
 * Shows a card on UI images: the number sprite, plus the colour's background, two symbols and
 * decoration, all taken from SpriteHandler. setUp shows given card data and sets a flag so that a
 * later Start does not replace it with the purple 0 card.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

public class CardResult : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image background;
    [SerializeField] private Image symbol_left;
    [SerializeField] private Image symbol_right;
    [SerializeField] private Image decoration;
    [SerializeField] private Image number;

    /// <summary>
    /// Set by setUp; if setUp runs before Start, Start keeps the given card instead of drawing the
    /// default.
    /// </summary>
    private bool set_up;

    public void Start()
    {
        if (set_up)
        {
            return;
        }

        setCardNumber(0);
        setUpCardColour(CardColours.PURPLE);
    }

    public void setUp(CardData _data)
    {
        set_up = true;

        setCardNumber(_data.value);
        setUpCardColour(_data.colour);
    }

    public void setCardNumber(int _nb)
    {
        number.sprite = SpriteHandler.instance.getCardNumber(_nb);
        number.SetNativeSize();
    }

    public void setUpCardColour(CardColours _colour)
    {
        setUpCardVisuals(SpriteHandler.instance.getCardBackground(_colour));
    }

    /// <summary>
    /// Both symbols use one sprite. Each image except the background is resized to its sprite's
    /// native size.
    /// </summary>
    private void setUpCardVisuals(CardVisual.CardSprites _sprites)
    {
        background.sprite = _sprites.background;

        symbol_left.sprite = _sprites.symbol;
        symbol_left.SetNativeSize();

        symbol_right.sprite = _sprites.symbol;
        symbol_right.SetNativeSize();

        decoration.sprite = _sprites.decoration;
        decoration.SetNativeSize();

        // decoration_local_pos is multiplied by 100 before it is used as the local position.
        decoration.transform.localPosition = _sprites.decoration_local_pos * 100f;
    }

    public void onDragStart()
    {
    }

    public void onDragEnd()
    {
    }
}
