/*
 * A sliding menu for one region's levels. On start it fills each row with level buttons numbered
 * in sequence. Opening or closing moves it over 1.25 seconds to the centre or to 1920 units on one
 * side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Coroutines;
using UnityEngine.Events;

public class LevelSelectionMenu : MenuController
{
    //Setting
    [Header("Setting")]
    [SerializeField] private Regions number_region;
    [SerializeField] private int start_lvl = 1;
    /// <summary>
    /// Each entry pairs a row's parent transform with the number of buttons it holds.
    /// </summary>
    [SerializeField] private List<STupple<Transform, int>> button_rows;

    //Prefabs
    [Header("Prefabs")]
    [SerializeField] private LevelSelectionButton lvl_button_prefab;

    //Callback
    [Header("Callback")]
    [SerializeField] private UnityEvent on_button_click;


    //Private/Temp Variables
    private bool closing_direction = false;



    //Callback
    protected override IEnumerator openingMenuAnimation()
    {
        yield return moveMenu(Vector3.zero);
    }
    protected override IEnumerator closingMenuAnimation()
    {
        // true closes to the right (+1920), false to the left.
        yield return moveMenu(new Vector3(closing_direction ? 1920 : -1920, 0));
    }
    public void Start()
    {
        setUp();
    }
    public void setUp()
    {
        //Instantiate buttons
        for (int i = 0; i < button_rows.Count; i++)
        {
            for (int j = 0; j < button_rows[i].type_2; j++)
            {
                Instantiate(lvl_button_prefab, button_rows[i].type_1).setUp(number_region, start_lvl + j, on_button_click);
            }

            // start_lvl itself advances, so rows of 5 and 4 starting at 1 give levels 1-5 and 6-9;
            // a second setUp call would continue from 10.
            start_lvl += button_rows[i].type_2;
        }
    }
    public IEnumerator moveMenu(Vector3 _target)
    {
        yield return CoroutineLibrary.moveTransform(transform, _target, 1.25f, Extensions.easeInOutFunc);
    }
    public void closeMenuDirection(bool _direction)
    {
        closing_direction = _direction;
        closeMenu();
    }

    public void forceStartOpen()
    {
        transform.localPosition = Vector3.zero;
        openMenu();
    }
    public void forcePositionClose(bool _direction)
    {
        transform.localPosition = new Vector3(_direction ? 1920 : -1920, 0);
        closeMenu();
    }
}
