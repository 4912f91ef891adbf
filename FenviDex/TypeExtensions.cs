using System;
using System.Collections;
using System.Collections.Generic;

namespace FenviDex
{
    /// <summary>
    /// Type tests written as extension methods. Where GlobalFunctions already has the test
    /// (GlobalFunctions is a struct, so it cannot hold extensions) the call is passed on to it.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Integral types and float, double and decimal. Enums, bool and char are not numeric.
        /// </summary>
        public static bool IsNumeric(this Type type)
        {
            if (type == null || type.IsEnum)
                return false;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers with a fractional part: float, double and decimal.
        /// </summary>
        public static bool IsDecimal(this Type type)
        {
            return type == typeof(float) || type == typeof(double) || type == typeof(decimal);
        }

        /// <summary>
        /// Any enumerable type except string, e.g. List&lt;T&gt;, arrays and dictionaries.
        /// </summary>
        public static bool IsCollection(this Type type)
        {
            return type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type);
        }

        public static bool IsDictionaryType(this Type type)
        {
            return GlobalFunctions.IsDictionaryType(type);
        }

        /// <summary>
        /// A pair holding a new instance of the first and of the second generic argument, so the
        /// caller can read the key and value types from it. GlobalFunctions.GetKeyValuePair takes
        /// a pair instance, not its type.
        /// </summary>
        public static KeyValuePair<object, object> GetKeyValuePair(this Type type)
        {
            Type[] genericArguments = type.GetGenericArguments();
            return new KeyValuePair<object, object>(GlobalFunctions.CreateInstance(genericArguments[0]),
                GlobalFunctions.CreateInstance(genericArguments[1]));
        }

        public static Type GetContainerItemType(this Type containerType)
        {
            return GlobalFunctions.GetContainerItemType(containerType);
        }

        public static object CreateInstance(this Type type, params object[] args)
        {
            return GlobalFunctions.CreateInstance(type, args);
        }

        public static bool IsTypeOrSubType(this Type inType, Type compareType)
        {
            return GlobalFunctions.IsTypeOrSubType(inType, compareType);
        }

        public static bool IsTypeSystem(this Type type)
        {
            return GlobalFunctions.IsTypeSystem(type);
        }
    }
}
