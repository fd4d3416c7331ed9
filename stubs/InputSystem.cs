// Stand-in for the engine's Input System package: the callback context an input action passes to
// its handlers, built by the host from a phase and a value.
using System;
using System.Globalization;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled,
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;

            public CallbackContext(InputActionPhase _phase, object _value = null)
            {
                phase = _phase;
                value = _value;
            }

            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            /// <summary>The value given, converted to T (numbers convert between types); default when none was given.</summary>
            public T ReadValue<T>() where T : struct
            {
                if (value == null) return default;
                if (value is T t) return t;
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                throw new InvalidOperationException($"Cannot read value of type {typeof(T).Name} from a value of type {value.GetType().Name}");
            }
        }
    }
}
