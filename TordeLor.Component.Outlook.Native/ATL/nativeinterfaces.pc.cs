/*
 * Declares opaque value types that stand in for native C++ classes, then the enums and interfaces
 * through which managed code works with Outlook addresses, folders, attachments, categories and
 * accounts. Each struct in the first namespace reserves a fixed number of bytes and exposes
 * nothing, so managed code can only hold or pass it. IOutlookAddressLoader is the entry point for
 * lookups: it returns IOutlookAddressEntry values and IOutlookAddressCollection lists. Addresses
 * and folders refer to each other through ParentFolder, Members, Subfolders and Subgroups. Every
 * bool that crosses the interop boundary is marshaled as a single byte.
 */
namespace ATL {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// StructLayout Size fixes each struct's unmanaged footprint, so it can sit inside native
    /// layouts or be passed by value with the right byte count. NativeCppClass marks the type as
    /// standing for an unmanaged C++ class.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeTicket {
        
        /// <summary>
        /// This field is never read or written in these declarations. It gives the struct a member,
        /// while Size=8 fixes the byte count, so changing either one changes how the struct lines
        /// up with native memory.
        /// </summary>
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeToken {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeCookie {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeAnchor {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeMarker {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeSentinel {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeBeacon {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeCursor {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeHandle {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeSlot {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeSpan {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeFrame {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeProbe {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeStub {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeRelay {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeLatch {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeVessel {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeFacet {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeChannel {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeRegister {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeLedger {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeVault {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeRelic {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeGlyph {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeShard {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeNode {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeEmblem {
        
        private long value;
    }
    
    /// <summary>
    /// The field here is a 4-byte int, but Size=8 pads the layout to 8 bytes, so the marshaled size
    /// matches the other structs even though the field is smaller.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct CFileTime {
        
        private int value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeCapsule {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeIndex {
        
        private long value;
    }
    
    /// <summary>
    /// Size=24 takes precedence over the single 8-byte field, so the struct occupies 24 bytes. The
    /// 16 bytes after the field are padding that managed code has no name for.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=24)]
    [NativeCppClass()]
    internal struct CStringData {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeBucket {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeMeter {
        
        private long value;
    }
    
    /// <summary>
    /// Declared as an 8-byte struct rather than an interface, so it has no callable members and can
    /// only be stored or passed along like the others.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct IAtlStringMgr {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeGauge {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeDial {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeTally {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeQuota {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeRoster {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeLexicon {
        
        private long value;
    }
    
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass()]
    internal struct NativeMantle {
        
        private long value;
    }
}
namespace TordeLor.Component.Outlook.Native {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using ATL;
    using System.CodeDom.Compiler;
    using TordeLor.Common;
    
    
    /// <summary>
    /// The Guid attribute on each enum and interface fixes the identifier exported to COM type
    /// libraries, so it must stay stable for callers already bound to it.
    /// </summary>
    [Guid("6B0E11F9-E1C9-4B83-9ACC-93B593D374E2")]
    public enum AddressCollectionCustomProps
    {
        StreamFlags = 2,
        BuildVersion = 1,
    }
    
    /// <summary>
    /// The non-zero members are distinct powers of two (1, 2, 4, 8), so each occupies its own bit.
    /// Without FlagsAttribute, a combined value such as 6 prints as "6" rather than as member
    /// names. Unknown is 0, so it is what an unassigned value reads as.
    /// </summary>
    [Guid("1C919BF2-8868-4D9E-940C-B303F0295EF2")]
    public enum AddressCollectionType
    {
        BinaryStream = 8,
        EntryArray = 4,
        PersonalGroup = 2,
        ContactFolder = 1,
        Unknown = 0,
    }
    
    /// <summary>
    /// Unknown is -1, not 0, so default(ExchangeABInfoType) is LocalMailUser. Values from 256
    /// upward share bit 256: Template is 256|1 = 257 and OneOffUser is 256|2 = 258, while Search
    /// uses the separate bit 512.
    /// </summary>
    [Guid("6852B43E-05FA-4022-A3F9-3102E81C7A26")]
    public enum ExchangeABInfoType
    {
        Search = 512,
        OneOffUser = 258,
        Template = 257,
        RemoteMailUser = 6,
        PrivateDistlist = 5,
        OrgMailbox = 4,
        AutoMailbox = 3,
        Bulletin = 2,
        Distlist = 1,
        LocalMailUser = 0,
        Unknown = -1,
        Container = 256,
    }
    
    /// <summary>
    /// Size=32 gives 32 bytes even though the only field is a 4-byte int; the other 28 bytes come
    /// from the layout size. UnsafeValueType asks the runtime to apply buffer-overrun protection to
    /// stack instances of this type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=32)]
    [NativeCppClass()]
    [UnsafeValueType()]
    public struct ExchangeABEntryIdInfo
    {
        
        private int value;
    }
    
    /// <summary>
    /// None is 0, so a default value means no flag is set. ForceLoad and DelayLoad sit on separate
    /// bits.
    /// </summary>
    [Guid("CE63034D-82CB-4F2E-BF8A-749D1812DD98")]
    public enum FolderLoaderFlags
    {
        DelayLoad = 2,
        ForceLoad = 1,
        None = 0,
    }
    
    /// <summary>
    /// DefaultMember("Item") makes the IList&lt;T&gt; indexer the type's default member, so
    /// late-bound and COM callers can reach elements by index without naming Item.
    /// </summary>
    [Guid("56288FDC-DD08-41E5-AE0E-C2850F14A85B")]
    [DefaultMemberAttribute("Item")]
    public interface IOutlookAddressCollection : ICollection<IOutlookAddress>, IList<IOutlookAddress>
    {
#region Properties
        
        /// <summary>
        /// MarshalAs(U1) on both the getter's return value and the setter's parameter sends the
        /// bool as one byte instead of the four-byte Win32 BOOL default. Dropping it from one
        /// accessor would change the size the native side receives for that accessor alone.
        /// </summary>
        bool IsLoaded { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        bool IsDirty { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        byte[] ParentEntryId { get; set; }
        
        /// <summary>
        /// Unlike ParentEntryId, this has no setter, so callers can read it but never assign it
        /// through this interface.
        /// </summary>
        ulong ParentEntryHash { get; }
        
        /// <summary>
        /// Because the type is ValueType, any boxed struct or null can be assigned. Readers must
        /// unbox to the exact type that was stored, or the cast throws InvalidCastException.
        /// </summary>
        ValueType LastModificationTime { get; set; }
        
        uint LastContentsCount { get; set; }
        
        AddressCollectionType Type { get; set; }
        
        IDictionary CustomData { get; set; }
#endregion
        
        void Sort();
        
        void Save();
        
        void ReleaseInternalObject([MarshalAs(UnmanagedType.U1)] bool saveChanges, [MarshalAs(UnmanagedType.U1)] bool releaseNative);
        
        /// <summary>
        /// The search methods come in pairs. The singular form returns one IOutlookAddress, and the
        /// plural form returns a List&lt;IOutlookAddress&gt;, so several results can come back for
        /// the same name or email.
        /// </summary>
        IOutlookAddress SearchItemByName(string name);
        
        List<IOutlookAddress> SearchItemsByName(string name);
        
        IOutlookAddress SearchItemByEmail(string email);
        
        List<IOutlookAddress> SearchItemsByEmail(string email);
    }
    
    /// <summary>
    /// Every property has only a getter, so an entry's values are fixed by its implementation.
    /// Entries reach callers through the four lookup methods on IOutlookAddressLoader.
    /// </summary>
    [Guid("05455E2B-13C4-4873-84C6-4437C31A91AD")]
    public interface IOutlookAddressEntry
    {
#region Properties
        
        byte[] EntryId { get; }
        
        string Account { get; }
        
        string UserDN { get; }
        
        string DisplayName { get; }
        
        string AddressType { get; }
        
        string EmailAddress { get; }
        
        string SMTPAddress { get; }
#endregion

    }
    
    /// <summary>
    /// The four GetAddressEntry methods share one signature, taking a string and returning an
    /// IOutlookAddressEntry, and differ only in name. Membership queries return an
    /// IOutlookAddressCollection, and the Update methods report their outcome as a one-byte bool.
    /// </summary>
    [Guid("B2064704-D07B-4BE1-9BA2-D91022789A10")]
    public interface IOutlookAddressLoader
    {
#region Properties
        
        IOutlookLogon Logon { get; }
#endregion
        
        IOutlookAddressEntry GetAddressEntry(string address);
        
        IOutlookAddressEntry GetAddressEntryBySMTP(string address);
        
        IOutlookAddressEntry GetAddressEntryByDN(string address);
        
        IOutlookAddressEntry GetAddressEntryByAlias(string address);
        
        IOutlookAddress GetAddressFromCheck(IOutlookCheckEmail emailCheck);
        
        IOutlookAddress AddItem(IOutlookAddress item, [MarshalAs(UnmanagedType.U1)] bool createNative);
        
        IOutlookAddressCollection GetAddressMembers(IOutlookAddress group);
        
        /// <summary>
        /// The attribute targets the return value, so it goes on its own line above the method and
        /// controls how the bool result is marshaled, not any parameter.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        bool UpdateAddressGroup(IOutlookAddress group, IOutlookAddress address);
        
        IOutlookAddressCollection GetFolderMembers(IOutlookFolderInfo folder);
        
        [return:MarshalAs(UnmanagedType.U1)]
        bool UpdateFolderGroup(IOutlookFolderInfo folder, IOutlookAddress address);
        
        [return:MarshalAs(UnmanagedType.U1)]
        bool SetEmailVisibility(IOutlookItem item, int id, [MarshalAs(UnmanagedType.U1)] bool visible);
        
        string GetPersonalGroupPath(byte[] entryId);
        
        [return:MarshalAs(UnmanagedType.U1)]
        bool UpdateMembers(IOutlookAddress group);
        
        IOutlookObject CreateObject(IOutlookItem parent, OutlookItemObjectType type);
        
        void Close([MarshalAs(UnmanagedType.U1)] bool closeGroups, [MarshalAs(UnmanagedType.U1)] bool ignoreErrors);
        
        void Destroy();
        
        void Save();
    }
    
    /// <summary>
    /// ComVisible together with InterfaceIsIUnknown exposes this interface to COM as a vtable
    /// interface derived from IUnknown, with no IDispatch. Native callers therefore bind to members
    /// by slot position in declaration order, and reordering or inserting members would shift the
    /// slots existing clients call. It is the only interface here that carries these attributes.
    /// </summary>
    [ComVisibleAttribute(true)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("648682B5-133A-45F5-BED3-BE0BF50F5BBD")]
    public interface IOutlookExecutionContext
    {
#region Properties
        
        bool IsBack { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        bool IsChanged { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        bool IsDebugEnabled { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        bool IsAllowSecureChange { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        int MessagesCount { get; }
        
        int FoldersCount { get; }
        
        DataCollection Properties { get; }
#endregion
        
        void Destroy();
        
        void SetGroup(Guid id);
        
        void AddMessage(string id);
        
        void OverrideFolders(string id);
        
        /// <summary>
        /// MarshalAs(IUnknown) hands the native side an IUnknown interface pointer for the
        /// argument, so the object passed must be one that can be exposed through COM.
        /// </summary>
        void SetNativeMessage([MarshalAs(UnmanagedType.IUnknown)] object nativeMessage);
    }
    
    /// <summary>
    /// This interface uses the same default-member setup as the address collection. GetKeyForItem
    /// maps a folder to a string key, and SearchItem looks a folder up by a string name.
    /// </summary>
    [Guid("4CEF156D-EC2A-443B-9681-CCBA5BD818F9")]
    [DefaultMemberAttribute("Item")]
    public interface IOutlookFolderCollection : ICollection<IOutlookFolderInfo>, IList<IOutlookFolderInfo>
    {
#region Properties
        
        bool IsLoaded { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
#endregion
        
        void Sort();
        
        string GetKeyForItem(IOutlookFolderInfo item);
        
        IOutlookFolderInfo SearchItem(string name);
    }
    
    /// <summary>
    /// Store and ParentFolder are uint numbers, not object references. The links to child objects
    /// instead go through Subfolders (an IOutlookFolderCollection) and Subgroups (an
    /// IOutlookAddressCollection).
    /// </summary>
    [Guid("494F12F0-816C-45F5-984C-F96BE256F70B")]
    public interface IOutlookFolderInfo : IOutlookStorageObject
    {
#region Properties
        
        uint Store { get; }
        
        bool IsSystemFolder { [return:MarshalAs(UnmanagedType.U1)] get; }
        
        uint ParentFolder { get; set; }
        
        bool HasChildren { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        IOutlookFolderCollection Subfolders { get; }
        
        IOutlookAddressCollection Subgroups { get; }
#endregion
        
        IOutlookFolderInfo Clone();
    }
    
    /// <summary>
    /// Id, IsHidden, IsLink and IsMessage can only be read, while Content, the naming properties
    /// and EmbeddedItem can be assigned through this interface.
    /// </summary>
    [Guid("F20B6D83-F1D5-461A-82CA-2517F360ED1A")]
    public interface IOutlookAttachment : IOutlookItemObject
    {
#region Properties
        
        int Id { get; }
        
        OutlookAttachmentMethod Method { get; set; }
        
        DataStream Content { get; set; }
        
        string DisplayName { get; set; }
        
        string FileName { get; set; }
        
        string FilePath { get; set; }
        
        bool IsHidden { [return:MarshalAs(UnmanagedType.U1)] get; }
        
        bool IsLink { [return:MarshalAs(UnmanagedType.U1)] get; }
        
        bool IsMessage { [return:MarshalAs(UnmanagedType.U1)] get; }
        
        IOutlookItem EmbeddedItem { get; set; }
#endregion
        
        /// <summary>
        /// Clone returns an IOutlookAttachment of its own, while CopyPropertiesTo writes into a
        /// destination the caller supplies. IOutlookContact and IOutlookAddress follow the same
        /// pairing.
        /// </summary>
        IOutlookAttachment Clone();
        
        void CopyPropertiesTo(IOutlookAttachment dest);
    }
    
    /// <summary>
    /// Color and KeyboardShortcut are plain ints. The Guid property shares its name with
    /// System.Guid, and C# resolves the two by context.
    /// </summary>
    [Guid("72B4D31C-AA39-4381-8D11-27C17D5FA889")]
    public interface IOutlookCategory
    {
#region Properties
        
        string Name { get; set; }
        
        int Color { get; set; }
        
        int KeyboardShortcut { get; set; }
        
        Guid Guid { get; set; }
#endregion
        
        IOutlookCategory Clone();
    }
    
    /// <summary>
    /// Categories has no setter, so the list reference cannot be replaced through the interface.
    /// The List&lt;T&gt; it returns still allows Add and Remove on that same instance.
    /// </summary>
    [Guid("2617FF1D-8CAE-4FD1-A4E6-550EB9B4AB90")]
    public interface IOutlookCategoryList
    {
#region Properties
        
        string Default { get; set; }
        
        List<IOutlookCategory> Categories { get; }
#endregion
    }
    
    [Guid("362D5E97-DFA2-457A-8497-48C52FB5171E")]
    public interface IOutlookCheckAddress
    {
#region Properties
        
        bool IsValid { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
#endregion
        
        IOutlookCheckAddress Clone();
    }
    
    /// <summary>
    /// Every property here is settable. An instance is the input to
    /// IOutlookAddressLoader.GetAddressFromCheck, which turns it into an IOutlookAddress.
    /// </summary>
    [Guid("8A95CD37-CBEA-4AA3-BFC1-9FF7FA4F6B91")]
    public interface IOutlookCheckEmail
    {
#region Properties
        
        string Email { get; set; }
        
        string Name { get; set; }
        
        string Type { get; set; }
        
        string Address { get; set; }
        
        byte[] EntryId { get; set; }
        
        bool IsValid { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
#endregion
        
        IOutlookCheckEmail Clone();
    }
    
    [Guid("D59630C2-70A3-4F2D-90B0-1FBFF2F55534")]
    public interface IOutlookCheckItem : IOutlookStorageObject
    {
#region Properties
        
        bool IsValid { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
#endregion
        
        IOutlookCheckItem Clone();
    }
    
    /// <summary>
    /// IsGroup is read-only and sits beside Group, which exposes the contact's IOutlookAddress.
    /// </summary>
    [Guid("BB3B6542-4448-4A91-85FE-8CCF5D1AE54F")]
    public interface IOutlookContact : IOutlookItem
    {
#region Properties
        
        bool IsGroup { [return:MarshalAs(UnmanagedType.U1)] get; }
        
        IOutlookAddress Group { get; }
#endregion
        
        void CopyPropertiesTo(IOutlookContact dest);
    }
    
    /// <summary>
    /// Each of the three entry-ID byte arrays is paired with a read-only ulong hash. Only the
    /// arrays can be assigned through this interface.
    /// </summary>
    [Guid("1A2B3147-7BCE-4E1C-A70F-2AF29BFBA75F")]
    public interface IOutlookAccountInfo
    {
#region Properties
        
        uint Id { get; set; }
        
        uint Order { get; set; }
        
        OutlookAccountType Type { get; set; }
        
        string Stamp { get; set; }
        
        string SendStamp { get; set; }
        
        string Name { get; set; }
        
        string DisplayName { get; set; }
        
        byte[] FolderEntryId { get; set; }
        
        ulong FolderEntryHash { get; }
        
        byte[] StorageEntryId { get; set; }
        
        ulong StorageEntryHash { get; }
        
        byte[] ServiceEntryId { get; set; }
        
        ulong ServiceEntryHash { get; }
        
        bool IsExchange { [return:MarshalAs(UnmanagedType.U1)] get; [param:MarshalAs(UnmanagedType.U1)] set; }
        
        IOutlookAddress Address { get; }
#endregion
        
        IOutlookAccountInfo Clone();
    }
    
    /// <summary>
    /// Members returns an IOutlookAddressCollection and UpdateMembers accepts one, so a group's
    /// membership is read and written in the same collection type. ParentFolder links back to
    /// IOutlookFolderInfo, whose Subgroups in turn holds IOutlookAddress items.
    /// </summary>
    [Guid("6A62271F-3C1A-4BE8-85ED-E80D02BFC070")]
    public interface IOutlookAddress : IOutlookItemObject
    {
#region Properties
        
        OutlookAddressType RecipientType { get; set; }
        
        bool IsGroup { [return:MarshalAs(UnmanagedType.U1)] get; }
        
        string Email { get; set; }
        
        string OriginalAddress { get; set; }
        
        string DisplayName { get; set; }
        
        string Type { get; set; }
        
        IOutlookFolderInfo ParentFolder { get; }
        
        IOutlookAddressCollection Members { get; }
        
        byte[] OneOffEntryId { get; set; }
        
        ulong OneOffEntryHash { get; }
#endregion
        
        [return:MarshalAs(UnmanagedType.U1)]
        bool UpdateMembers(IOutlookAddressCollection members);
        
        void CopyPropertiesTo(IOutlookAddress dest);
        
        IOutlookAddress Clone();
    }
}
