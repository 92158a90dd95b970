/*
 * Fills properties of an object, or static properties of a type when the target is null, from a
 * dictionary of strings: each key names a property, public or not, and its value is converted to
 * the property's type (String, Int32, DateTime, or IEnumerable<String> split on '|').
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace DRARITEC.BuildUtils
{
    public class ReflectionUtils
    {
        #region Public API

            public static void InitObjectFromDictionary(Type type, Object target, Dictionary<String, String> data, BindingFlags flags)
            {
                foreach (KeyValuePair<String, String> pair in data)
                {
                    PropertyInfo property = type.GetProperty(pair.Key, flags | BindingFlags.Public | BindingFlags.NonPublic);
                    if (property != null)
                    {
                        property.SetValue(target, ConvertValue(pair.Value, property.PropertyType));
                    }
                }
            }

        #endregion

        #region Helpers

            private static Object ConvertValue(String value, Type type)
            {
                if (type == typeof(Int32))
                {
                    return Int32.Parse(value, CultureInfo.InvariantCulture);
                }
                if (type == typeof(DateTime))
                {
                    return DateTime.Parse(value, CultureInfo.InvariantCulture);
                }
                if (type == typeof(IEnumerable<String>))
                {
                    return value.Split(new Char[] { '|' });
                }
                return value;
            }

        #endregion
    }
}
