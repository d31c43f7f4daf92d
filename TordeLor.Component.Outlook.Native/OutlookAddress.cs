/*
 * Wraps one recipient or address whose values live in a property container keyed by MAPI property
 * tags, and exposes its type, original address, display name, recipient role and entry ID through
 * those tags. Handlers attached by SetEventHandlers react to property reads and writes: they strip
 * quotes, tidy the display name once per change, and drop the cached one-off identifier when the
 * entry ID changes. The entry ID is built from address, type and display name by CreateEntryID,
 * either on first read or when the type changes. Edits travel upward: IsDirty and SetNativeDirty
 * flag the parent item, so the message knows its recipients changed. ReleaseInternalObject, Delete
 * and Dispose release the native wrapper and detach the parent.
 */
namespace TordeLor.Component.Outlook.Native {
    using System;
    using System.Text;
    using System.Windows.Forms;
    using TordeLor.Common;

    /// <summary>
    /// Provides access to email addresses and recipients.
    /// </summary>
    /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress2"]/items/*' />
    public partial class OutlookAddress : OutlookItemNativeObject, IOutlookAddress {
        /// <summary>
        /// Shared by every instance and created on first use by either quote-trimming handler, so
        /// the array is built at most once per process.
        /// </summary>
        private static char[] charsToRemoveFromName = null;
        /// <summary>
        /// Set whenever the name, original address or Email changes; OnGetDisplayName cleans the
        /// name only while this is true and then clears it, so the cleanup runs once per change
        /// rather than on every read.
        /// </summary>
        private bool displayNameDirty;

        /// <summary>
        /// Cached one-off identifier; OnSetEntryId and RecreateEntryID reset it so it never
        /// outlives the entry ID it came from.
        /// </summary>
        public byte[] _OneOffEntryId;
        /// <summary>
        /// Zero means not yet computed; OneOffEntryHash fills it in lazily from _OneOffEntryId.
        /// </summary>
        public ulong _OneOffEntryHash;

        /// <summary>
        /// When true, the EntryId getter returns the stored binary entry ID before trying to build
        /// one.
        /// </summary>
        public bool _IsInternal;
        public bool _IsDistlist;

        /// <summary>
        /// Email is held only in this field and not in the property container; the setter mirrors
        /// it into OriginalAddress for SMTP addresses.
        /// </summary>
        public string _Email;
        /// <summary>
        /// Released by ReleaseInternalObject and disposed in Dispose(true); being readonly, it
        /// stays the same wrapper for the object's whole life.
        /// </summary>
        public readonly MapiPropWrapper _NativeObject;

        /// <summary>
        /// Both disposal paths share one cleanup, so managed and finalizer disposal differ only in
        /// whether the native wrapper is also disposed.
        /// </summary>
        private void DisposeManaged() {
            this.DisposeUnmanaged();
        }

        private void DisposeUnmanaged() {
            // Passing false for saveChanges drops pending property edits instead of writing them;
            // afterwards the logon is cleared too, so the object cannot reconnect.
            this.ReleaseInternalObject(false, true);

            OutlookPropertyContainer props = this._Properties;

            if (props != null) {
                props.Clear();
            }

            this.ClearObjectData();
            this._InternalObject = null;
            this._Logon = null;
        }

        private void ClearData() {
            // Same release as DisposeUnmanaged but keeps _Logon, so the object can still build
            // entry IDs and check the connection afterwards.
            this.ReleaseInternalObject(false, true);

            OutlookPropertyContainer props = this._Properties;

            if (props != null) {
                props.Clear();
            }

            this.ClearObjectData();
            this._InternalObject = null;
        }

        private void RecreateEntryID() {
            // recreate entry id
            string addrType,
                eml,
                displayName;

            IOutlookProperty pID = this._Properties.GetProperty(EntryIdTag);

            // Rebuilds only an entry ID that has already been loaded or set; an uninitialized one
            // is built on demand by the EntryId getter instead.
            if (pID.IsInitialized) {
                eml = this.OriginalAddress;
                addrType = this.Type;
                displayName = this.DisplayName;

                // All three parts are required; if any is null the method throws, leaving the old
                // entry ID in place.
                if (eml != null 
                    && addrType != null 
                    && displayName != null) {
                    byte[] newEntryID = this.CreateEntryID(this._Logon, eml, addrType, displayName);

                    pID.Set(newEntryID);
                    // A new entry ID makes the old one-off identifier stale; the setter also
                    // zeroes its hash.
                    this.OneOffEntryId = null;
                } else {
                    throw new Exception("Failed to create new entry ID");
                }
            }
        }

