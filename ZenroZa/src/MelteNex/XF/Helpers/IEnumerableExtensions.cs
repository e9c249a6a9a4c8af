using System;
using System.Collections.Generic;

namespace MelteNex.XF.Helpers
{
    public static class IEnumerableExtensions
    {
        /// <summary>   
        /// Faster alternative to Linq Select().IndexOf().
        /// Finds index of element, or returns -1 if element not found.
        /// </summary>
        /// <typeparam name="T">Collection type</typeparam>
        /// <param name="list">List of objects</param>
        /// <param name="item">Item to find index in collection</param>
        /// <returns>Index of item</returns>
        public static int IndexOf<T>(this IList<T> list, T item)
        {
            // The list element's Equals decides the match, and the first match wins. An empty list
            // returns -1.
            for (var i = 0; i < list.Count; ++i)
            {
                var current = list[i];
                if (current == null ? item == null : current.Equals(item))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Faster alternative to Linq Select().IndexOf().
        /// Finds index of element, or returns -1 if element not found. 
        /// Works with Enumerables, so slower than IList extension method.
        /// </summary>
        /// <typeparam name="T">Collection type</typeparam>
        /// <param name="collection">Collection of objects</param>
        /// <param name="item">Item to find index in collection</param>
        /// <returns>Index of item</returns>
        public static int IndexOf<T>(this IEnumerable<T> collection, T item)
        {
            // Walks the sequence once, counting positions, and stops at the first match. -1 means
            // no match or an empty sequence.
            var index = 0;
            var enumerator = collection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                if (current == null ? item == null : current.Equals(item))
                    return index;

                index++;
            }

            return -1;
        }
    }
}
