/*
 * Wraps a private Dictionary so that its contents change only through Add and Remove. Each change
 * that succeeds raises CollectionChanged, carrying the affected key/value pair as a single item.
 * Lookups and enumeration pass straight to the inner dictionary and raise nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace FenviDex
{
    /// <summary>
    /// A dictionary that raises CollectionChanged when an entry is added or removed. Not
    /// thread-safe: GlobalScriptVariables guards it with its own lock.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public Dictionary<TKey, TValue>.ValueCollection Values
        {
            get { return m_dictionary.Values; }
        }

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a duplicate or null key before the event line runs, so
            // listeners hear only of entries that actually went in.
            m_dictionary.Add(key, value);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
        }

        public bool Remove(TKey key)
        {
            TValue value;
            // The value is fetched before removing so the Remove event can carry the full pair; a
            // missing key returns false without raising an event.
            if (!m_dictionary.TryGetValue(key, out value))
                return false;

            m_dictionary.Remove(key);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value));
            return true;
        }

        public bool ContainsKey(TKey key)
        {
            return m_dictionary.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return m_dictionary.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return m_dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> item)
        {
            // No index is passed to the event args, so handlers receive -1 as the item's position.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, item));
        }
    }
}
