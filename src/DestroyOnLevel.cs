using UnityEngine;

public class DestroyOnLevel : MonoBehaviour
{
    //Setting
    //Settings
    [Header("Settings")]
    [SerializeField] private bool destroy_on_lvl;
    [SerializeField] private int lvl_number;

    //Functions

    // Start is called before the first frame update
    void Start()
    {
        // With destroy_on_lvl, the object is removed only on level lvl_number; without it, it is
        // kept only on that level.
        if(GameHandler.instance.current_level == lvl_number)
        {
            if (destroy_on_lvl) { Destroy(gameObject); }
            return;
        }
        if (!destroy_on_lvl) { Destroy(gameObject); }
    }
}
