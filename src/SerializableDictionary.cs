/*
 * Lets Unity's serializer store a Dictionary by mirroring it into parallel key and value arrays.
 * OnBeforeSerialize copies the entries out in enumeration order. OnAfterDeserialize rebuilds the
 * dictionary from those arrays and then releases them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private TKey[] m_keys;
    [SerializeField]
    private TValue[] m_values;

    public SerializableDictionary() { }
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict.Count)
    {
        foreach (var src in dict)
            this[src.Key] = src.Value;
    }

    public void CopyFrom(IDictionary<TKey, TValue> dict)
    {
        this.Clear();
        foreach (var src in dict)
            this[src.Key] = src.Value;
    }

    /// <summary>
    /// Rebuilds only when both arrays exist and have equal length; otherwise the current contents
    /// stay. A repeated key keeps its later value, because the indexer overwrites instead of
    /// throwing.
    /// </summary>
    public void OnAfterDeserialize()
    {
        // Check we can actually use the serialized fields
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
        {
            this.Clear();
            int numEntries = m_keys.Length;
            for (int i = 0; i < numEntries; ++i)
                this[m_keys[i]] = m_values[i];

            // Free up the memory taken by the serialized fields.
            m_keys = null;
            m_values = null;
        }
    }

    public void OnBeforeSerialize()
    {
        int numEntries = Count;
        m_keys = new TKey[numEntries];
        m_values = new TValue[numEntries];

        int i = 0;
        foreach (var kvp in this)
        {
            m_keys[i] = kvp.Key;
            m_values[i] = kvp.Value;
            ++i;
        }
    }
}
