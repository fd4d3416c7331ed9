/*
 * A Unity component with a demo-achievement check that receives the player's save data.
 */
using UnityEngine;
using GaldeRex;

public class AchievementsHandler : MonoBehaviour
{
    public void checkForDemoAchievements(SaveData _save_data)
    {
        
    }
}
