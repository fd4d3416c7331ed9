/*
 * Fills the TMP_Dropdown on this object with localized labels: each key in options is looked up in
 * the table_name table, and the results are added in list order, either replacing the old entries
 * or appended after them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using GaldeRex;

public class DropdownTextSetter : MonoBehaviour
{
    //Setting
    [SerializeField] private string table_name;
    //Settings
    [Header("Settings")]
    [SerializeField] private bool on_start = true;
    [SerializeField] private bool override_dropdown = true;
    //OptionKeys
    [Header("OptionKeys")]
    [SerializeField] private List<string> options;

    //Private
    private TMP_Dropdown dropdown;

    //Functions
    private void Awake()
    {
        dropdown = GetComponent<TMP_Dropdown>();
    }

    private void Start()
    {
        if (on_start)
        {
            setDropDowns();
        }
    }
    public void setDropDowns()
    {
        // The selected index is read before the rebuild and written back after it, so the same
        // position stays selected once the labels change.
        int val = dropdown.value;
        if (override_dropdown) { dropdown.ClearOptions(); }
        List<string> loc_options = new List<string>();
        options.ForEach((string _op) => 
        {
            loc_options.add(LocalizationSettings.StringDatabase.GetLocalizedString(table_name, _op), 1);
        });
        dropdown.AddOptions(loc_options);

        dropdown.value = val;
    }
}
