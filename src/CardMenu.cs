/*
 * Holds the card being built in the editor and copies each colour or number choice onto the
 * preview card; Start resets it to blue with value 0.
 */
#region

using UnityEngine;

#endregion

public class CardMenu : MenuController
{
    [Header("Reference")]
    [SerializeField] private CardResult created_card;

    private CardData card;

    public CardData Card => card;

    public void Start()
    {
        setCardColour((int) CardColours.BLUE);
        setCardNumber(0);
    }

    public void setCardColour(int _colour)
    {
        card.colour = (CardColours) _colour;
        created_card.setUpCardColour((CardColours) _colour);
    }

    public void setCardNumber(int _nb)
    {
        card.value = _nb;
        created_card.setCardNumber(_nb);
    }
}
