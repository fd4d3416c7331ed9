/*
 * Extension methods that build Unity coroutines to tween alpha, rotation, position, scale, camera
 * size and colour over time, plus helpers to wait and to run coroutines together, in order or
 * repeatedly. Most tweens read their start value when the coroutine first runs. Each frame they
 * set start + diff * ease(elapsed / duration), add the frame time and yield. After the loop they
 * snap to the exact target, so the end state does not depend on frame timing. The loop stops once
 * elapsed reaches the duration, so the ease is sampled only below 1, and a duration of zero or
 * less goes straight to the snap. Nothing moves until an enumerator is handed to a MonoBehaviour,
 * for example through start; yielding an IEnumerator runs it as a nested coroutine, which
 * addCallback, chain, loop and the callback overloads build on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.Coroutines
{
    public static class CoroutineLibrary
    {
        /// <summary>
        /// Advances by unscaled frame time, so this fade keeps running while Time.timeScale is 0;
        /// the other tweens here use scaled time and stall when it is.
        /// </summary>
        public static IEnumerator fadeGroupRealTime(this CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            var start = _group.alpha;
            var diff = _target - start;

            while (e < _duration)
            {
                _group.alpha = start + _ease_func(e / _duration) * diff;
                e += Time.unscaledDeltaTime;
                yield return null;
            }

            _group.alpha = _target;
        }

        /// <summary>
        /// Wraps the group in a one-item list to reuse the list version, so this fade runs on
        /// scaled time, unlike fadeGroupRealTime.
        /// </summary>
        public static IEnumerator fadeGroup(this CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func)
        {
            return new List<CanvasGroup> { _group }.fadeGroup(_target, _duration, _ease_func);
        }

        public static IEnumerator fadeGroup(this CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func, Action _callback)
        {
            // The callback fires through addCallback, after the fade's final snap to _target.
            return _group.fadeGroup(_target, _duration, _ease_func).addCallback(_callback);
        }

        public static IEnumerator fadeGroup(this CanvasGroup _group, float _target, float _duration)
        {
            // The default curve is Extensions.easeInOutSine shifted up by 0.5; whatever it gives
            // mid-fade, the final snap still leaves alpha exactly at _target.
            return _group.fadeGroup(_target, _duration, (_f) => {return Extensions.easeInOutSine(_f) + 0.5f;});
        }

        /// <summary>
        /// Each group keeps its own start and distance, so groups at different alphas arrive
        /// together: with a linear ease, groups at 0 and 0.5 heading to 1 are at 0.5 and 0.75
        /// halfway through.
        /// </summary>
        public static IEnumerator fadeGroup(this List<CanvasGroup> _groups, float _target, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            // Keyed by group, so a group listed twice keeps one entry and is set twice a frame.
            var starts = new Dictionary<CanvasGroup, float>();
            var diffs = new Dictionary<CanvasGroup, float>();
            _groups.ForEach((CanvasGroup _e) =>
                {
                    starts[_e] = _e.alpha;
                    diffs[_e] = _target - _e.alpha;
                }
            );

            while (e < _duration)
            {
                _groups.ForEach((CanvasGroup _e) =>
                    {
                        _e.alpha = starts[_e] + diffs[_e] * _ease_func(e / _duration);
                    }
                );
                // Scaled time: with Time.timeScale at 0 this adds nothing, and the fade waits
                // until time resumes.
                e += Time.deltaTime;
                yield return null;
            }

            _groups.ForEach((CanvasGroup _e) =>
                {
                    _e.alpha = _target;
                }
            );
        }

        public static IEnumerator rotateTransform(this Transform _trans, Quaternion _target, float _duration, Func<float, float> _ease)
        {
            return new List<Transform> { _trans }.rotateTransform(_target, _duration, _ease);
        }

        public static IEnumerator rotateTransform(this List<Transform> _trans, Quaternion _target, float _duration, Func<float, float> _ease)
        {
            var _e = 0.0f;
            // Start rotations are stored by list index to match the indexing in the loop, so the
            // list must not be reordered or shortened while the tween runs.
            var starting_rots = _trans.Select((_b) => { return _b.rotation; }).ToList();

            while (_e < _duration)
            {
                for (var i = 0; i < starting_rots.Count; i++)
                {
                    // Quaternion.Lerp clamps its parameter to 0..1, so an ease that overshoots
                    // holds at the ends instead of swinging past them.
                    _trans[i].rotation = Quaternion.Lerp(starting_rots[i], _target, _ease(_e/_duration));
                }

                _e += Time.deltaTime;
                yield return null;
            }

            _trans.ForEach((Transform e) => {e.rotation = _target;});
        }

        /// <summary>
        /// Turns about z only and rebuilds the rotation from z each frame, which zeroes any x or y
        /// tilt.
        /// </summary>
        public static IEnumerator rotateTransform(this Transform _trans, float _degrees, float _duration, Func<float, float> _ease)
        {
            var e = 0.0f;
            var starting_rot = _trans.rotation.eulerAngles.z;
            // eulerAngles.z lies in 0..360 and no wrap is applied: going from 350 to 10 degrees
            // gives a diff of -340, so it spins the long way round instead of 20 degrees forward.
            var diff = _degrees - starting_rot;

            while (e < _duration)
            {
                _trans.rotation = Quaternion.Euler(0.0f, 0.0f, starting_rot + diff * _ease(e/_duration));
                e += Time.deltaTime;
                yield return null;
            }

            _trans.rotation = Quaternion.Euler(0.0f, 0.0f, _degrees);
        }

        public static IEnumerator moveTransform(this Transform _trans, Vector3 _target, float _duration)
        {
            // The identity ease gives linear motion.
            return _trans.moveTransform(_target, _duration, (_a) => { return _a; });
        }

        public static IEnumerator moveTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            // Works in localPosition, relative to the parent; moveTransformGlobal is the
            // world-space variant.
            var start = _trans.localPosition;
            var diff = _target - start;

            while (e < _duration)
            {
                _trans.localPosition = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _trans.localPosition = _target;
        }

        public static IEnumerator moveTransform(this Transform _trans, Func<Vector3> _target, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            var start = _trans.localPosition;
            // The target function is read here and again at the end; if the target moves
            // meanwhile, the path heads to the old point and then jumps to the new one on the
            // final step.
            var diff = _target() - start;

            while (e < _duration)
            {
                _trans.localPosition = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _trans.localPosition = _target();
        }

        public static IEnumerator moveTransformAround(this Transform _trans, Vector2 _centre, float _distance, float _starting_theta, float _end_theta, float _duration, Func<float, float> _ease_func)
        {
            var e_time = 0.0f;
            var start = _starting_theta;
            // Interpolates the angle rather than the position, so the transform follows an arc at
            // a fixed _distance from _centre.
            var diff = _end_theta - _starting_theta;

            while (e_time < _duration)
            {
                // The sum is a Vector2, so assigning it to localPosition sets z to 0.
                _trans.localPosition = _centre + new Vector2(_distance, start + diff * _ease_func(e_time / _duration)).polarToCartesian();
                e_time += Time.deltaTime;
                yield return null;
            }

            _trans.localPosition = _centre + new Vector2(_distance, _end_theta).polarToCartesian();
        }

        public static IEnumerator moveTransformToMovingTarget(this Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            var start = _trans.localPosition;

            while (e < _duration)
            {
                // Recomputing the distance from the fixed start to the target's current spot each
                // frame lets the transform track a moving target: at progress p it sits p of the
                // way from start to wherever the target is now.
                var diff = _get_pos() - start; // currently updating
                _trans.localPosition = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            // Snaps to the target's latest position, not the one it had when the tween began.
            _trans.localPosition = _get_pos();
        }

        public static IEnumerator moveTransformToMovingTargetGlobal(this Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            // Same as moveTransformToMovingTarget but in world space, so _get_pos must return a
            // world position.
            var start = _trans.position;

            while (e < _duration)
            {
                var diff = _get_pos() - start; // currently updating
                _trans.position = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _trans.position = _get_pos();
        }

        public static IEnumerator moveTransformGlobal(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            var start = _trans.position;
            var diff = _target - start;

            while (e < _duration)
            {
                _trans.position = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _trans.position = _target;
        }

        public static IEnumerator moveTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Action _callback)
        {
            var e = 0.0f;
            var start = _trans.localPosition;
            var diff = _target - start;

            while (e < _duration)
            {
                _trans.localPosition = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _trans.localPosition = _target;
            // Runs only after the final snap, so the callback sees the transform at _target.
            _callback();
        }

        public static IEnumerator moveTransforms(this List<Transform> _trans, Vector3 _target, float _duration, Func<float, float> _ease_func)
        {
            // An empty Maybe means no callback is run.
            return _trans.moveTransforms(_target, _duration, _ease_func, new Maybe<Action>());
        }

        /// <summary>
        /// Every transform ends on the same point, and each keeps its own start, so all of them
        /// arrive together; keys are transforms, so a duplicate entry collapses to one start.
        /// </summary>
        public static IEnumerator moveTransforms(this List<Transform> _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Maybe<Action> _callback)
        {
            var e = 0.0f;
            Dictionary<Transform, Vector3> starts = new Dictionary<Transform, Vector3>();
            Dictionary<Transform, Vector3> diffs = new Dictionary<Transform, Vector3>();

            _trans.ForEach((Transform _e) => 
                {
                    starts[_e] = _e.localPosition;
                    diffs[_e] = _target - _e.localPosition;
                }
            );

            while (e < _duration)
            {
                _trans.ForEach((Transform _e) =>
                    {
                        _e.localPosition = starts[_e] + diffs[_e] * _ease_func(e / _duration);
                    }
                );

                e += Time.deltaTime;
                yield return null;
            }

            _trans.ForEach((Transform _e) =>
                {
                    _e.localPosition = _target;
                }
            );

            if (_callback.is_some)
            {
                _callback.value();
            }
        }

        public static IEnumerator scaleTransform(this Transform _trans, float _target, float _duration, Func<float, float> _ease_func)
        {
            // A single factor becomes a uniform scale: 2 gives (2, 2, 2).
            return _trans.scaleTransform(Vector3.one * _target, _duration, _ease_func);
        }

        public static IEnumerator scaleTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func)
        {
            return _trans.scaleTransform(_target, _duration, _ease_func, new Maybe<Action>());
        }

        public static IEnumerator scaleTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Maybe<Action> _callback)
        {
            var e = 0.0f;
            var diff = _target - _trans.localScale;
            var start = _trans.localScale;

            while (e < _duration)
            {
                _trans.localScale = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _trans.localScale = _target;

            if (_callback.is_some)
            {
                _callback.value();
            }
        }

        /// <summary>
        /// Each frame replaces the camera's local position with the captured start plus a random
        /// insideUnitCircle offset scaled by _power, so any other movement of the camera during the
        /// shake is overwritten; the end restores the captured position.
        /// </summary>
        public static IEnumerator shake(this Camera _camera, float _duration, float _power = 1.0f)
        {
            var start_pos = _camera.transform.localPosition;
            var e_time = 0.0f;

            while (e_time < _duration)
            {
                _camera.transform.localPosition = start_pos.addVector2(UnityEngine.Random.insideUnitCircle * _power);
                e_time += Time.deltaTime;
                yield return null;
            }

            _camera.transform.localPosition = start_pos;
        }

        public static Coroutine start<T>(this IEnumerator _coroutine, T _mono) where T : MonoBehaviour
        {
            // Unity ties the coroutine to _mono, so it stops if that object is deactivated or
            // destroyed.
            return _mono.StartCoroutine(_coroutine);
        }

        public static IEnumerator wait(this float _duration)
        {
            // Scaled time; waitReal uses real time and ignores Time.timeScale.
            yield return new WaitForSeconds(_duration);
        }

        public static IEnumerator wait(this float _duration, Action _callback)
        {
            yield return new WaitForSeconds(_duration);
            _callback();
        }

        public static IEnumerator waitReal(this float _duration)
        {
            yield return new WaitForSecondsRealtime(_duration);
        }

        public static IEnumerator waitReal(this float _duration, Action _callback)
        {
            // Yielding the inner enumerator nests it, so the callback runs once the wait is done.
            yield return _duration.waitReal();
            _callback();
        }

        /// <summary>
        /// The int overloads take whole seconds, converted to float.
        /// </summary>
        public static IEnumerator wait(this int _duration)
        {
            yield return new WaitForSeconds(_duration);
        }

        public static IEnumerator wait(this int _duration, Action _callback)
        {
            yield return new WaitForSeconds(_duration);
            _callback();
        }

        public static IEnumerator waitReal(this int _duration)
        {
            yield return new WaitForSecondsRealtime(_duration);
        }

        public static IEnumerator waitReal(this int _duration, Action _callback)
        {
            yield return _duration.waitReal();
            _callback();
        }

        public static IEnumerator waitEndOfFrame()
        {
            // Resumes after the current frame has finished rendering.
            yield return new UnityEngine.WaitForEndOfFrame();
        }

        public static IEnumerator all<T>(this List<IEnumerator> _list, T _mono) where T : MonoBehaviour
        {
            // Copies the list to an array, so later changes to the list do not affect this run.
            return all(_mono, _list.ToArray());
        }

        /// <summary>
        /// Starts every child on _mono as its own coroutine when this enumerator first runs, then
        /// polls each frame until all of them have flagged completion. The children are
        /// independent: stopping this coroutine leaves them running, and a child stopped before its
        /// end never sets its flag, which keeps this waiting.
        /// </summary>
        public static IEnumerator all<T>(T _mono, params IEnumerator[] _coroutines) where T : MonoBehaviour
        {
            bool[] complete_list = new bool[_coroutines.Length];

            for (var i = 0; i < _coroutines.Length; i++)
            {
                // Copying i gives each callback its own index; capturing the loop variable
                // directly would make every callback see the final value.
                var list_index = i;
                _mono.StartCoroutine(_coroutines[i].addCallback(() =>
                    {
                        complete_list[list_index] = true;
                    }
                ));
            }

            // With no children, Aggregate over an empty array returns its seed of true, so this
            // ends at once.
            while (!complete_list.Aggregate(true, (_a, _b) => _b && _a))
            {
                yield return null;
            }

        }

        public static IEnumerator any<T>(this List<IEnumerator> _list, T _mono) where T : MonoBehaviour
        {
            return any(_mono, _list.ToArray());
        }

        /// <summary>
        /// Finishes once any child has completed, and the others carry on. With no children no flag
        /// can be set, so this never finishes.
        /// </summary>
        public static IEnumerator any<T>(T _mono, params IEnumerator[] _coroutines) where T : MonoBehaviour
        {
            bool[] complete_list = new bool[_coroutines.Length];

            for (var i = 0; i < _coroutines.Length; i++)
            {
                var list_index = i;
                _mono.StartCoroutine(_coroutines[i].addCallback(() =>
                    {
                        complete_list[list_index] = true;
                    }
                ));
            }

            while (complete_list.Where((_e) => _e).ToList().Count < 1)
            {
                yield return null;
            }
        }

        public static IEnumerator chain(this List<IEnumerator> _list)
        {
            return chain(_list.ToArray());
        }

        /// <summary>
        /// Yields each coroutine as a nested one, so each runs to completion before the next
        /// starts, on whatever MonoBehaviour runs the chain.
        /// </summary>
        public static IEnumerator chain(params IEnumerator[] _coroutines)
        {
            for (var i = 0; i < _coroutines.Length; i++)
            {
                yield return _coroutines[i];
            }
        }

        public static IEnumerator sequence<T>(this List<IEnumerator> _list, float _delay, T _mono, bool _wait_for_completion = false) where T : MonoBehaviour
        {
            return sequence(_delay, _mono, _wait_for_completion, _list.ToArray());
        }

        /// <summary>
        /// Starts the coroutines on _mono one by one, with _delay seconds of scaled time after
        /// each, including the last. Without waiting, three coroutines with a 0.5 delay start at 0,
        /// 0.5 and 1.0 s, and the sequence ends at 1.5 s; with _wait_for_completion, each delay
        /// counts from when the previous coroutine finishes.
        /// </summary>
        public static IEnumerator sequence<T>(float _delay, T _mono, bool _wait_for_completion, params IEnumerator[] _coroutines) where T : MonoBehaviour
        {

            for (var i = 0; i < _coroutines.Length; i++)
            {
                if (_wait_for_completion)
                {
                    yield return _mono.StartCoroutine(_coroutines[i]);
                }
                else
                {
                    _mono.StartCoroutine(_coroutines[i]);
                }
                yield return _delay.wait();
            }
        }

        /// <summary>
        /// Takes a factory because a finished IEnumerator cannot be replayed, so each iteration
        /// gets a fresh one. Because this is an iterator, the exception for a negative count is
        /// thrown on the first step, not when loop is called.
        /// </summary>
        public static IEnumerator loop(this Func<IEnumerator> _coroutine, int _iterations)
        {
            if (_iterations < 0)
            {
                throw new ArgumentException("Loop iterations cannot be less than 0.");
            }
            // Zero iterations means repeat forever.
            var infinte = _iterations == 0;
            var loops_left = _iterations;
            while (infinte || loops_left > 0)
            {
                if (!infinte)
                {
                    loops_left--;
                }
                yield return _coroutine();
            }
        }

        /// <summary>
        /// Changes orthographicSize, which only affects the view of an orthographic camera.
        /// </summary>
        public static IEnumerator zoom(this Camera _camera, float _target, float _duration, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            var start = _camera.orthographicSize;
            var diff = _target - start;

            while (e < _duration)
            {
                _camera.orthographicSize = start + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _camera.orthographicSize = _target;
        }

        public static IEnumerator zoom(this Camera _camera, float _target, float _duration, Func<float, float> _ease_func, Action _callback)
        {
            yield return _camera.zoom(_target, _duration, _ease_func);
            _callback();
        }

        public static IEnumerator fadeToColour(this Image _img, Color _target, float _duration, Func<float, float> _ease_func, Action _callback)
        {
            yield return _img.fadeToColour(_target, _duration, _ease_func);
            _callback();
        }

        public static IEnumerator fadeToColour(this Image _img, Color _target, float _duration, Func<float, float> _ease_func)
        {
            var start_colour = _img.color;
            // Color arithmetic works per channel, alpha included, so rgb and alpha move together
            // along a straight line.
            var diff = _target - start_colour;
            var e = 0.0f;

            while (e < _duration)
            {
                _img.color = start_colour + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _img.color = _target;
        }

        public static IEnumerator fadeToAlpha(this SpriteRenderer _spr, float _alpha, float _duration, Func<float, float> _ease_func)
        {
            // This is not an iterator, so the rgb kept here are read when fadeToAlpha is called,
            // not when the fade starts; a colour change in between is undone.
            return _spr.fadeToColour(new Color(_spr.color.r, _spr.color.g, _spr.color.b, _alpha), _duration, _ease_func);
        }

        public static IEnumerator fadeToColour(this SpriteRenderer _spr, Color _target, float _duration, Func<float, float> _ease_func)
        {
            var start_colour = _spr.color;
            var diff = _target - start_colour;
            var e = 0.0f;

            while (e < _duration)
            {
                _spr.color = start_colour + diff * _ease_func(e / _duration);
                e += Time.deltaTime;
                yield return null;
            }

            _spr.color = _target;
        }

        public static IEnumerator fadeToColour(this SpriteRenderer _spr, Color _target, float _duration, Func<float, float> _ease_func, Action _callback)
        {
            yield return _spr.fadeToColour(_target, _duration, _ease_func);
            _callback();
        }

        public static IEnumerator addCallback(this IEnumerator _coroutine, Action _callback)
        {
            // The callback runs only if the wrapped coroutine reaches its end and this wrapper is
            // not stopped first.
            yield return _coroutine;
            _callback();
        }

        /// <summary>
        /// Calls the action once per frame for _time seconds of scaled time; with a _time of 0 or
        /// less it never runs.
        /// </summary>
        public static IEnumerator doActionForTime(this Action _action, float _time)
        {
            var e = 0.0f;
            while (e < _time)
            {
                _action();
                e += Time.deltaTime;
                yield return null;
            }
        }

        public static IEnumerator doActionForTime(this Action<float> _action, float _time)
        {
            return _action.doActionForTime(_time, (float f) => {return f;});
        }
        public static IEnumerator doActionForTime(this Action<float> _action, float _time, Func<float, float> _ease_func)
        {
            var e = 0.0f;
            while (e < _time)
            {
                // The action gets the eased progress, sampled from 0 up to but never at 1.
                _action(_ease_func(e/_time));
                e += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Wraps the enumerator so that, on completion, the captured _maybe is reset to empty, then
        /// starts it on _mono and returns the started coroutine through maybe(). The incoming value
        /// is overwritten without being stopped; stopCoroutineIfSome does the stopping.
        /// </summary>
        public static Maybe<Coroutine> start(this Maybe<Coroutine> _maybe, IEnumerator _enumerator, MonoBehaviour _mono)
        {
            _maybe = _enumerator.addCallback(() => 
                {
                    _maybe = new Maybe<Coroutine>();
                }
            ).start(_mono).maybe();
            return _maybe;
        }

        /// <summary>
        /// If a coroutine is held, stops it on _mono and returns an empty Maybe; otherwise returns
        /// the input. Unity's StopCoroutine must be called on the MonoBehaviour that started the
        /// coroutine, and the caller has to keep the returned value.
        /// </summary>
        public static Maybe<Coroutine> stopCoroutineIfSome(this Maybe<Coroutine> _coroutine, MonoBehaviour _mono)
        {
            _coroutine.doActionIfSome((Coroutine _c) =>
                {
                    _mono.StopCoroutine(_c);
                    _coroutine = new Maybe<Coroutine>();
                }
            );
            return _coroutine;
        }
    }
}
