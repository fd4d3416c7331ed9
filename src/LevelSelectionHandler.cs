/*
 * Opens one region's level menu and snaps each earlier region's menu closed to the left.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectionHandler : MonoBehaviour
{
    //Setting
    //Level Selects
    [Header("Level Select Menus")]
    [SerializeField] private List<LevelSelectionMenu> region_selection;

    //Functions
    // Start is called before the first frame update
    public void Start()
    {
        
    }
    private void startOpenRegion(int _region)
    {
        if (_region < 1) { return; }
        // Regions below 1 are ignored and values above 4 clamp: 6 opens index 4 and closes 0 to 3.
        if (_region > 4) { _region = 4; }
        region_selection[_region].forceStartOpen();
        for (int i = 0; i < _region; i++)
        {
            region_selection[i].forcePositionClose(false);
        }
    }
}
