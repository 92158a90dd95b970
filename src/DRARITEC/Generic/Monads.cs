/*
 * Runs an action on every element of a sequence.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.Generic.Monads
{
    public static class EnumerableMonads
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}
