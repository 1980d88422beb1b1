/*
 * Specializes the typed result so its payload is a string-keyed dictionary, which every
 * constructor creates empty. Set and Remove return the same instance, so calls can be chained.
 */
using System.Collections.Generic;

namespace Dalvaren.Shared
{
    public class DictionaryReturn<T> : DataReturn<IDictionary<string, T>>
    {
        public DictionaryReturn() : base()
        {
            Data = new Dictionary<string, T>();
        }

        public DictionaryReturn(bool success) : base(success)
        {
            Data = new Dictionary<string, T>();
        }

        public DictionaryReturn(bool success, string message) : base(success, message)
        {
            Data = new Dictionary<string, T>();
        }

        public DictionaryReturn<T> Remove(string key)
        {
            // Removing a key that is absent is skipped without error.
            if (Data.ContainsKey(key))
            {
                Data.Remove(key);
            }

            return this;
        }

        public DictionaryReturn<T> Set(string key, T value)
        {
            // Assigning through the indexer adds a new key or overwrites an existing one, so a
            // duplicate key replaces the value instead of throwing.
            Data[key] = value;

            return this;
        }
    }
}
