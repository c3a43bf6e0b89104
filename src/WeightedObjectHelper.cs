using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Helper functions for IWeightedObject, such as selecting a random object from a collection.
/// </summary>
public static class WeightedObjectHelper
{
    /// <summary>
    /// Select a random object from a list, taking into account each of their weights.
    /// If none of the elements have weights, it returns the default value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objects"></param>
    /// <returns></returns>
    public static T get_random_object<T>(IList<T> objects) where T : IWeightedObject
    {
        // Base case: Empty list, return null.
        if (objects.Count <= 0)
        {
            // The default is null for reference types. Callers must handle it here and for a zero
            // total.
            return default(T);
        }

        // Get the total weight
        int total_weight = get_total_weight(objects);

        if (total_weight == 0)
        {
            // Nobody is selectable, exit with default.
            return default(T);
        }

        // Random range between: [0, total_weight - 1]
        int pick = UnityEngine.Random.Range(0, total_weight);
        
        for (int i = 0; i < objects.Count; ++i)
        {
            // Each step subtracts the running weight. With weights 2, 0, 3 (total 5), picks 0–1
            // return the first item and 2–4 return the third. A zero or negative weight can never
            // be chosen.
            pick -= Mathf.Max(objects[i].Weight, 0);
            
            if (pick < 0)
            {
                return objects[i];
            }
        }

        return default(T);
    }

    /// <summary>
    /// Get the total weighted values of this list. Negative weights count as zero.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objects"></param>
    /// <returns></returns>
    public static int get_total_weight<T>(this IList<T> objects) where T : IWeightedObject
    {
        // The sum can overflow int if the weights are very large.
        int total_weight = 0;
        
        for (int i = 0; i < objects.Count; ++i)
        {
            total_weight += Mathf.Max(objects[i].Weight, 0);
        }

        return total_weight;
    }

    /// <summary>
    /// Extension method for get_random_object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <returns></returns>
    public static T get_random_weighted_entry<T>(this IList<T> source) where T : IWeightedObject
    {
        return get_random_object(source);
    }
}
// End of class: WeightedObjectHelper
