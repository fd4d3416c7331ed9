/*
 * On wake, destroys its object when a roll of 0 to 99 falls below destroy_chance_on_100, so 25
 * means 25%.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RandomDestroy : MonoBehaviour
{
    //Settings
    [SerializeField] private int destroy_chance_on_100;

    //Functions

    private void Awake()
    {
        if(GameHandler.instance.random.Next(0, 100) < destroy_chance_on_100)
        {
            Destroy(gameObject);
        }
    }
}
