/*
 * Sets an Image's sprite and, when rescale_on_localise is on, resizes the image to the sprite's
 * native pixel size.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LocalisedImage : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Image image;

    [Header("Settings")]
    [SerializeField]
    private bool rescale_on_localise;

    public void setImage(Sprite _sprite)
    {
        image.sprite = _sprite;
        if (rescale_on_localise)
            image.SetNativeSize();
    }
}
