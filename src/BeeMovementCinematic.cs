/*
 * Turns the bee's random wander into a scripted flight along a fixed path. On Start, the inspector
 * targets are resampled as a Bezier curve and flown to one after another; the chain stops after
 * the final point, while bobbing and turning go on. A loop can be triggered once after loop_at
 * seconds, or at any time by ticking do_loop; in either case the bee then heads to the last point.
 */
using UnityEngine;
using GaldeRex;
using static GaldeRex.Extensions;
using GaldeRex.Coroutines;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BeeMovementCinematic : BeeMovement
{
    [Header("Cinematic Settings")]
    [SerializeField]
    private List<Vector2> targets;
    [SerializeField]
    private float loop_at = -1f;

    [Header("RealTimeChange")]
    [SerializeField]
    private bool do_loop = false;

    private int current_target_nb = -1;
    private Vector2 current_target;
    private bool finished = false;

    public List<Vector2> getTargets() => targets;
    public void setTargets(List<Vector2> _targets) => targets = _targets;

    protected override void Start()
    {
        // The targets list is replaced by the sampled curve, so getTargets returns curve points
        // after Start rather than the inspector points.
        targets = convertToBezier(targets);
        current_target = getNextTarget();
        moveAround(current_target.maybe());
    }

    protected override void stopAllAndDoLoop()
    {
        StopAllCoroutines();
        // Jumping to the last point and setting finished means that, after the loop, the bee flies
        // only to the path's end and stops there.
        current_target = getLastTarget();
        CoroutineLibrary.start(CoroutineLibrary.addCallback(looptyloop(), () => moveAround(current_target.maybe())), this);
    }

    protected override IEnumerator moveToRandomPosition(Maybe<Vector2> _target)
    {
        Vector2 start = current_position, target_position = _target.is_some ? _target.value : getTargetPosition(min_target, max_target);
        if ((target_position.x > current_position.x && flipped) || (target_position.x < current_position.x && !flipped))
            flip();
        float distance = (target_position - start).magnitude;

        yield return CoroutineLibrary.doActionForTime(_f =>
        {
            current_position = Vector2.Lerp(start, target_position, _f);
        }, distance / speed);

        current_target = getNextTarget();
        // Once finished is set, no next leg is chained; moveAndRotate and loopYPos keep running,
        // so the bee hovers at the last point.
        if(!finished) yield return moveToRandomPosition(current_target.maybe());
    }

    protected override IEnumerator checkLoop()
    {
        if(loop_at > 0f)
        {
            yield return CoroutineLibrary.wait(loop_at);
            // Resetting loop_at prevents the restarted checkLoop, started again by moveAround
            // after the loop, from timing another automatic loop.
            loop_at = -1f;
            stopAllAndDoLoop();
        }

        while (true)
        {
            // Polled every 0.2 seconds so a do_loop tick made in the inspector at runtime triggers
            // one loop and is cleared.
            if (do_loop)
            {
                do_loop = false;
                stopAllAndDoLoop();
            }
            yield return CoroutineLibrary.wait(0.2f);
        }
    }

    private Vector2 getLastTarget()
    {
        finished = true;
        current_target_nb = targets.Count - 1;
        return targets[current_target_nb];
    }

    private Vector2 getNextTarget()
    {
        // finished is judged on the index before it advances. With 3 targets, the index goes -1→0,
        // 0→1, 1→2, then 2→0 with finished true, so the walk ends right after reaching the last
        // point.
        finished = (current_target_nb == targets.Count - 1);
        current_target_nb  = ++current_target_nb % targets.Count;
        return targets[current_target_nb];
    }

    private List<Vector2> convertToBezier(List<Vector2> _targets)
    {
        return BezierCurve.CubicBezierCurveSet(_targets.Select(_v => (Vector3)_v).ToList(), 40).Select(_v3 => (Vector2)_v3).ToList();
    }
}
