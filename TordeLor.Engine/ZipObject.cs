/*
 * Models a zip archive as a DotNetZip ZipFile held in ZipObject.Native, next to a list of
 * ZipItemObject.Node items. Each item is either a name with a DataStream or a reference to an
 * entry of a ZipFile. Edits to the item list are applied both to the ZipFile and to the list kept
 * on ZipObject, whose positions give the entry names to remove or replace. After each edit the
 * Data property's stored value is reset, and the archive is saved when it has a file name. Reading
 * Data writes the archive to a stream and reloads it; setting Data reads a new archive from the
 * given stream.
 */
using System;
using Ionic.Zip;
using System.Collections;
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Engine
{
    /// <summary>
    /// Represents an item of a zip archive.
    /// </summary>
    public partial class ZipItemObject : BaseObject
    {
        internal sealed partial class Node
        {
            /// <summary>
            /// One constructor sets zip and entry, the other sets name and data.
            /// </summary>
            ZipFile zip;
            ZipEntry entry;
            string name;
            DataStream data;

            /// <summary>
            /// Creates an item that is not yet in any archive, from a name and its data.
            /// </summary>
            public Node(string name, DataStream data)
            {
                this.name = name;
                this.data = data;
            }

            /// <summary>
            /// Wraps an entry that already exists in the given archive.
            /// </summary>
            public Node(ZipFile zip, ZipEntry current)
            {
                this.zip = zip;
                this.entry = current;
            }
        }

        #region Static methods

        /// <summary>
        /// A new object gets a clone of the source item; otherwise it gets an item with an empty
        /// name and an empty stream.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            if (obj != null)
                return ((Node)obj.Native).Clone();
            
            return new Node(string.Empty, new DataStream());
        }

        private static object GetData(BaseObject objProp)
        {
            return ((Node)objProp.Parent.Native).Data;
        }

        private static void SetData(BaseObject objParent, BaseObject newValue)
        {
            Node node = (Node)objParent.Native;
            node.Data = (DataStream)newValue.Native;
            objParent.Native = node;
        }

        private static object GetName(BaseObject objProp)
        {
            return ((Node)objProp.Parent.Native).Name;
        }

        private static void SetName(BaseObject objParent, BaseObject newValue)
        {
            Node node = (Node)objParent.Native;
            // ToString turns the incoming value into the item name.
            node.Name = newValue.Native.ToString();
            objParent.Native = node;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the name of zip archive item.
        /// </summary>
        [PropertyMetadata(typeof(FilenameObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyName = "Name";

        /// <summary>
        /// Gets or sets the data of the item.
        /// </summary>
        [PropertyMetadata(typeof(DataObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyData = "Data";

        #endregion
    }

    /// <summary>
    /// Represents a zip archive.
    /// </summary>
    public class ZipObject : BaseObject
    {
        [PropertyMetadata(typeof(ZipItemObject), 
            PropertyFlags.CanRead | PropertyFlags.CanWrite | PropertyFlags.List)]
        public const string PropertyItems = "Items";

        [PropertyMetadata(typeof(DataObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyData = "Data";

        /// <summary>
        /// Kept parallel to the archive's entries, so an index used in Delete or Replace finds the
        /// name of the entry to remove.
        /// </summary>
        private List<ZipItemObject.Node> items = new List<ZipItemObject.Node>();

        #region Static methods

        /// <summary>
        /// Returns a new, empty ZipFile created with UTF-8 encoding.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            if (obj != null)
            {
                ZipFile zip = (ZipFile)obj.Native;
            }
            
            return new ZipFile(System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Items are built from the archive's current entries, not from the items list, each
        /// wrapping the ZipFile and its entry.
        /// </summary>
        private static object GetItems(BaseObject objProp)
        {
            ZipFile zip = (ZipFile)objProp.Parent.Native;
            IList items = (IList)ListObject.CreateNative(null);

            foreach (ZipEntry entry in zip.Entries)
            {
                items.Add(new ZipItemObject.Node(zip, entry));
            }

            return items;
        }

        /// <summary>
        /// Rebuilds the archive from the given list, emptying both the entries and the items list
        /// first. Each item's stream is rewound before it is added so its whole content goes into
        /// the entry.
        /// </summary>
        private static void SetItems(BaseObject objParent, BaseObject newValue)
        {
            ZipObject zipObj = ((ZipObject)objParent);
            zipObj.items.Clear();
            ZipFile zip = (ZipFile)zipObj.Native;
            zip.RemoveEntries(new List<ZipEntry>(zip.Entries));
            DataStream data;
            
            foreach (ZipItemObject.Node currentItem in (IList)newValue.Native)
            {
                data = currentItem.Data;
                data.Position = 0;
                zip.AddEntry(currentItem.Name, data);
                zipObj.items.Add(currentItem);
            }
            
            // The archive is saved only when it has a file name; one that lives only in memory is
            // written out through the Data getter.
            if (!string.IsNullOrEmpty(zip.Name))
                zip.Save();

            objParent.Native = zip;
        }

        /// <summary>
        /// A null index means all items for Delete, the end for Insert and the last item for
        /// Replace. On Insert, native returns the item that was added.
        /// </summary>
        private static void UpdateItems(BaseObject objListProp,
            UpdatePropertyAction action, object index, ref object native)
        {
            ZipFile zip = (ZipFile)objListProp.Parent.Native;
            ZipObject zipObj = ((ZipObject)objListProp.Parent);
            ZipItemObject.Node newItem;
            UInt32 pos;
            string itemName;
            int itemIndex;

            switch (action)
            {
                case UpdatePropertyAction.Delete:                    
                    if (index == null)
                    {
                        // Without an index, all entries are removed and the items list is emptied.
                        zip.RemoveEntries(new List<ZipEntry>(zip.Entries));
                        zipObj.items.Clear();
                    }
                    else
                    {
                        zip.RemoveEntry(zipObj.items[(int)index].Name);
                        zipObj.items.RemoveAt((int)index);
                    }
                    break;
                case UpdatePropertyAction.Insert:
                    // Without a supplied item, a new one gets the first name from item1 upward
                    // that the archive does not contain, with empty data. Example: with item1 and
                    // item2 present, the new item is item3.
                    if (native == null)
                    {
                        pos = 1;
                        while (true)
                        {
                            itemName = "item" + pos;

                            if (!zip.ContainsEntry(itemName))
                            {
                                newItem = new ZipItemObject.Node(itemName, new DataStream());
                                break;
                            }

                            pos++;
                        }
                    }
                    else
                    {
                        // A supplied item is cloned, so the archive and the caller do not share
                        // the same node.
                        newItem = ((ZipItemObject.Node)native).Clone();
                    }

                    if (index == null)
                        zipObj.items.Add(newItem);
                    else
                        zipObj.items.Insert((int)index, newItem);

                    // The new item is written into the archive, and the added node is handed back
                    // through native.
                    newItem.AddTo(zip);
                    native = newItem;
                    break;
                case UpdatePropertyAction.Replace:
                    itemIndex = index != null ? (int)index : zipObj.items.Count - 1;
                    // This compares references: replacing an item with itself does nothing.
                    // Otherwise the old entry is removed by name and a clone of the new item is
                    // added in its place.
                    if (zipObj.items[itemIndex] != (ZipItemObject.Node)native)
                    {
                        zip.RemoveEntry(zipObj.items[itemIndex].Name);
                        newItem = ((ZipItemObject.Node)native).Clone();
                        newItem.AddTo(zip);
                        zipObj.items[itemIndex] = newItem;
                    }
                    break;
            }

            // The Data property's stored value is reset after every list edit, because the archive
            // content has changed.
            zipObj.Properties[PropertyData].Native = null;

            if (!string.IsNullOrEmpty(zip.Name))
                zip.Save();
        }

        /// <summary>
        /// Saves the archive into a new stream, rewinds it and reads it back as a fresh ZipFile
        /// that becomes Native, so later edits work on the archive loaded from the returned bytes.
        /// </summary>
        private static object GetData(BaseObject objProp)
        {
            ZipFile zip = (ZipFile)objProp.Parent.Native;
            DataStream data = new DataStream();

            zip.Save(data);
            data.Position = 0;
            zip = ZipFile.Read(data);
            objProp.Parent.Native = zip;

            return data;
        }

        /// <summary>
        /// The stream is rewound so reading starts at the beginning of the archive. The items list
        /// is rebuilt from the archive's entries.
        /// </summary>
        private static void SetData(BaseObject objParent, BaseObject newValue)
        {
            DataStream data = (DataStream)newValue.Native;
            data.Position = 0;
            ZipFile zip = ZipFile.Read(data);
            objParent.Native = zip;
            ZipObject zipObj = (ZipObject)objParent;
            zipObj.items.Clear();
            foreach (ZipEntry entry in zip.Entries)
                zipObj.items.Add(new ZipItemObject.Node(zip, entry));
        }


        #endregion

        #region Class overrides

        /// <summary>
        /// The items list is cleared together with the base initialization, so no items from before
        /// are kept.
        /// </summary>
        public override void Initialize(bool clear)
        {
            base.Initialize(clear);
            items.Clear();
        }

        /// <summary>
        /// Disposes the current archive when the native value is cleared.
        /// </summary>
        protected override void ClearNative()
        {
            ((ZipFile)Native).Dispose();
        }

        #endregion
    }
}
