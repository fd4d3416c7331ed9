using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image showing one sprite per region, indexed by the region's number.
/// </summary>
public class RegionSprite : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private List<Sprite> region_sprites;

    public void setRegion(int _region) => image.sprite = region_sprites[_region];
}
