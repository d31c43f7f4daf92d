/*
 * Wraps one attachment of a message and exposes its method, content, file name, path and display
 * name as native properties, each cached in a field and read or written through the base class's
 * GetValid…/SetValid… helpers. The attach method decides which properties apply: content only for
 * ByValue, file name and path not for embedded messages, and a different path tag for link
 * methods. Every change marks both the attachment and its parent item dirty. Release can save; it
 * releases any embedded item first and then the native attach handle.
 */
using System;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookAttachment : OutlookItemNativeObject, IOutlookAttachment
    {
        public OutlookItem _EmbeddedItem;
        public readonly NativeAttachHandle _NativeObject;
        public OutlookAttachmentMethod _Method;
        /// <summary>
        /// Set to -1 by ClearData.
        /// </summary>
        public int _Id;
        public string _DisplayName;
        public string _FileName;
        public string _FilePath;
        public DataStream _Content;
        public bool _IsHidden;

        private void CleanUp()
        {
            ClearData();
            _Logon = null;
        }

        private void CleanUpFinal()
        {
            ClearData();
            _Logon = null;
        }

        public virtual int Id
        {
            get { return _Id; }
        }

        public virtual OutlookAttachmentMethod Method
        {
            // None counts as not yet loaded, so the native property is read on first access and
            // then kept in _Method.
            get
            {
                if (_Method == OutlookAttachmentMethod.None)
                {
                    _Method = GetValidLongProp<OutlookAttachmentMethod>(OutlookItem.PR_ATTACH_METHOD);
                }
                return _Method;
            }
            set { SetValidLongProp<OutlookAttachmentMethod>(OutlookItem.PR_ATTACH_METHOD, ref _Method, value); }
        }

        public virtual DataStream Content
        {
            // For any method other than ByValue the getter returns null and clears the cache, and
            // the setter drops the value it is given.
            get
            {
                if (Method != OutlookAttachmentMethod.ByValue)
                {
                    _Content = null;
                    return _Content;
                }
                _Content = GetValidLongBinaryProp(0x37010102u, ref _Content);
                return _Content;
            }
            set
            {
                if (Method != OutlookAttachmentMethod.ByValue)
                {
                    _Content = null;
                }
                else
                {
                    _Content = SetValidLongBinaryProp(0x37010102u, ref _Content, value);
                }
            }
        }

        public virtual string FilePath
        {
            // Embedded messages have no path, so the getter returns empty and the setter does
            // nothing. Link methods read the long path name; other methods the path name.
            get
            {
                if (IsMessage)
                {
                    return string.Empty;
                }
                return GetValidStringProp((IsLink ? 0x370d001fu : 0x3708001fu), ref _FilePath);
            }
            set
            {
                if (!IsMessage)
                {
                    SetValidStringProp((IsLink ? 0x370d001fu : 0x3708001fu), ref _FilePath, value);
                }
            }
        }

        public virtual string FileName
        {
            // Returns empty for an embedded message, and the setter is then ignored.
            get
            {
                if (IsMessage)
                {
                    return string.Empty;
                }
                return GetValidStringProp(0x3707001fu, ref _FileName);
            }
            set
            {
                if (!IsMessage)
                {
                    SetValidStringProp(0x3707001fu, ref _FileName, value);
                }
            }
        }

        public virtual string DisplayName
        {
            get { return GetValidStringProp(0x3001001fu, ref _DisplayName); }
            set { SetValidStringProp(0x3001001fu, ref _DisplayName, value); }
        }

        public virtual bool IsHidden
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _IsHidden; }
        }

        public virtual bool IsLink
        {
            // True for the three by-reference methods; it decides which tag FilePath uses.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ((((Method == OutlookAttachmentMethod.ByReference) || (Method == OutlookAttachmentMethod.ByReferenceResolve)) || (Method == OutlookAttachmentMethod.ByReferenceOnly)) ? true : false); }
        }

        public virtual bool IsMessage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ((Method == OutlookAttachmentMethod.EmbededMessage) ? true : false); }
        }

        /// <summary>
        /// Copies the property values into a new attachment on the same logon; the id and hidden
        /// state are not copied.
        /// </summary>
        public virtual IOutlookAttachment Clone()
        {
            OutlookAttachment attachment = new OutlookAttachment(_Logon, null);
            CopyPropertiesTo(attachment);
            return attachment;
        }

        /// <summary>
        /// SetNativeDirty runs while _ParentItem is still set, because it reaches the parent
        /// through that field; the link is cleared only afterwards.
        /// </summary>
        public override void Delete()
        {
            SaveChanges(false);
            ReleaseInternalObject(true, true);
            SetNativeDirty();
            IsDeleted = true;
            _ParentItem = null;
        }

        /// <summary>
        /// Method is copied first because, on an OutlookAttachment destination, the file name, path
        /// and content setters act according to the method already set. Content is copied only when
        /// non-null.
        /// </summary>
        public virtual void CopyPropertiesTo(IOutlookAttachment dest)
        {
            dest.Method = Method;
            dest.FileName = FileName;
            dest.FilePath = FilePath;
            dest.DisplayName = DisplayName;
            if (Content != null)
            {
                dest.Content = Content;
            }
        }


       protected override unsafe IMAPIProp* GetNativeProp()
        {
            return CreateNative();
        }

       /// <summary>
       /// Marks the parent item and its attachment list dirty, so the parent later saves this
       /// change too, and then marks this attachment dirty.
       /// </summary>
       protected override void SetNativeDirty()
       {
           OutlookItem item = _ParentItem;
           if (item != null)
           {
               item.IsDirty = true;
               _ParentItem.IsAttachmentsDirty = true;
           }
           IsDirty = true;
       }

       /// <summary>
       /// The embedded item is released before this attachment saves and before the native handle
       /// is released.
       /// </summary>
       public override void ReleaseInternalObject([MarshalAs(UnmanagedType.U1)] bool saveChanges, [MarshalAs(UnmanagedType.U1)] bool releaseNative)
       {
           IOutlookLogon logon = _Logon;
           if ((logon != null) && !logon.IsConnected)
           {
               saveChanges = false;
           }
           _Content = null;
           OutlookItem item = _EmbeddedItem;
           if (item != null)
           {
               item.ReleaseInternalObject(saveChanges, releaseNative);
           }
           if (saveChanges)
           {
               SaveChanges(true);
           }
           if (releaseNative)
           {
               _NativeObject.Release();
           }
       }

       /// <summary>
       /// Writes every cached value back to a native object: the method first, since later steps
       /// depend on it, then the display name, then file name and path only for non-embedded
       /// methods, and content only for ByValue.
       /// </summary>
       public override unsafe void UpdateInternalObject()
       {
           if (CreateNative() != null)
           {
               SetValidLongProp<OutlookAttachmentMethod>(OutlookItem.PR_ATTACH_METHOD, ref _Method, _Method);
               SetValidStringProp(0x3001001fu, ref _DisplayName, _DisplayName);
               if (_Method != OutlookAttachmentMethod.EmbededMessage)
               {
                   SetValidStringProp(0x3707001fu, ref _FileName, _FileName);
                   SetValidStringProp((IsLink ? 0x370d001fu : 0x3708001fu), ref _FilePath, _FilePath);
                   if (_Method == OutlookAttachmentMethod.ByValue)
                   {
                       _Content = SetValidLongBinaryProp(0x37010102u, ref _Content, _Content);
                   }
               }
           }
       }

       /// <summary>
       /// Resets to a ByValue attachment with id -1 and no cached names or content.
       /// </summary>
       private void ClearData()
       {
          var props=_Properties;
            if (props != null) {
                props.Clear();
            }
            ClearObjectData();
            _InternalObject = null;
            _Id = -1;
            _DisplayName = null;
            _FileName = null;
            _FilePath = null;
            _Content = null;
            _Method = OutlookAttachmentMethod.ByValue;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool explicitDisposing)
        {
            // The finalizer path only clears data; explicit disposal also disposes the native
            // handle in finally.
            if (!explicitDisposing)
            {
                CleanUpFinal();
            }
            else
            {
                try
                {
                   CleanUp();
                }
                finally
                {
                    _NativeObject.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
