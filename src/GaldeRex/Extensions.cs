using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GaldeRex
{
    public static class Extensions
    {
        /// <summary>
        /// Wraps the value in a filled Maybe; a null value is wrapped as it is.
        /// </summary>
        public static Maybe<T> maybe<T>(this T _value) => new Maybe<T>(_value);

        public static void doActionIfSome<T>(this Maybe<T> _maybe, Action<T> _action)
        {
            if (_maybe.is_some) _action(_maybe.value);
        }

        /// <summary>
        /// Plain form for `using static` callers; ExtensionForms holds the dot-call form.
        /// </summary>
        public static List<T> makeListFromItem<T>(T _item) => new List<T> { _item };

        public static HashSet<T> toHashSet<T>(this IEnumerable<T> _items) => new HashSet<T>(_items);

        /// <summary>
        /// Shallow copy: the items themselves are shared.
        /// </summary>
        public static List<T> copyList<T>(this List<T> _list) => new List<T>(_list);

        /// <summary>
        /// Appends the item _times times and returns the same list.
        /// </summary>
        public static List<T> add<T>(this List<T> _list, T _item, int _times = 1)
        {
            for (int i = 0; i < _times; i++) _list.Add(_item);
            return _list;
        }

        public static List<T> addRange<T>(this List<T> _list, IEnumerable<T> _items)
        {
            _list.AddRange(_items);
            return _list;
        }

        public static HashSet<T> addRange<T>(this HashSet<T> _set, IEnumerable<T> _items)
        {
            _set.UnionWith(_items);
            return _set;
        }

        /// <summary>
        /// Removes the first match, if any, and returns the same list.
        /// </summary>
        public static List<T> remove<T>(this List<T> _list, T _item)
        {
            _list.Remove(_item);
            return _list;
        }

        /// <summary>
        /// The item is only made when the condition holds.
        /// </summary>
        public static List<T> maybeAdd<T>(this List<T> _list, Func<bool> _condition, Func<T> _make_item)
        {
            if (_condition()) _list.Add(_make_item());
            return _list;
        }

        /// <summary>
        /// Appends every value of the enum, in declaration order.
        /// </summary>
        public static List<T> addAll<T>(List<T> _list) where T : struct, Enum
        {
            _list.AddRange(Enum.GetValues<T>());
            return _list;
        }

        /// <summary>
        /// The list must not be empty.
        /// </summary>
        public static T getRandomElementFromList<T>(this List<T> _list, System.Random _random) => _list[_random.Next(_list.Count)];

        /// <summary>
        /// Picks an item with chance weight / total weight; empty when nothing has weight.
        /// </summary>
        public static Maybe<T> weightedChoose<T>(this List<(T, int)> _pairs, System.Random _random)
        {
            int total = _pairs.Sum(_p => _p.Item2);
            if (total <= 0) return new Maybe<T>();

            int roll = _random.Next(total);
            foreach ((T item, int weight) in _pairs)
            {
                roll -= weight;
                if (roll < 0) return item.maybe();
            }
            return new Maybe<T>();
        }

        /// <summary>
        /// Keeps the pairs the predicate accepts, in a new dictionary.
        /// </summary>
        public static Dictionary<TKey, TValue> where<TKey, TValue>(this Dictionary<TKey, TValue> _dict, Func<TKey, TValue, bool> _keep)
            => _dict.Where(_p => _keep(_p.Key, _p.Value)).ToDictionary(_p => _p.Key, _p => _p.Value);

        /// <summary>
        /// Same keys, each value made from its pair, in a new dictionary.
        /// </summary>
        public static Dictionary<TKey, TResult> select<TKey, TValue, TResult>(this Dictionary<TKey, TValue> _dict, Func<TKey, TValue, TResult> _make_value)
            => _dict.ToDictionary(_p => _p.Key, _p => _make_value(_p.Key, _p.Value));

        public static TValue returnValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> _dict, TKey _key, TValue _default)
            => _dict.TryGetValue(_key, out TValue value) ? value : _default;

        public static System.Random freshRandom() => new System.Random();

        /// <summary>
        /// Uniform in [_min, _max).
        /// </summary>
        public static float nextFloat(System.Random _random, float _min, float _max) => _min + (float)_random.NextDouble() * (_max - _min);

        /// <summary>
        /// Runs from -0.5 to 0.5 over 0..1; add 0.5 for a 0..1 ease.
        /// </summary>
        public static float easeInOutSine(float _f) => -Mathf.Cos(Mathf.PI * _f) / 2;

        /// <summary>
        /// Sine ease in and out, 0..1 to 0..1. Plain form for method groups and `using static`
        /// callers; ExtensionForms holds the dot-call form.
        /// </summary>
        public static float easeInOutFunc(float _f) => easeInOutSine(_f) + 0.5f;

        /// <summary>
        /// Quadratic ease out, 0..1 to 0..1.
        /// </summary>
        public static float easeOutFunc(this float _f) => 1 - (1 - _f) * (1 - _f);

        /// <summary>
        /// Decimal digits of a number of 0 or more, most significant first: 12 gives [1, 2], 0 gives [0].
        /// </summary>
        public static List<int> splitDigits(this int _number)
        {
            List<int> digits = new List<int>();
            do
            {
                digits.Insert(0, _number % 10);
                _number /= 10;
            } while (_number > 0);
            return digits;
        }

        /// <summary>
        /// x is the distance and y the angle in degrees, counter-clockwise from the x axis.
        /// </summary>
        public static Vector2 polarToCartesian(this Vector2 _polar)
        {
            float angle = _polar.y * Mathf.Deg2Rad;
            return new Vector2(_polar.x * Mathf.Cos(angle), _polar.x * Mathf.Sin(angle));
        }

        /// <summary>
        /// Adds to x and y; z is kept.
        /// </summary>
        public static Vector3 addVector2(this Vector3 _vec, Vector2 _to_add) => new Vector3(_vec.x + _to_add.x, _vec.y + _to_add.y, _vec.z);

        /// <summary>
        /// Clamps x and y between the bounds; z is kept.
        /// </summary>
        public static Vector3 clampXY(this Vector3 _vec, Vector2 _min, Vector2 _max)
            => new Vector3(Mathf.Clamp(_vec.x, _min.x, _max.x), Mathf.Clamp(_vec.y, _min.y, _max.y), _vec.z);

        public static Vector2 toVector2(this Vector3 _vec) => new Vector2(_vec.x, _vec.y);

        /// <summary>
        /// z is 0.
        /// </summary>
        public static Vector3 toVector3(this Vector2 _vec) => new Vector3(_vec.x, _vec.y, 0);

        public static Vector2Int toVector2Int(this STupple<int, int> _tupple) => new Vector2Int(_tupple.type_1, _tupple.type_2);

        /// <summary>
        /// The coroutine belongs to _mono; disabling or destroying that object stops it.
        /// </summary>
        public static Coroutine start(this MonoBehaviour _mono, IEnumerator _routine) => _mono.StartCoroutine(_routine);
    }

    /// <summary>
    /// Dot-call forms of Extensions members that are also called by bare name through
    /// `using static`, which only reaches methods that are not extensions. One class can't hold
    /// both forms, as they have the same parameters.
    /// </summary>
    public static class ExtensionForms
    {
        public static List<T> makeListFromItem<T>(this T _item) => Extensions.makeListFromItem(_item);

        public static float easeInOutFunc(this float _f) => Extensions.easeInOutFunc(_f);
    }
}
