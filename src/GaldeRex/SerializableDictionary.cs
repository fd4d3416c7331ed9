using System;
using UnityEngine;  
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GaldeRex
{
    [Serializable]
    public class SerializableDictionary {}

    /// <summary>
    /// A dictionary BinaryFormatter can save and load, as in SaveData.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Declaring the serialization constructor removes the implicit parameterless one, so it is
        /// declared explicitly.
        /// </summary>
        public SerializableDictionary() {}

        /// <summary>
        /// Used by BinaryFormatter when loading.
        /// </summary>
        protected SerializableDictionary(SerializationInfo _info, StreamingContext _context) : base(_info, _context) {}
    }
}
