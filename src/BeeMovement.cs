/*
 * Moves a bee in an endless wander: it draws random points in a box around its spawn position,
 * glides to each at constant speed, bobs up and down, and turns to face its motion. Four
 * coroutines share state. moveToRandomPosition writes current_position, loopYPos rebuilds position
 * from it plus a vertical offset, and moveAndRotate copies position onto the transform each frame.
 * checkLoop sometimes stops them all for a circular loop-the-loop, after which moveAround restarts
 * all four toward a point ahead of the bee.
 */
using UnityEngine;
using GaldeRex.Coroutines;
using System.Collections;
using System.Collections.Generic;
using static GaldeRex.Extensions;
using GaldeRex.Quaternions;
using GaldeRex;

public class BeeMovement : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    protected float speed = 1f;
    [SerializeField]
    protected float turn_speed = 1f;
    [SerializeField]
    protected float y_diff;
    [SerializeField]
    protected float y_duration;
    [SerializeField]
    protected Vector3 relative_min_max = new Vector3(400f, 30f);
    [SerializeField]
    protected Vector2 loop_size;
    /// <summary>
    /// Chance of a loop at each check is loop_odds.x out of loop_odds.y.
    /// </summary>
    [SerializeField]
    protected Vector2Int loop_odds;

    protected Vector2 min_target, max_target, current_position, position;
    /// <summary>
    /// True while the bee heads toward smaller x; flip toggles it whenever a new target lies on the
    /// other side.
    /// </summary>
    protected bool flipped;

    protected virtual void Start()
    {
        min_target = transform.localPosition - relative_min_max;
        max_target = transform.localPosition + relative_min_max;
        moveAround(new Maybe<Vector2>());
    }

    /// <summary>
    /// Takes the transform's current position as the base for both the glide and the bob before
    /// starting the coroutines. A target given in _target is flown to first; otherwise a random one
    /// is drawn.
    /// </summary>
    protected void moveAround(Maybe<Vector2> _target)
    {
        current_position = transform.localPosition;
        position = current_position;
        CoroutineLibrary.start(moveToRandomPosition(_target), this);
        CoroutineLibrary.start(loopYPos(), this);
        CoroutineLibrary.start(moveAndRotate(), this);
        CoroutineLibrary.start(checkLoop(), this);
    }

    protected IEnumerator moveAndRotate()
    {
        while(true)
        {
            // The rotation is aimed from the old transform position toward the new one before the
            // transform moves, so the bee faces its frame-to-frame motion, bob included.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, getTargetRotation(transform.localPosition, position), turn_speed * Time.deltaTime);
            transform.localPosition = position;
            yield return null;
        }
    }

    protected IEnumerator loopYPos()
    {
        // The first pass only eases from rest height down to half of y_diff below it. The loop
        // then swings from -y_diff/2 to +y_diff/2 and back, so y_diff 20 gives -10, then +10, then
        // -10, and each phase starts where the last one ended.
        yield return CoroutineLibrary.doActionForTime((_f) =>
        {
            // Rebuilding position from current_position at every step lets the horizontal glide
            // and the vertical bob combine without drifting.
            position = current_position;
            position.y -= _f * y_diff * 0.5f;
        }, y_duration, easeInOutFunc);

        while (true)
        {
            yield return CoroutineLibrary.doActionForTime((_f) =>
            {
                position = current_position;
                position.y += (_f - 0.5f) * y_diff;
            }, y_duration, easeInOutFunc);

            yield return CoroutineLibrary.doActionForTime((_f) =>
            {
                position = current_position;
                position.y += (0.5f - _f) * y_diff;
            }, y_duration, easeInOutFunc);
        }
    }

    protected virtual IEnumerator moveToRandomPosition(Maybe<Vector2> _target)
    {
        Vector2 start = current_position, target_position = _target.is_some ? _target.value : getTargetPosition(min_target, max_target);
        // After this check, flipped is true when the target lies to the left and false when it
        // lies to the right; an equal x leaves it unchanged.
        if ((target_position.x > current_position.x && flipped) || (target_position.x < current_position.x && !flipped))
            flip();
        float distance = (target_position - start).magnitude;

        // The duration is distance over speed, so 300 units at speed 100 takes 3 seconds, and _f
        // acts as the lerp fraction from start to target.
        yield return CoroutineLibrary.doActionForTime(_f =>
        {
            current_position = Vector2.Lerp(start, target_position, _f);
        }, distance / speed);

        // Yielding a fresh call chains the next random leg straight after this one, so the wander
        // never ends on its own.
        yield return moveToRandomPosition(new Maybe<Vector2>());
    }

    protected IEnumerator looptyloop()
    {
        float radius = nextFloat(GameHandler.instance.random, loop_size.x, loop_size.y);
        // One circumference divided by speed, shortened by a tenth: radius 50 at speed 100 gives
        // 2π·50/100·0.9 ≈ 2.83 seconds.
        float duration = 2f * Mathf.PI * radius / speed * 0.9f;
        // The circle's centre sits one radius above the bee, so the bee starts on the bottom of
        // the circle.
        Vector2 direction = transform.localPosition + new Vector3(0, radius, 0);
        CoroutineLibrary.start(CoroutineLibrary.doActionForTime(() =>
        {
            // A parallel coroutine turns the bee from its previous recorded position toward its
            // current one, so it faces along the circle while the transform is moved directly.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, getTargetRotation(position, transform.localPosition), turn_speed * Time.deltaTime);
            position = transform.localPosition;
        }, duration), this);

        // Each facing sweeps a full 360 degrees in the opposite angular direction, from 270 to -90
        // or from -90 to 270, with linear easing.
        yield return CoroutineLibrary.moveTransformAround(transform, direction, radius, flipped ? 270 : -90, flipped ? -90 : 270, duration, f => f);
    }
    protected virtual Vector2 getTargetPosition(Vector2 _min, Vector2 _max)
    {
        Vector2 target = new Vector2(nextFloat(GameHandler.instance.random, _min.x, _max.x), nextFloat(GameHandler.instance.random, _min.y, _max.y));
        // Redraws up to ten more times while the point is within 100 units of the bee; after that,
        // the last draw is returned even if it is still close.
        for (int i = 0; (current_position - target).magnitude < 100f && i < 10; i++)
            target = new Vector2(nextFloat(GameHandler.instance.random, _min.x, _max.x), nextFloat(GameHandler.instance.random, _min.y, _max.y));
        return target;
    }

    protected virtual IEnumerator checkLoop()
    {
        // After the first 5 seconds, each following second gets one roll; with a uniform roll over
        // 0 to y-1, loop_odds (1, 20) gives a 1-in-20 chance per second.
        yield return CoroutineLibrary.wait(5f);
        while(true)
        {
            if (GameHandler.instance.random.Next(0, loop_odds.y) < loop_odds.x)
            {
                stopAllAndDoLoop();
            }
            yield return CoroutineLibrary.wait(1f);
        }
    }

    protected virtual void stopAllAndDoLoop()
    {
        // This also stops checkLoop itself; moveAround in the callback below restarts it, so the 5
        // second grace period starts again after each loop.
        StopAllCoroutines();
        // The next target keeps the current heading: when flipped, x is drawn between the box's
        // left edge and the bee; otherwise between the bee and the right edge, with y spanning the
        // full box.
        CoroutineLibrary.start(CoroutineLibrary.addCallback(looptyloop(), () => { moveAround(getTargetPosition(flipped ? min_target : new Vector2(transform.localPosition.x, min_target.y), flipped ? new Vector2(transform.localPosition.x, max_target.y) : max_target).maybe()); }), this);
    }

    protected void flip() => flipped = !flipped;

    protected Quaternion getTargetRotation(Vector2 _pos, Vector2 _pos_next)
    {
        Quaternion rotation = QuaternionLibrary.lookRotation2DInverse(_pos, _pos_next);
        // When flipped, the angle is reflected as 180 minus z with no Y turn; otherwise a 180
        // degree Y rotation mirrors the bee and z is kept.
        if (flipped) return Quaternion.Euler(0f, 0f, 180f - rotation.eulerAngles.z);
        return Quaternion.Euler(0f, 180f, rotation.eulerAngles.z);
    }

    public void beeAchievement()
    {
    }
}
