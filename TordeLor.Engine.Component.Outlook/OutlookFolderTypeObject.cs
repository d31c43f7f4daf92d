/*
 * Registers the Outlook folder types as an enum-style engine object, which the folder properties
 * use as their Type and path type values.
 */
#region Using Directives


using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;

#endregion

namespace TordeLor.Engine.Component.Outlook
{
    public class OutlookFolderTypeObject : EnumObject<OutlookFolderTypeObject>
    {
        #region NativeProc

        /// <summary>
        /// Runs once before the type is first used and registers eleven folder type values in the
        /// listed order.
        /// </summary>
        static OutlookFolderTypeObject() 
        {
            Initialize(new object[] {
                OutlookFolderType.Unknown,
				OutlookFolderType.TopFolder,
                OutlookFolderType.Root,
                OutlookFolderType.PublicFolders,
                OutlookFolderType.PublicForms,
                OutlookFolderType.PublicFormsRegistry,
                OutlookFolderType.PublicFormsTemplateRegistry,
				OutlookFolderType.Inbox,
                OutlookFolderType.Outbox,
                OutlookFolderType.Sent,
                OutlookFolderType.Deleted
            }, null);
        }

        /// <summary>
        /// Delegates to the two-argument overload with 0.
        /// </summary>
        static object CreateNative(BaseObject obj)
        {
			return CreateNative(obj, 0);
        }

        #endregion
    }
}
