/*
 * The item kinds that add nothing to a message but their type: appointments, tasks, notes and
 * journal entries. Their own fields are read through the item's property container by tag.
 */
namespace TordeLor.Component.Outlook.Native
{
    using System.Runtime.InteropServices;

    [Guid("C7D87F5A-3B0E-4F4B-9E57-6C2E5C9B1A31")]
    public interface IOutlookAppointment : IOutlookMessage
    {
    }

    [Guid("0E5A7C21-8E54-4D0B-A2C9-1F7D3B6E4A52")]
    public interface IOutlookTask : IOutlookMessage
    {
    }

    [Guid("5B2E9D14-6A73-4C8E-8F01-3D9C7E2A6B43")]
    public interface IOutlookNote : IOutlookMessage
    {
    }

    [Guid("9A4C1E37-2D85-4B6F-B3E0-7C5A8D1F2E64")]
    public interface IOutlookJournal : IOutlookMessage
    {
    }

    public class OutlookJournal : OutlookMessage, IOutlookJournal
    {
        public OutlookJournal(IOutlookLogon logon, IOutlookItemInfo info)
            : base(logon, info)
        {
        }

        public OutlookJournal()
        {
        }
    }

    /// <summary>
    /// One typed property value.
    /// </summary>
    public class OutlookValue
    {
        public OutlookValueType Type;
        public object Value;
    }

    public partial class OutlookFolderCollection
    {
        string IOutlookFolderCollection.GetKeyForItem(IOutlookFolderInfo item)
        {
            return GetKeyForItem(item);
        }
    }
}
