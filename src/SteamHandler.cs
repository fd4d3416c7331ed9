/*
 * Singleton holder for the workshop and achievement handler references. Steam is reported as never
 * initialized, since isSteamInitialized returns a constant false.
 */
using static GaldeRex.Extensions;
using GaldeRex.Save;
using UnityEngine;

public class SteamHandler : MonoBehaviour
{
    public static SteamHandler instance { get; private set; }
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }


    [SerializeField] private WorkshopHandler workshop;
    /// <summary>
    /// Read-only access to the inspector-assigned achievement handler.
    /// </summary>
    public AchievementsHandler AchievementHandler { get { return achievement_handler; } }
    [SerializeField] private AchievementsHandler achievement_handler;

    public static bool isSteamInitialized()
    {
        return false;
    }

}
