/*
 * On wake, sets its object active to match activate_demo; when that leaves it inactive and
 * destroy_on_inactive is on, checkDestroy also destroys the object instead of only hiding it.
 */
using UnityEngine;

public class CompileStateCheck : MonoBehaviour
{
    //Setting
    //Settings
    [Header("Settings")]
    [SerializeField] private bool destroy_on_inactive;
    [SerializeField] private bool activate_demo;
    [SerializeField] private bool activate_none_steam;
    [SerializeField] private bool activate_steam;

    // Functions
    private void Awake()
    {
        checkState();
    }
    public void checkState()
    {
        gameObject.SetActive(activate_demo);
        checkDestroy(activate_demo);
    }
    public void checkDestroy(bool _active)
    {
        if (_active) { return; }
        if (!destroy_on_inactive) { return; }
        Destroy(gameObject);
    }
}