        private void OnGetDisplayName(OutlookProperty prop) {
            // Runs after every read of the display name but does work only after a change, so
            // repeated reads cost nothing.
            if (!String.IsNullOrEmpty(prop.CurrentString) && this.displayNameDirty) {
                if (charsToRemoveFromName == null) {
                    charsToRemoveFromName = new char[] { '\"', '\'' };
                }

                // Trim removes quotes only at the ends: "'O'Neil'" becomes "O'Neil", and inner
                // quotes stay.
                prop.ChangeCurrentString(prop.CurrentString.Trim(charsToRemoveFromName));

                // if display name == email, we dont need it
                if (!String.IsNullOrEmpty(this.Email) && String.Compare(prop.CurrentString, this.Email, true) == 0) {
                    prop.ChangeCurrentString(String.Empty);
                }

                this.displayNameDirty = false;
            }
        }

        private void OnSetDisplayName(OutlookProperty prop) {
            // Any write re-arms the cleanup for the next read rather than cleaning at once.
            this.displayNameDirty = true;
        }

        private void OnSetOriginalAddress(OutlookProperty prop) {
            if (!String.IsNullOrEmpty(prop.CurrentString)) {
                if (charsToRemoveFromName == null) {
                    charsToRemoveFromName = new char[] { '\"', '\'' };
                }

                prop.ChangeCurrentString(prop.CurrentString.Trim(charsToRemoveFromName));
            }

            // Re-armed even for an empty address, since the stored address changed either way.
            this.displayNameDirty = true;
        }

        private void OnSetEntryId(OutlookProperty prop) {
            this._OneOffEntryId = null;
            this._OneOffEntryHash = 0;
        }

