/*
 * Two components adapt the view to the screen's aspect. CameraResolution shrinks the UI camera's
 * viewport into a centred band when the resolution ratio strays from 1. CanvasScalerResolution
 * makes the canvas match width on screens narrower than 16:9.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraResolution : MonoBehaviour
{
    //Setting
    //Settings
    [Header("Reference")]
    [SerializeField] private Camera ui_camera;
    [Header("Settings")]
    [SerializeField] private bool force_ratio_on_wider;
    [SerializeField] private bool force_ratio_on_taller;

    //Functions

    private void Awake()
    {
        if (force_ratio_on_wider && SettingsHandler.comparative_resolution_ratio > 1.01f)
        {
            // For a ratio of 1.25 the width is 0.8 and it starts at 0.1, leaving equal bars on
            // both sides.
            float rat = 1 / SettingsHandler.comparative_resolution_ratio;
            float start_pos = ((1 - rat) / 2);
            ui_camera.rect = new Rect(start_pos, 0, rat, 1);
        }
        if (force_ratio_on_taller && SettingsHandler.comparative_resolution_ratio < 0.99f)
        {
            float rat = SettingsHandler.comparative_resolution_ratio;
            float start_pos = ((1 - rat) / 2);
            ui_camera.rect = new Rect(0, start_pos, 1, rat);
        }
    }
}

public class CanvasScalerResolution : MonoBehaviour
{
    //Setting
    //References
    [Header("References")]
    [SerializeField] private CanvasScaler canvas_scaler;

    //Properties
    private float ratio = -1;
    public float Ratio
    {
        get
        {
            if (ratio < 0)
            {
                // Screen aspect divided by 16:9, computed once; 1440x1080 gives 0.75.
                ratio = (float)Screen.width / Screen.height / 1.7777778f;
            }
            return ratio;
        }
    }

    //Functions
    public void Awake()
    {
        if (Ratio < 0.99f)
        {
            canvas_scaler.matchWidthOrHeight = 0f;
        }
    }
}
