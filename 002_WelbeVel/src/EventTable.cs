/*
 * Maps string keys to UnityEvents set up in the inspector, so other code, such as Timeline event
 * clips, can look up an event by name and invoke it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventTable : MonoBehaviour
{
    [System.Serializable]
    struct Entry
    {
        public string m_Key;
        public UnityEvent m_Event;
    }

    [SerializeField]
    List<Entry> m_Entries = new List<Entry>();

    /// <summary>
    /// The search is linear, and with duplicate keys the first entry wins. With addIfNotFound, an
    /// entry with a new empty UnityEvent is appended and returned; otherwise the result is null.
    /// </summary>
    public UnityEvent GetEvent(string key, bool addIfNotFound = false)
    {
        for (int i = 0; i < m_Entries.Count; ++i)
        {
            if (m_Entries[i].m_Key == key)
            {
                return m_Entries[i].m_Event;
            }
        }

        if (addIfNotFound)
        {
            m_Entries.Add(new Entry() { m_Key = key, m_Event = new UnityEvent() });
            return m_Entries[m_Entries.Count - 1].m_Event;
        }

        return null;
    }

    public int IndexOf(UnityEvent evt)
    {
        for (int i = 0; i < m_Entries.Count; ++i)
        {
            if (m_Entries[i].m_Event == evt)
                return i;
        }

        return -1;
    }
}
