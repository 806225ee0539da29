// Replacement of the UnityScript runtime's UnityRuntimeServices (UnityScript is not served here): the for-in enumeration helpers the decompiled code calls.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new EmptyEnum();

        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null) return EmptyEnumerator;
            IEnumerator e = obj as IEnumerator;
            if (e != null) return e;
            IList list = obj as IList;
            if (list != null && !(obj is IDictionary)) return new ListEnumerator(list);
            IEnumerable items = obj as IEnumerable;
            if (items != null) return items.GetEnumerator();
            throw new InvalidCastException("Cannot iterate over an instance of " + obj.GetType());
        }

        public static void Update(IEnumerator e, object newValue)
        {
            ListEnumerator le = e as ListEnumerator;
            if (le != null) le.Set(newValue);
        }

        class EmptyEnum : IEnumerator
        {
            public object Current { get { throw new InvalidOperationException("The enumerator is empty"); } }
            public bool MoveNext() { return false; }
            public void Reset() { }
        }

        class ListEnumerator : IEnumerator
        {
            readonly IList list;
            int index = -1;
            public ListEnumerator(IList list) { this.list = list; }
            public object Current { get { return list[index]; } }
            public bool MoveNext() { return ++index < list.Count; }
            public void Reset() { index = -1; }

            public void Set(object value)
            {
                if (index < 0 || index >= list.Count || list.IsReadOnly) return;
                if (!Equals(list[index], value)) list[index] = value;
            }
        }
    }
}
