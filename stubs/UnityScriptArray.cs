// Stand-in for UnityScript.Lang.Array, the dynamic array of UnityScript: a small list written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    /// <summary>
    /// Only Add and ToBuiltin are given here; the UnityScript Array also has members such as Push,
    /// Pop, Join and length.
    /// </summary>
    public class Array
    {
        private readonly List<object> items;

        public Array(int capacity)
        {
            items = new List<object>(capacity > 0 ? capacity : 0);
        }

        public Array(IEnumerable items)
        {
            this.items = new List<object>();
            if (items == null) return;
            foreach (object item in items) this.items.Add(item);
        }

        public void Add(object value)
        {
            items.Add(value);
        }

        public System.Array ToBuiltin(Type elementType)
        {
            System.Array result = System.Array.CreateInstance(elementType, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                object value = items[i];
                if (value != null && !elementType.IsInstanceOfType(value) && value is IConvertible)
                    value = Convert.ChangeType(value, elementType);
                result.SetValue(value, i);
            }
            return result;
        }
    }
}
