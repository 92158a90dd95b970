// Stand-in for the DevTools library (FluffyUnderware.DevTools.Extensions): the array and sequence helpers the game calls.
using System;
using System.Collections.Generic;

namespace FluffyUnderware.DevTools.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this T[] array, Action<T> action)
        {
            foreach (T item in array)
            {
                action(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        public static void Sort<T>(this T[] array, Comparison<T> comparison)
        {
            Array.Sort(array, comparison);
        }
    }
}
