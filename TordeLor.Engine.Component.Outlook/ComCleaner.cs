/*
 * Keeps the COM objects a piece of code takes from the native add-in and releases them all when
 * it is disposed. Get and Items take objects into its care and hand them back; Remove takes one
 * out again, for an object that outlives the cleaner. Objects that are not COM objects are
 * handed back untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Engine.Component.Outlook
{
    public sealed class ComCleaner : IDisposable
    {
        readonly List<object> objects = new List<object>();

        public T Get<T>(object obj)
        {
            if (obj != null && Marshal.IsComObject(obj) && !objects.Contains(obj))
            {
                objects.Add(obj);
            }
            return (T)obj;
        }

        public IList<T> Items<T>(IEnumerable<T> items)
        {
            return Items<T>((IEnumerable)items);
        }

        public IList<T> Items<T>(IEnumerable items)
        {
            List<T> list = new List<T>();
            if (items != null)
            {
                foreach (object item in items)
                {
                    list.Add(Get<T>(item));
                }
            }
            return list;
        }

        public T Remove<T>(T obj)
        {
            objects.Remove(obj);
            return obj;
        }

        public void Dispose()
        {
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                Marshal.ReleaseComObject(objects[i]);
            }
            objects.Clear();
        }
    }
}
