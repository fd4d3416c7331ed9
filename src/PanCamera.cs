/*
 * Controls the board's orthographic camera. Dragging empty space pans it, the scroll wheel zooms
 * within limits, and its position is clamped to bounds derived from the board in onSetUp. The pan
 * range shrinks as the view grows, using a visible ratio read from a reference UI rect, so every
 * zoom re-clamps the position. The camera can also glide back to the origin and save a PNG preview
 * of the framed area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Camera))]
public class PanCamera : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float zoom_strength = 1;
    [SerializeField]
    private float min_zoom = 4.4f;
    [SerializeField]
    private float max_zoom = 4.4f;
    [SerializeField]
    private bool clamp_movement = true;
    [Header("Debug")]
    [SerializeField]
    private bool take_screenshot_on_start = false;
    [Header("Reference")]
    [SerializeField]
    private EventSystem event_system;
    [SerializeField]
    private RectTransform reference;

    [SerializeField]
    private bool manual_min_max = false;

    [SerializeField]
    [ConditionalField("manual_min_max", false, true)]
    private Vector2 min;
    [SerializeField]
    [ConditionalField("manual_min_max", false, true)]
    private Vector2 max;

    [Header("Callbacks")]
    [SerializeField]
    private UnityEvent<float> on_set_up;

    private bool can_pan = true;
    private Maybe<Coroutine> moving_coroutine = new Maybe<Coroutine>();
    private Maybe<Coroutine> script_moving_coroutine = new Maybe<Coroutine>();
    private Maybe<Vector2> visible_ratio = new Maybe<Vector2>();
    private Maybe<Vector2> average = new Maybe<Vector2>();
    private Camera main_camera;
    /// <summary>
    /// The ratio is computed on first read and kept after that.
    /// </summary>
    private Vector2 VisibleRatio
    {
        get
        {
            if(!visible_ratio.is_some)
            {
                visible_ratio = getVisibleRatio().maybe();
            }
            return visible_ratio.value;
        }
    }

    private Vector2 Average
    {
        // This value is also cached on first read, from whatever min and max hold at that moment.
        get
        {
            if (!average.is_some)
            {
                average = ((min + max) / 2).maybe();
            }
            return average.value;
        }
    }

    private (Vector2, Vector2) Min_Max
    {
        get
        {
            if (manual_min_max)
            {
                return (this.min, this.max);
            }
            // Each bound is pulled inward by twice the visible size, but never past the centre.
            // With min (-10, -6), max (10, 6) and visible size (2, 1), the range becomes (-6, -4)
            // to (6, 4).
            Vector2 extra = getVisibleSize() * 2;
            Vector2 min = this.min + extra;
            Vector2 max = this.max - extra;

            min = new Vector2(Mathf.Min(min.x, Average.x), Mathf.Min(min.y, Average.y));
            max = new Vector2(Mathf.Max(max.x, Average.x), Mathf.Max(max.y, Average.y));

            return (min, max);
        }
    }
    public void Awake()
    {
        main_camera = GetComponent<Camera>();
    }

    private Vector2 getVisibleSize()
    {
        return getSize() * VisibleRatio;
    }
    private Vector2 getSize()
    {
        // orthographicSize is half the view height, and scaling it by aspect gives half the width.
        float height = main_camera.orthographicSize;
        return new Vector2(height * main_camera.aspect, height);
    }

    private Vector2 getVisibleRatio()
    {
        // The reference rect's anchored position is divided by 1920 and 1080, so (480, 270) gives
        // a ratio of (0.25, 0.25).
        Vector3 offset = reference.anchoredPosition;
        Vector2 ratio = new Vector2(offset.x / 1920, offset.y / 1080);
        return ratio;
    }

    public void onSetUp(Dictionary<Vector2Int, BoardSpace> _board)
    {
        // The bounds are the outermost grid cells in world space, padded by 1.225 on the x axis
        // and 1.95 on the y axis.
        min = (BoardHelper.gridToWorldPos(BoardHelper.getMin(_board, false)) - new Vector3(1.225f, 1.95f, 0)).toVector2();
        max = (BoardHelper.gridToWorldPos(BoardHelper.getMax(_board, false)) + new Vector3(1.225f, 1.95f, 0)).toVector2();

        Vector3 average = ((min + max) / 2).toVector3();
        average.z = main_camera.transform.position.z;
        main_camera.transform.position = average;

        Vector2 size = max - min;
        // This is the size needed to fit the board on each axis. For example, a 10 by 8 board with
        // ratio (0.25, 0.25) and aspect 2 gives 5 and 8, and the larger value, 8, is then clamped.
        Vector2 ratio = new Vector2(size.x / (VisibleRatio.x * 4 * main_camera.aspect), size.y / (VisibleRatio.y * 4));

        float actual = Mathf.Max(ratio.x, ratio.y);

        main_camera.orthographicSize = Mathf.Clamp(actual, min_zoom, max_zoom);

        if(main_camera.orthographicSize < min_zoom)
        {
            min_zoom = main_camera.orthographicSize;
        }
        // The fitted size becomes the furthest zoom-out allowed, and on_set_up reports it.
        max_zoom = main_camera.orthographicSize;
        on_set_up.Invoke(max_zoom);
    }
    public void checkForScreenshot()
    {
        if (GameHandler.instance.level_from_editor || take_screenshot_on_start)
        {
            StartCoroutine(takeAndSaveScreenshot());
        }
    }
    public void OnMouseClick(InputAction.CallbackContext _callback)
    {
        if (_callback.canceled)
        {
            mouseUp();
            return;
        }
        if (_callback.performed)
        {
            mouseDown();
            return;
        }
    }

    private bool isMouseOverObject()
    {
        return event_system.IsPointerOverGameObject();
    }
    private bool isMouseOverUI()
    {
        // This raycasts at the stored mouse position and counts only hits on the layer named UI.
        PointerEventData pointer_data = new PointerEventData(event_system) { pointerId = -1 };
        pointer_data.position = InputHandler.instance.last_mouse_position;
        List<RaycastResult> hit_results = new List<RaycastResult>();
        event_system.RaycastAll(pointer_data, hit_results);
        return hit_results.Exists((RaycastResult _r) =>
        {
            return _r.gameObject.layer == LayerMask.NameToLayer("UI");
        });
    }
    private void mouseDown()
    {
        if (!can_pan)
        {
            return;
        }
        if (isMouseOverObject())
        {
            return;
        }
        moving_coroutine = CoroutineLibrary.start(moving_coroutine, movement(), this);
    }
    private void mouseUp()
    {
        CoroutineLibrary.stopCoroutineIfSome(moving_coroutine, this);
    }
    public void mouseScroll(InputAction.CallbackContext _callback)
    {
        if (!_callback.performed || isMouseOverUI())
        {
            return;
        }
        // A positive scroll value shrinks orthographicSize, which zooms in. With zoom_strength 1,
        // a value of 0.5 takes size 5 to 4.5. The zero move that follows re-clamps the position to
        // the new bounds.
        main_camera.orthographicSize = Mathf.Clamp(main_camera.orthographicSize - _callback.ReadValue<float>() * zoom_strength, min_zoom, max_zoom);
        addPosClamp(new Vector3(0, 0, 0), clamp_movement);
    }

    private IEnumerator movement()
    {
        // A drag stops any scripted glide before it starts moving the camera.
        script_moving_coroutine = CoroutineLibrary.stopCoroutineIfSome(script_moving_coroutine, this);
        Vector3 starting_mouse_pos = InputHandler.instance.getMousePosition();
        while (true)
        {
            Vector3 mouse_pos = InputHandler.instance.getMousePosition();
            Vector3 to_add = starting_mouse_pos - mouse_pos;
            addPosClamp(to_add, clamp_movement);
            // The mouse's world position is read again after the move, because moving the camera
            // changes it. This keeps the point under the cursor fixed throughout the drag.
            starting_mouse_pos = InputHandler.instance.getMousePosition();
            yield return null;
        }
    }

    private void addPosClamp(Vector3 _to_add, bool _clamp)
    {
        Vector3 new_pos = _to_add + main_camera.transform.position;
        if (!_clamp)
        {
            main_camera.transform.position = new_pos;
            return;
        }
        (Vector2 min, Vector2 max) = Min_Max;
        main_camera.transform.position = new_pos.clampXY(min, max);
    }

    public IEnumerator takeAndSaveScreenshot()
    {
        // Screen pixels can be read only after the frame has rendered.
        yield return new WaitForEndOfFrame();
        float multi = 2;
        bool not_small_enough = true;
        int target_size = 900000;
        byte[] bytes = new byte[0];
        while (not_small_enough)
        {
            // This is the distance in pixels from the screen centre to the reference rect. The
            // capture is a rectangle centred on the screen, multi times that size.
            Vector3 size = main_camera.WorldToScreenPoint(reference.position) - new Vector3(Screen.width/2, Screen.height/2);
            Texture2D new_texture = new Texture2D((int)((size.x) * multi), (int)((size.y) * multi));
            new_texture.ReadPixels(new Rect(new Vector2Int(Screen.width / 2, Screen.height / 2) - size * (multi / 2), size * multi), 0, 0);
            new_texture.Apply();
            bytes = new_texture.EncodeToPNG();
            Destroy(new_texture);
            // Each pass shrinks the capture to three quarters of the previous one until the PNG is
            // at most 900000 bytes. For example, a distance of (400, 300) first captures 800 by
            // 600, then 600 by 450.
            multi *= 0.75f;
            not_small_enough = bytes.Length > target_size;
        }
        GameHandler.instance.save_handler.savePreviewImage(bytes);
    }

    public void centerCamera()
    {
        if (script_moving_coroutine.is_some)
        {
            return;
        }
        script_moving_coroutine = CoroutineLibrary.start(script_moving_coroutine, moveToPosition(Vector3.zero), this);
    }
    private IEnumerator moveToPosition(Vector3 _pos)
    {
        // The current z is kept, so the glide changes only x and y.
        _pos.z = transform.localPosition.z;
        yield return CoroutineLibrary.moveTransform(transform, _pos, 0.5f, Extensions.easeInOutFunc);
    }
}
