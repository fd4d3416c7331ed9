/*
 * Holds one input state that survives scene loads: the last mouse position in screen pixels, and a
 * single slot for waiting on a mouse release. The mouse position is turned into world space
 * through the camera tagged MainCamera, and that camera is looked up again on every active scene
 * change. waitForMouseClickUp fills the slot, onMouseClick(false) completes it, and canClickOnNew
 * reports whether the slot is free.
 */
using GaldeRex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class InputHandler : MonoBehaviour
{
    public static InputHandler instance
    {
        get; private set;
    }

    private void Awake()
    {
        // A later duplicate destroys only this component, so the first instance stays the shared
        // one.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
        awakeSetUp();
    }
    private Maybe<Camera> main_camera = new Maybe<Camera>();
    public Vector2 last_mouse_position
    {
        get; private set;
    } = new Vector2();

    public Maybe<bool> mouse_click_action_up
    {
        get; private set;
    } = new Maybe<bool>();

    public void awakeSetUp()
    {
        setUpCamera();
        SceneManager.activeSceneChanged += onSceneChange;
    }
    private void onSceneChange(Scene _from, Scene _to)
    {
        setUpCamera();
    }
    private void setUpCamera()
    {
        GameObject main_camera_object = GameObject.FindGameObjectWithTag("MainCamera");
        if(main_camera_object != null)
        {
            main_camera = main_camera_object.GetComponent<Camera>().maybe();
            return;
        }
        main_camera = new Maybe<Camera>();
    }
    public Vector3 getMousePosition()
    {
        // If no tagged camera was found at the last lookup, this throws instead of converting with
        // no camera.
        if(!main_camera.is_some)
        {
            throw new System.Exception("No main camera in scene! Please set up a camera in the scene and give it the \"MainCamera\" tag"); 
        }
        return getMousePosition(main_camera.value);
    }

    public Vector3 getMousePosition(Camera _camera)
    {
        Vector3 pos = _camera.ScreenToWorldPoint(last_mouse_position);
        // Depth is zeroed so callers get a point on the flat board plane.
        pos.z = 0;
        return pos;
    }
    public void setMousePosition(Vector2 _pos)
    {
        last_mouse_position = _pos;
    }

    public void onMouseClick(bool _down)
    {
        if (!_down && mouse_click_action_up.is_some)
        {
            mouse_click_action_up = true.maybe();
        }
    }
    public bool canClickOnNew() => !mouse_click_action_up.is_some;

    /// <summary>
    /// mouse_click_action_up has three states: empty means nothing is waiting, false means a wait
    /// is in progress, and true means the release arrived. Only one waiter is allowed at a time,
    /// and the slot is emptied again once the release has been seen.
    /// </summary>
    public IEnumerator waitForMouseClickUp()
    {
        if(mouse_click_action_up.is_some)
        {
            throw new System.ArgumentException("Something is already waiting for a mouse action!");
        }
        mouse_click_action_up = false.maybe();
        while (!mouse_click_action_up.value)
        {
            yield return null;
        }
        mouse_click_action_up = new Maybe<bool>();
    }
}
