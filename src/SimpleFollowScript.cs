/*
 * Keeps this object at a target's position plus an offset, optionally pinned to a fixed z. After
 * center_and_grow_at seconds, or when center_and_grow is set, it stops following and spends 6.5
 * seconds moving to (0, 0, -10) while widening the camera's orthographic size.
 */
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex;

public class SimpleFollowScript : MonoBehaviour
{
    //Settings
    [SerializeField] private Transform to_follow;
    [SerializeField] private Vector3 offset;
    //Fix Z Settings
    [SerializeField] private bool fix_z = true;
    [SerializeField, GaldeRex.ConditionalField(nameof(fix_z))] private float fixed_z_pos = -10;
    //CenterAndGrowButton
    [Header("CenterAndGrowButton")]
    [SerializeField] private float center_and_grow_at = -1;
    [SerializeField] private bool center_and_grow = false;
    private bool stop_update_loop = false;

    //Functions
    private void Start()
    {
        if(center_and_grow_at > 0)
        {
            CoroutineLibrary.start(CoroutineLibrary.wait(center_and_grow_at).addCallback(centerAndGrow), this);
            center_and_grow_at = -1;
        }
    }
    private void Update()
    {
        if (stop_update_loop) { return; }

        transform.position = to_follow.position + offset;
        if (fix_z)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, fixed_z_pos);
        }
        if (center_and_grow)
        {
            centerAndGrow();
        }
    }

    private void centerAndGrow()
    {
        // Clearing the flag and stopping the follow loop makes this run once and keeps Update from
        // fighting the move.
        center_and_grow = false;
        stop_update_loop = true;

        Camera cam = GetComponent<Camera>();
        CoroutineLibrary.start(CoroutineLibrary.moveTransform(transform, new Vector3(0, 0, -10), 6.5f, Extensions.easeInOutFunc), this);
        CoroutineLibrary.start(CoroutineLibrary.doActionForTime((float _f) =>
        {
            // An eased value of 0 gives size 2, and a value of 1 gives size 5.
            cam.orthographicSize = 2 + 3 * _f;
        },
        6.5f, Extensions.easeInOutFunc), this);
    }
}
