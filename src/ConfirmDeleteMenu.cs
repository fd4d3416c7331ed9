using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks before the editor's level is wiped; themed like the rest of the editor.
/// </summary>
public class ConfirmDeleteMenu : MenuController
{
    [Header("CD References")]
    [SerializeField] private Image background;
    [SerializeField] private List<Image> buttons;

    public void changeTheme(Regions _region)
    {
        background.sprite = SpriteHandler.instance.getUIBackgroundFill(_region);
        Sprite button_sprite = SpriteHandler.instance.getUIButtonSprite(_region);
        buttons.ForEach(_b => _b.sprite = button_sprite);
    }
}
