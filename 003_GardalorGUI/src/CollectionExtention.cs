/*
 * Adds an extension method that reports whether two collections hold the same elements, ignoring
 * order and repeat counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI
{
    static class CollectionExtention
    {
        public static bool Identical<T>(this ICollection<T> first, ICollection<T> second)
        {
            return first.All(second.Contains) && second.All(first.Contains);
        }
    }
}
