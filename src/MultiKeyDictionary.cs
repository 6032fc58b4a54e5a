/*
 * Maps a pair of keys to a value by nesting one dictionary per outer key; reading the indexer with
 * an unknown outer key inserts an empty inner dictionary, while the two-key ContainsKey never
 * inserts.
 */
using System.Collections.Generic;

/// <summary>
/// 双key的字典
/// </summary>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                this.Add(key, new Dictionary<T2, T3>());
            Dictionary<T2, T3> inner;
            TryGetValue(key, out inner);
            return inner;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> inner;
        TryGetValue(key1, out inner);
        if (inner == null)
            return false;
        return inner.ContainsKey(key2);
    }
}
