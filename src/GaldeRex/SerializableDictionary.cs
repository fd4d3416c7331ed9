using System;
using UnityEngine;  

namespace GaldeRex
{
    [Serializable]
    public class SerializableDictionary {}
}
