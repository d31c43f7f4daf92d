namespace TordeLor.Component.Outlook.Native
{
using System;
using System.Runtime.InteropServices;
using TordeLor.Common;

// Repeats TordeLor.Component.Outlook.Native's type of the same name (built there).
#if REPEATS_002
/// <summary>Тип элемента адресной книги Exchange</summary>
[ComVisible(true)]
[Guid("6852B43E-05FA-4022-A3F9-3102E81C7A26")]
public enum ExchangeABInfoType : int
{
    Unknown = -1,
    LocalMailUser = 0,
    Distlist = 1,
    Bulletin = 2,
    AutoMailbox = 3,
    OrgMailbox = 4,
    PrivateDistlist = 5,
    RemoteMailUser = 6,
    Container = 256,
    Template = 257,
    OneOffUser = 258,
    Search = 512,
}
#endif

/// <summary>Элемент отображения прогресса</summary>
[ComVisible(true)]
[Guid("2B1A149E-C471-454C-9348-576D0906287A")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface INativeProgressControl
{
    decimal Maximum { get; set; }
    decimal Value { get; set; }
    string Header { get; set; }
    string Footer { get; set; }
    void Delete();
}

// Repeats TordeLor.Component.Outlook.Native's type of the same name (built there).
#if REPEATS_002
/// <summary>Контекст выполнения</summary>
[Guid("648682B5-133A-45F5-BED3-BE0BF50F5BBD")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComVisible(true)]
public interface IOutlookExecutionContext
{
    bool IsBack { get; set; }
    bool IsChanged { get; set; }
    LogLevel LogLevel { get; set; }
    int MessagesCount { get; }
    int FoldersCount { get; }
    DataCollection Properties { get; }
    void Destroy();
    void SetGroup(Guid id);
    void AddMessage(string id);
    void OverrideFolders(string folderId, string storageId);
    void SetNativeMessage([MarshalAs(UnmanagedType.IUnknown)] object nativeMessage);
    IOutlookExecutionContext Clone();
}
#endif

// Repeats TordeLor.Component.Outlook.Native's type of the same name (built there).
#if REPEATS_002
/// <summary>Настройка со стороны надстройки</summary>
[Guid("E65B13C3-977B-458a-8B84-748DD5035C3C")]
[ComVisible(true)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IOutlookNativeSetup
{
    void Initialize(OutlookVersion outlookVersion, string profile, [MarshalAs(UnmanagedType.IUnknown)] object nativeCallback, [MarshalAs(UnmanagedType.IUnknown)] object session, int language);
    void EditOptions(IntPtr parentWindow);
    bool EditMenu(string startedSchemas, OutlookManualFlags flags, IntPtr parentWindow);
    void ShowAboutDialog(IntPtr parentWindow);
    bool EditQuickLaunch(IOutlookExecutionContext context, OutlookManualFlags flags, IntPtr parentWindow);
    bool EditCustomAction(ref string command, ref string displayName, IntPtr parentWindow);
    string ShowRegisterDialog(int source, string limits, string schema, IntPtr parentWindow);
    void LoadSettings(string path);
    OutlookManualFlags GetGroupPlacement(Guid group);
    void AutoRunGroups(byte[] storageId, byte[] folderId, byte[] messageId, byte[] rulesData, [MarshalAs(UnmanagedType.IUnknown)] object nativeMessage, OutlookMessageAction source);
    bool ExecuteContext(IOutlookExecutionContext context, OutlookManualFlags flags, IntPtr parentWindow);
    bool ValidateGroup(Guid id);
    void DeleteGroup(Guid id);
    void Destroy();
    void Start();
    void Stop();
    void CloseManager();
    void ReloadManager();
    IOutlookExecutionContext CreateExecutionContext();
    IOutlookPropertyPage CreatePropertyPage();
}
#endif

// Repeats TordeLor.Component.Outlook.Native's type of the same name (built there).
#if REPEATS_002
/// <summary>Страница свойств</summary>
[ComVisible(true)]
[Guid("0006307E-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface IOutlookPropertyPage
{
    [DispId(8449)]
    bool Dirty { get; }
    [DispId(-518)]
    string Caption { get; }
    void Apply();
    void GetPageInfo(ref string helpFile, ref int helpContext);
}
#endif

/// <summary>Настройка доступа</summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComVisible(true)]
[Guid("8BD0AD26-652A-4295-8A9B-9DC5E63E0643")]
public interface IRJAccessControl : IRJPersistObject
{
    void CopyTo(IRJAccessControl pItem);
    IRJAccessControl Clone();
    long Id { get; set; }
    byte[] EntryId { get; set; }
    string Name { get; set; }
    IRJAddressInfo Address { get; set; }
    bool Default { get; set; }
    bool Anonymous { get; set; }
    uint Rights { get; set; }
    OutlookPermissionsRole Role { get; set; }
    void Delete();
}

/// <summary>Список настроек доступа</summary>
[Guid("E3924156-86E0-40F9-ABD3-9E0DE9AE663C")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComVisible(true)]
public interface IRJAccessControlCollection : IRJPersistObject
{
    void CopyTo(IRJAccessControlCollection pItem);
    IRJAccessControlCollection Clone();
    uint Count { get; }
    IRJAccessControl[] Items { get; }
    IRJAccessControl GetItemByIndex(int itemIndex);
    IRJAccessControl GetItemByName(string itemName);
    void Delete(int itemIndex);
    int Insert(int itemIndex, IRJAccessControl acItem);
    int Replace(int itemIndex, IRJAccessControl acItem);
}

/// <summary>Учетная запись</summary>
[ComVisible(true)]
[Guid("1A2B3147-7BCE-4E1C-A70F-2AF29BFBA75F")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IRJAccount : IRJPersistObject
{
    void CopyTo(IRJAccount pItem);
    IRJAccount Clone();
    IRJSessionManager SessionManager { get; set; }
    uint Id { get; }
    uint Order { get; }
    OutlookAccountType Type { get; set; }
    string Stamp { get; }
    string SendStamp { get; }
    string Name { get; set; }
    string DisplayName { get; }
    byte[] FolderId { get; }
    byte[] StorageId { get; }
    byte[] ServiceId { get; }
    byte[] SectionId { get; }
    bool IsExchange { get; }
    bool IsDefault { get; }
    IRJAddressBook GlobalAddressList { get; }
    IRJAddressInfo Address { get; }
    IRJCheckItem CreateCheckItem();
}

/// <summary>Список учетных записей</summary>
[ComVisible(true)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("8820A987-01BC-4686-ABFA-2217ADAEF521")]
public interface IRJAccountCollection : IRJPersistObject
{
    void CopyTo(IRJAccountCollection pItem);
    IRJAccountCollection Clone();
    uint Count { get; }
    IRJAccount[] Items { get; }
    IRJAccount GetItemById(uint accountId);
    IRJAccount GetItemById(byte[] itemId, RJIdType idType);
    IRJAccount GetItemByIndex(int itemIndex);
    IRJAccount GetItemByName(string itemPath);
    IRJAccount GetItemByEmail(string itemEmail);
}

/// <summary>Адресная книга</summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("B8019BAD-091D-4014-9FCC-7FFEE5C75988")]
[ComVisible(true)]
public interface IRJAddressBook : IRJPersistObject, IRJPersistStorage
{
    void CopyTo(IRJAddressBook pItem);
    IRJAddressBook Clone();
    ulong Id { get; }
    string Name { get; }
    string HierarchyPath { get; }
    string VisiblePath { get; }
    byte[] EntryId { get; }
    byte[] FolderId { get; }
    byte[] StorageId { get; }
    byte[] ProviderId { get; }
    byte[] SectionId { get; }
    IRJAccount Account { get; }
    IRJAddressBook Parent { get; }
    IRJStorageInfo Storage { get; }
    IRJFolderInfo Folder { get; }
    uint DisplayType { get; }
    uint ContainerFlags { get; }
    IRJAddressBookCollection AddressBooks { get; }
    void GetItemsCount(bool loadChildren, out uint localCount, out uint serverCount);
    IRJAddressInfo[] GetItems(IRJRestrictionManager getItemsRestriction);
    IRJCheckItem CreateCheckItem();
}

/// <summary>Список адресных книг</summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComVisible(true)]
[Guid("A1F5ABDE-465D-4503-93A4-0DFE0525D857")]
public interface IRJAddressBookCollection : IRJPersistObject
{
    void CopyTo(IRJAddressBookCollection pItem);
    IRJAddressBookCollection Clone();
    uint Count { get; }
    IRJAddressBook[] Items { get; }
    IRJAddressBook GetItemById(byte[] itemId, RJIdType idType);
    IRJAddressBook GetItemByIndex(int itemIndex);
    IRJAddressBook GetItemByName(string itemAccount, string itemName);
    IRJAddressBook GetItemByPath(string itemPath);
}

/// <summary>Список адресов</summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("56288FDC-DD08-41E5-AE0E-C2850F14A85B")]
[ComVisible(true)]
public interface IRJAddressCollection : IRJPersistObject
{
    void CopyTo(IRJAddressCollection pItem);
    IRJAddressCollection Clone();
    uint Count { get; }
    IRJAddressInfo[] Items { get; }
    OutlookAddressCollectionType Type { get; }
    IRJItem ParentItem { get; }
    IRJFolderInfo ParentFolder { get; }
    IRJAddressInfo GetItemByName(string itemName);
    IRJAddressInfo GetItemByEmail(string itemEmail);
    IRJAddressInfo GetItemByIndex(int itemIndex);
    IRJAddressInfo[] GetItemsByName(string itemName);
    IRJAddressInfo[] GetItemsByEmail(string itemEmail);
    IRJAddressInfo Create(int addrIndex, IRJAddressInfo addrInfo);
    void Delete(int addrIndex);
    IRJAddressInfo Replace(int addrIndex, IRJAddressInfo addrInfo);
    bool Update(IRJAddressInfo addrInfo);
}

/// <summary>Запись адресной книги</summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComVisible(true)]
[Guid("05455E2B-13C4-4873-84C6-4437C31A91AD")]
public interface IRJAddressEntry : IRJPersistObject, IRJPropertyContainer
{
    byte[] EntryId { get; }
    string Account { get; }
    string UserDN { get; }
    string ServerDN { get; }
    string DisplayName { get; }
    string AddressType { get; }
    string Address { get; }
    string Email { get; }
}

/// <summary>Адрес</summary>
[ComVisible(true)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("6A62271F-3C1A-4BE8-85ED-E80D02BFC070")]
public interface IRJAddressInfo : IRJPersistObject
{
    void CopyTo(IRJAddressInfo pItem);
    IRJAddressInfo Clone();
    int CompareTo(IRJAddressInfo pItem);
    string ToString();
    byte[] EntryId { get; set; }
    OutlookAddressType Type { get; set; }
    OutlookDisplayType DisplayType { get; set; }
    OutlookUserType UserType { get; set; }
    string Email { get; set; }
    string OriginalAddress { get; set; }
    string DisplayName { get; set; }
    string AddressType { get; set; }
    bool IsDeleted { get; }
    bool IsGroup { get; }
    IRJItem ParentItem { get; }
    IRJFolderInfo ParentFolder { get; }
    IRJAddressBook ParentAddressBook { get; }
    IRJAddressCollection Members { get; }
    IRJSessionManager Manager { get; }
    IRJAccount Account { get; }
    IRJCheckItem CreateCheckItem();
    bool Validate();
}

/// <summary>Загрузчик адресов</summary>
[ComVisible(true)]
[Guid("B2064704-D07B-4BE1-9BA2-D91022789A10")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IRJAddressLoader : IRJPersistObject, IRJPersistStorage
{
    byte[] ResolveUser(IRJAddressBook addressBook, string userName, string userEmail, string userType);
    byte[] ResolveByEmail(IRJAddressBook addressBook, string userEmail);
    string GetMailboxDN(byte[] storeEntryId);
    string GetPersonalContactPath(byte[] pathItemEntryId);
    IRJAddressInfo SearchAddress(IRJCheckItem checkEmail);
    IRJUserInfo SearchUser(IRJAddressInfo userAddressInfo);
    IRJAddressEntry GetAddressEntry(IRJAddressBook addressBook, string entryAddress, RJAddressType entryType);
    IRJAddressBook DefaultAddressBook { get; }
    IRJAddressBook PersonalAddressBook { get; }
    IRJAddressBookCollection AddressBooks { get; }
}
}
