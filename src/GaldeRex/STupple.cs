using System;

namespace GaldeRex
{
    /// <summary>
    /// A pair the engine's inspector and BinaryFormatter can both save, unlike a tuple.
    /// </summary>
    [Serializable]
    public struct STupple<T1, T2>
    {
        public T1 type_1;
        public T2 type_2;

        public STupple(T1 _type_1, T2 _type_2)
        {
            type_1 = _type_1;
            type_2 = _type_2;
        }

        public (T1, T2) get() => (type_1, type_2);
    }
}
