/*
 * A serializable pair of strings, with a parameterless constructor for serializers and one that
 * sets both fields.
 */
using System;

namespace TorvaRio
{
    [Serializable]
    public class StringStringEntry
    {
        public string key;
        public string value;

        public StringStringEntry()
        {
        }
        
        public StringStringEntry(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
