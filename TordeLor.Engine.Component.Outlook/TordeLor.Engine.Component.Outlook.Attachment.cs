/*
 * Wraps a native Outlook attachment as a scripting object: display name, file name, path, content
 * stream, attachment method, and read-only link and message flags, size and embedded item. Setters
 * use the same pattern of changing the native in place and assigning it back to the parent.
 * OutlookAttachmentTypeObject exposes the native attachment-method enum as a scripting enum that
 * defaults to ByValue. Conversion to text yields the display name.
 */
using System;
using TordeLor.Common;
using Native = TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    #region Enums

    #endregion

    #region Objects

    /// <summary>
    /// Outlook attachment object
    /// </summary>
	public class OutlookAttachmentObject : BaseObject
	{
		#region Create

        /// <summary>
        /// Gets native attachment object
        /// </summary>
        /// <param name="obj">Predefined object</param>
        /// <returns>Native attachment</returns>
		private static object CreateNative(BaseObject obj)
		{
			Native.IOutlookAttachment item = null;
			if (obj == null)
			{
				item = OutlookUtils.CreateAttachment(OutlookExecutor.Logon);
			}
			else
			{
                // A predefined object's attachment is cloned, so the new object does not hold the
                // source's instance.
                item = Attachment(obj).Clone();
			}
			return item;
		}

		#endregion

        #region DisplayName

        /// <summary>
        /// Gets/Sets attachment display name
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyDisplayName = "DisplayName";

        private static object GetDisplayName(BaseObject objProp)
        {
            return Attachment(objProp.Parent).DisplayName;
        }

        private static void SetDisplayName(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAttachment attachment = Attachment(objParent);
            // Converts newValue.Native rather than newValue itself, so a value with a null native
            // throws NullReferenceException.
            attachment.DisplayName = (newValue.Native).ToString();
            objParent.Native = attachment;
        }
        #endregion

        #region FileName

        /// <summary>
        /// Gets/Sets attachment file name
        /// </summary>
        [PropertyMetadata(typeof(FilenameObject), PropertyFlags.Default)]
        public const string PropertyFileName = "FileName";

        private static object GetFileName(BaseObject objProp)
        {
            return Attachment(objProp.Parent).FileName;
        }

        private static void SetFileName(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAttachment attachment = Attachment(objParent);
            attachment.FileName = (newValue.Native).ToString();
            objParent.Native = attachment;
        }
        #endregion

        #region Data

        /// <summary>
        /// Gets/Sets attachment data
        /// </summary>
        [PropertyMetadata(typeof(DataObject), PropertyFlags.Default)]
        public const string PropertyData = "Data";

        private static object GetData(BaseObject objProp)
        {
            // Returns the native Content as is; the property is typed as DataObject.
            return Attachment(objProp.Parent).Content;
        }

        private static void SetData(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAttachment attachment = Attachment(objParent);
            // The native value must be a DataStream, or the cast throws InvalidCastException.
            attachment.Content = (DataStream)newValue.Native;
            objParent.Native = attachment;
        }
        #endregion

        #region FilePath

        /// <summary>
        /// Gets/Sets attachment file path
        /// </summary>
        [PropertyMetadata(typeof(FilenameObject), PropertyFlags.Default)]
        public const string PropertyFilePath = "FilePath";

        private static object GetFilePath(BaseObject objProp)
        {
            return Attachment(objProp.Parent).FilePath;
        }

        private static void SetFilePath(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAttachment attachment = Attachment(objParent);
            attachment.FilePath = (newValue.Native).ToString();
            objParent.Native = attachment;
        }
        #endregion

        #region IsLink

        /// <summary>
        /// Gets/Sets attachment is link
        /// </summary>
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.ReadOnly)]
        public const string PropertyIsLink = "IsLink";

        private static object GetIsLink(BaseObject objProp)
        {
            return Attachment(objProp.Parent).IsLink;
        }

        #endregion

        #region IsMessage

        /// <summary>
        /// Gets/Sets attachment is message
        /// </summary>
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.ReadOnly)]
        public const string PropertyIsMessage = "IsMessage";

        private static object GetIsMessage(BaseObject objProp)
        {
            return Attachment(objProp.Parent).IsMessage;
        }

        #endregion

        #region EmbeddedItem

        /// <summary>
        /// Gets/Sets embedded item
        /// </summary>
        [PropertyMetadata(typeof(OutlookItemObject), PropertyFlags.ReadOnly)]
        public const string PropertyEmbeddedItem = "EmbeddedItem";

        private static object GetEmbeddedItem(BaseObject objProp)
        {
            return Attachment(objProp.Parent).EmbeddedItem;
        }

        #endregion

        #region Size

        /// <summary>
        /// Gets attachment size
        /// </summary>
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.ReadOnly)]
        public const string PropertySize = "Size";

        private static object GetSize(BaseObject objProp)
        {
            // The native size is converted to decimal because the property is a NumericObject.
            return ((decimal)Attachment(objProp.Parent).Size);
        }

        #endregion

        #region Type

        /// <summary>
        /// The Type property reads and writes the native attachment's Method, with values taken
        /// from OutlookAttachmentTypeObject.
        /// </summary>
        [PropertyMetadata(typeof(OutlookAttachmentTypeObject), PropertyFlags.Default)]
        public const string PropertyType = "Type";

        private static object GetType(BaseObject objProp)
        {
            return Attachment(objProp.Parent).Method;
        }

        private static void SetType(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAttachment attachment = Attachment(objParent);
            // Unboxes the enum object's native value as OutlookAttachmentMethod; a value of an
            // unrelated type throws InvalidCastException.
            attachment.Method = (Native.OutlookAttachmentMethod)newValue.Native;
            objParent.Native = attachment;
        }
        #endregion

        #region Usages


        /// <summary>
        /// Gets native attachment object
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Native attachment</returns>
        public static Native.IOutlookAttachment Attachment(BaseObject obj)
		{
			return (Native.IOutlookAttachment)obj.Native;
		}
		#endregion

		#region Parsing

        public override void Parse(string internalString)
        {
        }

		#endregion

        #region BaseObject overrides

        /// <summary>
        /// Conversion to StringObject yields only the attachment's display name. All other target
        /// types go to the base implementation.
        /// </summary>
        public override BaseObject ConvertTo(Type type, object data)
        {
            if (type == typeof(StringObject))
            {
                return new StringObject()
                {
                    Native = Attachment(this).DisplayName
                };
            }
            else
            {
                return base.ConvertTo(type, data);
            }
        }
        #endregion

    }

    /// <summary>
    /// Attachment type object
    /// </summary>
    public class OutlookAttachmentTypeObject : EnumObject<OutlookAttachmentTypeObject>
    {
        #region Create

        /// <summary>
        /// Runs once, before the type is first used, and calls Initialize with the native
        /// OutlookAttachmentMethod enum.
        /// </summary>
        static OutlookAttachmentTypeObject()
        {
            OutlookAttachmentTypeObject.Initialize<Native.OutlookAttachmentMethod>();
        }

        private static object CreateNative(BaseObject obj)
        {
            // New instances default to ByValue, passed to the base CreateNative as its int value.
            return CreateNative(obj, (int)Native::OutlookAttachmentMethod.ByValue);
        }

        #endregion
    }
	#endregion
}
