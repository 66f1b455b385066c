/*
 * Array and list helpers built on delegates: in-place sorts by a selected key, find and filter by
 * a predicate, projection, min and max by key, and shuffling.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class CollectionHelper
{
    public delegate bool FindHandler<T>(T item);
    public delegate TKey SelectHandler<TSource, TKey>(TSource source);

    public static void OrderBy<T, TKey>(T[] array, SelectHandler<T, TKey> handler) where TKey : IComparable<TKey>
    {
        // Exchange sort in O(n²) in which each position i takes the smallest remaining key by
        // swapping. Equal keys are not swapped directly, but earlier swaps can still reorder them,
        // so keys A2,B2,C1 end as C1,B2,A2.
        for (int i = 0; i < array.Length - 1; i++) {
            for (int j = i + 1; j < array.Length; j++) {
                if (handler(array[i]).CompareTo(handler(array[j])) > 0) {
                    var temp = array[i];
                    array[i] = array[j];
                    array[j] = temp;
                }
            }
        }
    }

    public static void OrderBy<T, TKey>(List<T> list, SelectHandler<T, TKey> handler) where TKey : IComparable<TKey>
    {
        for (int i = 0; i < list.Count - 1; i++) {
            for (int j = i + 1; j < list.Count; j++) {
                if (handler(list[i]).CompareTo(handler(list[j])) > 0) {
                    var temp = list[i];
                    list[i] = list[j];
                    list[j] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Same exchange sort with the comparison reversed, largest key first; TKey here needs only
    /// non-generic IComparable.
    /// </summary>
    public static void OrderByDescending<T, TKey>(T[] array, SelectHandler<T, TKey> handler) where TKey : IComparable
    {
        for (int i = 0; i < array.Length - 1; i++) {
            for (int j = i + 1; j < array.Length; j++) {
                if (handler(array[i]).CompareTo(handler(array[j])) < 0) {
                    var temp = array[i];
                    array[i] = array[j];
                    array[j] = temp;
                }
            }
        }
    }

    public static T Find<T>(T[] array, FindHandler<T> handler)
    {
        foreach (var item in array) {
            if (handler(item)) {
                return item;
            }
        }
        // No match returns default(T), which is null for reference types and cannot be told apart
        // from a matched default.
        return default(T);
    }

    public static T[] FindAll<T>(T[] array, FindHandler<T> handler)
    {
        var list = new List<T>();
        foreach (var item in array) {
            if (handler(item)) {
                list.Add(item);
            }
        }
        // Returns null rather than an empty array when nothing matches, so callers must check
        // before use.
        return list.Count > 0 ? list.ToArray() : null;
    }

    public static TKey[] Select<T, TKey>(T[] array, SelectHandler<T, TKey> handler)
    {
        TKey[] result = new TKey[array.Length];
        for (int i = 0; i < array.Length; i++) {
            result[i] = handler(array[i]);
        }
        return result;
    }

    public static T Min<T, TKey>(this IList<T> array, SelectHandler<T, TKey> handler) where TKey : IComparable
    {
        // Starts at index 0, so an empty list throws on the final access; ties keep the earliest
        // element.
        int minIndex = 0;
        for (int i = 1; i < array.Count; i++) {
            if (handler(array[i]).CompareTo(handler(array[minIndex])) < 0) {
                minIndex = i;
            }
        }
        return array[minIndex];
    }

    public static T Max<T, TKey>(this IList<T> array, SelectHandler<T, TKey> handler) where TKey : IComparable
    {
        int maxIndex = 0;
        for (int i = 1; i < array.Count; i++) {
            if (handler(array[i]).CompareTo(handler(array[maxIndex])) > 0) {
                maxIndex = i;
            }
        }
        return array[maxIndex];
    }

    public static void Shuffle<T>(this IList<T> list, int? seed = null)
    {
        var rng = seed != null ? new System.Random(seed.Value) : new System.Random();
        int n = list.Count;
        // Fisher–Yates in place: working from the end, slot n swaps with a random index in 0..n,
        // and a given seed repeats the same order.
        while (n > 1) {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

}
