using System;
using System.Collections.Generic;

/// <summary>
/// Class that picks random items based on their weights
/// </summary>
public class WeightedRandomizer<T>
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="weights">Dict with the pair <ItemType, Weight>.</param>
    public WeightedRandomizer(Dictionary<T, int> weights)
    {
        _weights = weights;
    }

    /// <summary>
    /// Returns a random item in the list based on the weight.
    /// </summary>
    public T TakeOne()
    {
        var list = Sort(_weights);
        int totalWeight = 0;
        foreach (var w in _weights)
        {
            totalWeight += w.Value;
        }

        // The upper bound is exclusive, so chance lies in [0, totalWeight). Example: weights 1 and
        // 3 map chance 0 to the first item and 1 to 3 to the second.
        int chance = _random.Next(0, totalWeight);
        // This is kept when no item claims chance, as when all weights are zero; an empty
        // dictionary throws here.
        var result = list[list.Count - 1].Key;
        foreach (var item in list)
        {
            if (chance < item.Value)
            {
                result = item.Key;
                break;
            }

            chance -= item.Value;
        }

        return result;
    }

    /// <summary>
    /// Sorts item by weight, from lower to higher.
    /// </summary>
    /// <param name="weights">Dict with the pair <ItemType, Weight>.</param>
    /// <returns>Sorted list of weights, from lower to higher number.</returns>
    private List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights)
    {
        var list = new List<KeyValuePair<T, int>>(weights);
        list.Sort(
            delegate(KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair) { return firstPair.Value.CompareTo(nextPair.Value); });
        return list;
    }

    private static Random _random = new Random();
    private Dictionary<T, int> _weights;
}
