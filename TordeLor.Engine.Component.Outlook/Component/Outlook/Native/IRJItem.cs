/*
 * Declares the base item contract that contacts and messages extend. It is a persistable property
 * container with a session manager, parent item, info record, account, state flags, attachments
 * and categories, plus copy, move, delete and submission operations.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("E6E6EEBC-DDD9-409C-BEEB-BE55028D11AC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJItem : IRJPersistObject, IRJPropertyContainer
    {
        IRJSessionManager Manager { get; }

        IRJItem Parent { get; }
        IRJItemInfo Info { get; }

        IRJAccount Account { get; }

        bool IsSent { get; set; }
        bool IsRead { get; set; }
        bool IsSubmit { get; }
        bool IsClosed { get; }
        bool IsDeleted { get; }

        OutlookItemType ItemType { get; }

        IRJAttachmentCollection Attachments { get; }
        IRJCategoryCollection Categories { get; set; }

        void Copy(IRJFolderInfo targetFolder);
        void Move(IRJFolderInfo targetFolder, bool moveImmediately);

        /// <summary>
        /// Delete takes two independent flags, so immediate deletion and permanent deletion are
        /// chosen separately.
        /// </summary>
        void Delete(bool deleteImmediately,
            bool deletePermanently);

        void Send(IRJAccount sendAccount);
        void SubmitMessage();
        void AbortSubmit();

        void SetEmailVisibility(int itemIndex,
            bool itemVisibility);
    }
}
