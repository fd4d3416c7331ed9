using UnityEngine;

/// <summary>
/// A menu whose buttons leave for another scene through the transition.
/// </summary>
public class SceneChangeMenu : MenuController
{
    [Header("Scene Change")]
    [SerializeField] private Transition transition;

    public void moveToScene(string _scene_name) => transition.startLevelTransition(() => GameHandler.instance.loadScene(_scene_name));
}
