/*
 * Classifies a Type as one of eleven built-in numeric primitives, either in plain form or wrapped
 * in Nullable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obrolia.Tools.Utils.Extensions
{
    public static class TypeExtensions
    {
        private static readonly HashSet<Type> NumericTypes = new HashSet<Type>
        {
            typeof(int),  typeof(double),  typeof(decimal),
            typeof(long), typeof(short),   typeof(sbyte),
            typeof(byte), typeof(ulong),   typeof(ushort),
            typeof(uint), typeof(float)
        };

        private static readonly HashSet<Type> NullableNumericTypes = new HashSet<Type>
        {
            typeof(int?),  typeof(double?),  typeof(decimal?),
            typeof(long?), typeof(short?),   typeof(sbyte?),
            typeof(byte?), typeof(ulong?),   typeof(ushort?),
            typeof(uint?), typeof(float?)
        };

        public static bool IsNumeric(this Type myType)
        {
            // Nullable.GetUnderlyingType unwraps int? to int, so both int and int? return true.
            // For a non-Nullable type it returns null, and the type itself is checked.
            return NumericTypes.Contains(Nullable.GetUnderlyingType(myType) ?? myType);
        }

        public static bool IsNullableNumeric(this Type myType)
        {
            // Only the Nullable forms match exactly, so typeof(int) returns false here.
            return NullableNumericTypes.Contains(myType);
        }
    }
}
