/*
 * Returns a random element; the int Range excludes Count, and an empty list throws.
 */
using System.Collections.Generic;

namespace JellyTools.Extensions
{
    public static class ListExtensions
    {
        public static T GetRandom<T>(this List<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
