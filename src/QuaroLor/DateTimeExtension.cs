/*
 * Converts a DateTime to whole seconds since the 1970 UTC origin, dropping fractions; for example,
 * the origin plus 90.7 s gives 90.
 */
using System;

namespace QuaroLor
{
    internal static class DateTimeExtension
    {
        private static readonly DateTime _origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static int ToUnixTimestamp(this DateTime dateTime)
        {
            return (int)(dateTime - _origin).TotalSeconds;
        }
    }
}
