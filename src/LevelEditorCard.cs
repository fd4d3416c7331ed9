using UnityEngine;

public class LevelEditorCard : MonoBehaviour
{
    [SerializeField] CardVisual background;
    [SerializeField] SpriteRenderer number;

    /// <summary>
    /// Reactivates the card so a previously hidden instance can be reused, then applies the colour
    /// to the background and the value's number sprite.
    /// </summary>
    public void setUp(CardData _data)
    {
        gameObject.SetActive(true);
        background.setUpCardVisuals(_data.colour, true);
        number.sprite = SpriteHandler.instance.getCardNumber(_data.value);
    }
    /// <summary>
    /// Only deactivates the object; a later setUp call shows it again.
    /// </summary>
    public void hide()
    {
        gameObject.SetActive(false);
    }
}
