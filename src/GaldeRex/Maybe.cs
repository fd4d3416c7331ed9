/*
 * Represents an optional value that Unity can serialize, keeping the value and a presence flag in
 * hidden serialized fields. State is fixed at construction, and fmap and bind chain work that runs
 * only when a value is present.
 */
using UnityEngine;
using System;

namespace GaldeRex
{
    [Serializable]
    public class Maybe<T>
    {
        [SerializeField][HideInInspector]
        private T _value;
        [SerializeField][HideInInspector]
        private bool _is_some;


        public T value
        {
            get
            {
                return _value;
            }
            private set
            {
                _value = value;
            }
        }

        public bool is_some
        {
            get
            {
                return _is_some;
            }
            private set
            {
                _is_some = value;
            }
        }

        public Maybe(T _val)
        {
            this.value = _val;
            this.is_some = true;
        }

        /// <summary>
        /// Leaves _value at default(T), so read value only after checking is_some.
        /// </summary>
        public Maybe()
        {
            this.is_some = false;
        }

        public Maybe<A> fmap<A>(Func<T, A> _func)
        {
            if (is_some)
            {
                // The result counts as present even if _func returns null.
                return new Maybe<A>(_func(value));
            }
            else
            {
                return new Maybe<A>();
            }
        }

        public Maybe<A> bind<A>(Func<T, Maybe<A>> _func)
        {
            if (is_some)
            {
                // Returns _func's own Maybe, so an empty result from _func passes through without
                // extra nesting.
                return _func(value);
            }
            else
            {
                return new Maybe<A>();
            }
        }
    }
}
