/*
 * Defines an inspector attribute for fields that records the name of another field, an inverse
 * flag and a set of comparison values. It stores them in a ConditionalData, with each value turned
 * into its string form.
 */
using System.Linq;
using System;
using UnityEngine;

namespace GaldeRex
{
    #region Conditional Enum Field

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class ConditionalFieldAttribute : PropertyAttribute
    {
        public readonly ConditionalData Data;

        /// <summary>
        /// True whenever the constructor has run, since it always assigns Data.
        /// </summary>
        public bool IsSet { get { return Data != null; } }

        public ConditionalFieldAttribute(string fieldToCheck, bool inverse = false, params object[] compareValues)
        {
            Data = new ConditionalData(fieldToCheck, inverse, compareValues);
        }
    }

    public class ConditionalData
    {
        private readonly string       field_to_check;
        private readonly bool         inverse;
        private readonly string[] values_to_compare;

        /// <summary>
        /// Each compare value is converted with ToString, so a null entry throws during
        /// construction.
        /// </summary>
        public ConditionalData(string _field, bool _inverse = false, params object[] _compare)
            => (field_to_check, inverse, values_to_compare) = (_field, _inverse, _compare.Select(_c => _c.ToString()).ToArray());
    }
    #endregion
}
