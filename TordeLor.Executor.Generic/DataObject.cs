/*
 * Base for objects that keep their values in a lazily created DataCollection and persist it as
 * XML. Save serializes the collection into a memory stream and writes that to a newly created
 * file; Load reads a file and replaces the whole collection. Each serializer comes from
 * SerializerFactory for XmlDataCollection plus the optional extra types and is locked while in
 * use, so callers that share one take turns.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml.Serialization;
using TordeLor.Common;
using TordeLor.Engine;


namespace TordeLor.Executor.Generic
{
    public abstract class DataObject
    {
        // [Properties]
        protected DataCollection Data // accessor
        {
            get
            {
                // Created on first access, so a new or cleared object reads as an empty
                // collection.
                if (_data == null)
                {
                    _data = new DataCollection();
                }
                return _data;
            }
        }


        // [Fields]
        private DataCollection _data;


        // [Methods]
        public void Clear()
        {
            // The next access to Data creates a fresh empty collection.
            _data = null;
        }

        public virtual void Save(string path, Type[] xmlTypes = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream fs = File.Create(path))
            using (MemoryStream ms = Serialize(xmlTypes))
            {
                ms.WriteTo(fs);
            }
        }

        public virtual void Load(string path, Type[] xmlTypes = null)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                Deserialize(fs, xmlTypes);
            }
        }


        /// <summary>
        /// Appends extra to array and returns the result, which may be a new array. Example: [a, b]
        /// with c resizes to length 3, sets length = 3 - 1 = 2 and copies c to index 2; a null
        /// array yields just [c].
        /// </summary>
        protected static T[] Combine<T>(T[] array, params T[] extra)
        {
            int length = 0;
            if (array != null)
            {
                Array.Resize(ref array, array.Length + extra.Length);
                length = array.Length - extra.Length;
            }
            else
            {
                array = new T[extra.Length];
            }
            Array.Copy(extra, 0, array, length, extra.Length);
            return array;
        }

        protected MemoryStream Serialize(Type[] xmlTypes)
        {
            MemoryStream ms = new MemoryStream();
            XmlSerializer serializer = SerializerFactory.Get(
                typeof(XmlDataCollection), xmlTypes);
            lock (serializer)
            {
                serializer.Serialize(ms, (XmlDataCollection)Data.Serialize());
            }
            // Rewound so a caller reading the stream starts at its first byte.
            ms.Position = 0;
            return ms;
        }

        protected void Deserialize(Stream stream, Type[] xmlTypes = null)
        {
            XmlSerializer serializer = SerializerFactory.Get(
                typeof(XmlDataCollection), xmlTypes);
            lock (serializer)
            {
                XmlDataCollection xdc = (XmlDataCollection)serializer.Deserialize(stream);
                // Replaces the entire collection rather than merging into it.
                _data = (DataCollection)xdc.Deserialize();
            }
        }


    }
}
