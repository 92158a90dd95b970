/*
 * Marks a property that the Container fills when it builds up the object.
 */
using System;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DependencyAttribute : Attribute
    {
    }
}