        /// <summary>
        /// The handlers above fire only once this has run; each one is attached to the container's
        /// property object for its tag.
        /// </summary>
        private void SetEventHandlers() {
            ((OutlookProperty)this._Properties.GetProperty(DisplayNameTag)).OnAfterSet +=
                new OutlookProperty.PropertyEventHandler(this.OnSetDisplayName);

            ((OutlookProperty)this._Properties.GetProperty(DisplayNameTag)).OnAfterGet +=
                new OutlookProperty.PropertyEventHandler(this.OnGetDisplayName);

            ((OutlookProperty)this._Properties.GetProperty(OriginalAddressTag)).OnAfterSet +=
                new OutlookProperty.PropertyEventHandler(this.OnSetOriginalAddress);

            ((OutlookProperty)this._Properties.GetProperty(EntryIdTag)).OnAfterSet +=
                new OutlookProperty.PropertyEventHandler(this.OnSetEntryId);
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="RecipientType_Get_Set"]' />
        public virtual OutlookAddressType RecipientType {
            get {
                // Stored as a long and cast to the enum; the setter writes an int.
                return (OutlookAddressType)this._Properties.GetLong(this.RecipientTypeTag);
            }
            set {
                this._Properties.Set(this.RecipientTypeTag, (int)value);
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="OriginalAddress_Get_Set"]' />
        public virtual string OriginalAddress {
            get {
                return this._Properties.GetString(this.OriginalAddressTag);
            }
            set {
                this._Properties.Set(this.OriginalAddressTag, value);
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="eMail_Set_Set"]' />
        public virtual string Email {
            get {
                return this._Email;
            }
            set {
                // The check uses an exact, case-sensitive comparison with "SMTP". OriginalAddress
                // is written first, and its set handler trims quotes, while _Email keeps the value
                // exactly as given.
                if (this.Type == "SMTP") {
                    this.OriginalAddress = value;
                }
                this._Email = value;
                this.displayNameDirty = true;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="DisplayName_Get_Set"]' />
        public virtual string DisplayName {
            get {
                return this._Properties.GetString(this.DisplayNameTag);
            }

            set {
                this._Properties.Set(this.DisplayNameTag, value);
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="Type_Get_Set"]' />
        public virtual string Type {
            get {
                IOutlookProperty pType = this._Properties.GetProperty(this.TypeTag);

                // A type that was never loaded and reads back empty reports "SMTP", so an address
                // with no type behaves as an SMTP address.
                if (!pType.IsInitialized && String.IsNullOrEmpty(pType.GetString(this._Properties))) {
                    pType.ChangeCurrentString("SMTP");
                }

                return pType.CurrentString;
            }
            set {
                IOutlookProperty pType = this._Properties.GetProperty(this.TypeTag);

                // Only a type that already exists can trigger an entry ID rebuild; a first-time
                // type is simply stored, and the EntryId getter builds the ID later.
                if (pType.IsInitialized) {
                    // Compares without regard to case, so changing "smtp" to "SMTP" does nothing
                    // and keeps the current entry ID.
                    if (String.Compare(this.Type, value, StringComparison.InvariantCultureIgnoreCase) != 0) {
                        string oldValue = this.OriginalAddress;
                        string email = this.Email;
                        string displayName = this.DisplayName;

                        // The new type must be stored before RecreateEntryID runs, because that
                        // method reads this.Type to build the ID.
                        pType.Set(value);

                        // SMTP address sets Original Addr equals Email
                        if (value == "SMTP") {
                            // For SMTP, the address is replaced by Email before the rebuild, so
                            // the new entry ID uses the e-mail address.
                            this.OriginalAddress = this.Email;
                        }

                        this.RecreateEntryID();
                    }
                } else {
                    pType.Set(value);
                }
            }
        }


        #region <<--- AddressBookObject Members --->>
        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookItem"]/items/*[@name="EntryId_Get_Set"]' />
        public override byte[] EntryId {
            get {
                byte[] entryId = null;

                // Internal addresses prefer the stored entry ID and return it directly when one is
                // present.
                if (this._IsInternal) {
                    entryId = this._Properties.GetBinary(this.EntryIdTag);

                    if (entryId != null) {
                        return entryId;
                    }
                }

                if (entryId == null) {
                    IOutlookProperty pID = this._Properties.GetProperty(EntryIdTag);

                    // An empty entry ID is built from the raw properties. All three must be
                    // initialized, so the "SMTP" default of the Type getter does not count here.
                    if (pID.IsEmpty) {
                        IOutlookProperty pEmail, pDispName;

                        IOutlookProperty pType = this._Properties.GetProperty(this.TypeTag);

                        pDispName = this._Properties.GetProperty(DisplayNameTag);
                        pEmail = this._Properties.GetProperty(OriginalAddressTag);

                        if (pDispName.IsInitialized && pType.IsInitialized && pEmail.IsInitialized) {
                            entryId = this.CreateEntryID(this._Logon,
                                pEmail.ToString(),
                                pType.ToString(),
                                pDispName.ToString());

                            // Init stores the built ID so later reads return it without calling
                            // CreateEntryID again.
                            pID.Init(entryId);
                        }
                    }

                    // When parts are missing, nothing is built, and this returns whatever the
                    // property currently holds.
                    return pID.CurrentBinary;
                }

                return entryId;
            }
            set {
                this._Properties.Set(this.EntryIdTag, value);
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="IsDirty_Set"]' />
        public override bool IsDirty {
            set {
                this._IsDirty = value;

                OutlookItem parent = this._ParentItem;

                // Only true is passed upward: clearing this address's flag leaves the parent
                // dirty.
                if (parent != null && value) {
                    parent.IsDirty = value;
                }
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookItem"]/items/*[@name="LastModificationTime_Get"]' />
        public override ValueType LastModificationTime {
            get {
                ValueType result = null;

                unsafe {
                // GetNativeProp calls CreateNative on every use.
                IMAPIProp* pNativeProp = this.GetNativeProp();
                    // The result is seeded with DateTime.MinValue before the read.
                    result = DateTime.MinValue;
                    MAPIUtils.HrGetOneProp(pNativeProp, OutlookItem.PR_LAST_MODIFICATION_TIME, ref result);
                }

                return result;
            }
        }
        #endregion

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="OneOffEntryId_Set"]' />
        public virtual byte[] OneOffEntryId {
            set {
                // Resetting the hash makes OneOffEntryHash recompute it from the new bytes on the
                // next read.
                this._OneOffEntryId = MAPIUtils.CloneArray(value);
                this._OneOffEntryHash = 0;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="OneOffEntryHash_Get"]' />
        public virtual ulong OneOffEntryHash {
            get {
                // Zero doubles as "not computed", so a CRC that happens to be zero is recomputed
                // on every read; a null identifier yields 0.
                if (this._OneOffEntryHash == 0) {
                    byte[] bin = this._OneOffEntryId;

                    if (bin != null) {
                        this._OneOffEntryHash = Crc64.Compute(bin);
                    }
                }

                return this._OneOffEntryHash;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="OneOffMembers_Get"]' />
        public virtual IOutlookAddressCollection OneOffMembers {
            get {
                // Builds a new collection on the logon for every read; nothing is cached on this
                // object.
                return new TordeLor.Component.Outlook.Native.OutlookAddressCollection(this._Logon);
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="CopyPropertiesTo"]' />
        public virtual void CopyPropertiesTo(IOutlookAddress dest) {
            if (dest == null) {
                // A null destination goes to NativeMethods.ThrowHResult with an HRESULT-style code instead of a
                // NullReferenceException.
                NativeMethods.ThrowHResult(unchecked((int)0x80004003));
            }

            // The cast requires the destination to be an OutlookAddress; any other IOutlookAddress
            // implementation throws InvalidCastException here.
            OutlookAddress realDest = (OutlookAddress)dest;

            realDest._Email = this._Email;

            // Values are read through the getters, so the destination gets the "SMTP" type
            // default, the cleaned display name and an entry ID that may have just been built.
            realDest.Properties.Init(TypeTagId, this.Type);
            realDest.Properties.Init(OriginalAddressTagId, this.OriginalAddress);
            realDest.Properties.Init(RecipientTypeTagId, (int)this.RecipientType);
            realDest.Properties.Init(EntryIdTagId, this.EntryId);
            realDest.Properties.Init(DisplayNameTagId, this.DisplayName);
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="Clone"]' />
        public virtual IOutlookAddress Clone() {
            // The copy shares this address's logon, parent and internal flag, so its changes flag
            // the same parent message.
            OutlookAddress newRec = new OutlookAddress(this._Logon, this._ParentItem, this._IsInternal);
            this.CopyPropertiesTo(newRec);
            return newRec;
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="GetNativeProp"]' />
        protected override unsafe IMAPIProp* GetNativeProp() {
            return this.CreateNative();
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="SetNativeDirty"]' />
        protected override void SetNativeDirty() {
            OutlookItem parent = this._ParentItem;

            if (parent != null) {
                ((OutlookMessage)parent).IsRecipientsDirty = true;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="ReleaseInternalObject"]' />
        public override void ReleaseInternalObject(bool saveChanges, bool releaseNative) {
            IOutlookLogon logon = this._Logon;

            if (logon != null) {
                // A disconnected logon forces saveChanges off; with no logon at all, the caller's
                // value stands.
                saveChanges = logon.IsConnected ? saveChanges : false;
            }

            OutlookPropertyContainer props = this._Properties;

            if (props != null && saveChanges) {
                // Update runs before the native release, because the pending values are written
                // through the native object.
                props.Update();
            }

            if (releaseNative) {
                this._NativeObject.Release();

                // Detaching the parent means later IsDirty or SetNativeDirty calls no longer reach
                // the message.
                this._ParentItem = null;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="Delete"]' />
        public override void Delete() {
            // The parent must be flagged first, because ReleaseInternalObject clears _ParentItem.
            this.SetNativeDirty();

            this.ReleaseInternalObject(false, true);
            this.IsDeleted = true;
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // The finally block disposes the native wrapper even if DisposeManaged throws.
                try {
                    this.DisposeManaged();
                } finally {
                    ((IDisposable)this._NativeObject).Dispose();
                }
            } else {
                // The finalizer path runs only the release and cleanup; it does not dispose the
                // native wrapper.
                this.DisposeUnmanaged();
            }
        }

        public void Dispose() {
            this.Dispose(true);
            // Cleanup has already run, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="PropTags"]' />
        public static uint TypeTagId = 0x3002001F;
        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="PropTags"]' />
        public static uint OriginalAddressTagId = 0x3003001F;
        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="PropTags"]' />
        public static uint RecipientTypeTagId = 0x0C150003;
        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="PropTags"]' />
        public static uint EntryIdTagId = 0x0FFF0102;
        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="IOutlookAddress"]/items/*[@name="PropTags"]' />
        public static uint DisplayNameTagId = 0x3001001F;

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="_OVERLOADED_PropTag_Dynamic_Get"]' />
        public virtual uint TypeTag {
            // The properties above read tags through these virtual getters, so a derived class can
            // map them to other tags. CopyPropertiesTo uses the static IDs directly, so an override
            // does not reach it.
            get {
                return TypeTagId;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="_OVERLOADED_PropTag_Dynamic_Get"]' />
        public virtual uint OriginalAddressTag {
            get {
                return OriginalAddressTagId;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="_OVERLOADED_PropTag_Dynamic_Get"]' />
        public virtual uint RecipientTypeTag {
            get {
                return RecipientTypeTagId;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="_OVERLOADED_PropTag_Dynamic_Get"]' />
        public virtual uint EntryIdTag {
            // Both the EntryId getter and the set handler in SetEventHandlers use this tag, so
            // overriding it moves both together.
            get {
                return EntryIdTagId;
            }
        }

        /// <include file='.\..\Documents\XmlComments.xml' path='/OutlookComponent/OutlookItemNativeObject[@name="OutlookItemNativeObject"]/items/*[@name="_OVERLOADED_PropTag_Dynamic_Get"]' />
        public virtual uint DisplayNameTag {
            get {
                return DisplayNameTagId;
            }
        }
    }
}
