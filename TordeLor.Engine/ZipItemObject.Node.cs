/*
 * The item behind a ZipItemObject: either a name with its data, not yet in an archive, or an
 * entry of an archive, whose data is read from the entry when first asked for.
 */
using Ionic.Zip;
using TordeLor.Common;

namespace TordeLor.Engine
{
    public partial class ZipItemObject
    {
        internal sealed partial class Node
        {
            public string Name
            {
                get { return entry != null ? entry.FileName : name; }
                set
                {
                    if (entry != null)
                        entry.FileName = value;
                    else
                        name = value;
                }
            }

            public DataStream Data
            {
                get
                {
                    if (data == null && entry != null)
                    {
                        data = new DataStream();
                        // An entry added from a stream and not saved yet still has that stream.
                        if (entry.Source == ZipEntrySource.Stream && entry.InputStream != null)
                        {
                            entry.InputStream.Position = 0;
                            data.Write(entry.InputStream);
                        }
                        else
                            entry.Extract(data);
                        data.Position = 0;
                    }
                    return data;
                }
                set
                {
                    data = value;
                    if (entry != null)
                    {
                        data.Position = 0;
                        entry = zip.UpdateEntry(entry.FileName, data);
                    }
                }
            }

            /// <summary>
            /// A copy with the same name and data, in no archive.
            /// </summary>
            public Node Clone()
            {
                DataStream copy = new DataStream();
                Data.Position = 0;
                Data.WriteTo(copy);
                copy.Position = 0;
                return new Node(Name, copy);
            }

            /// <summary>
            /// Adds the item to the archive; the node then stands for the new entry.
            /// </summary>
            public void AddTo(ZipFile zip)
            {
                DataStream content = Data;
                content.Position = 0;
                this.entry = zip.AddEntry(Name, content);
                this.zip = zip;
            }
        }
    }
}
