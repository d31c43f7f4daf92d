/*
 * Copies the items of a sequence into a new native list from ListObject.CreateNative(null), used
 * through IList. One overload stores items as given, one stores what the ComCleaner returns for
 * each, and the variant form wraps strings and byte arrays in engine objects. A null source gives
 * an empty list.
 */
using TordeLor.Common;
using System.Collections;
using System.Collections.Generic;


namespace TordeLor.Engine.Component.Outlook
{
    public static class EngineUtils
    {
        /// <summary>
        /// Stores the result of cc.Remove for each item, not the item itself, in source order.
        /// </summary>
        public static object CreateListObject(IEnumerable src, ComCleaner cc)
        {
            object o = null;
            IList lst = (IList)ListObject.CreateNative(null);

            if (src != null)
                foreach (object item in src)
                {
                    o = item;
                    lst.Add(cc.Remove(o));
                }

            return lst;
        }

        public static object CreateListObject(IEnumerable src)
        {
            object o = null;
            IList lst = (IList)ListObject.CreateNative(null);

            if (src != null)
                foreach (object item in src)
                {
                    o = item;
                    lst.Add(o);
                }

            return lst;
        }

        public static object CreateListVariant(IEnumerable src)
        {
            object o = null;
            IList lst = (IList)ListObject.CreateNative(null);

            if (src != null)
                foreach (object item in src)
                {
                    o = item;

                    BaseObject obj = null;

                    // A null item, or one of any type besides string and byte[], leaves obj null
                    // and is skipped, so the list can be shorter than src.
                    if (o is string)
                        obj = new StringObject() { Native = o };
                    else if (o is byte[])
                    {
                        byte[] bytes = (byte[])o;
                        DataStream ds = new DataStream();
                        ds.Write(bytes, 0, bytes.Length);

                        obj = new DataObject();
                        obj.Native = ds;
                    }

                    if (obj != null)
                        lst.Add(obj);
                }

            return lst;
        }
    }
}
