/*
 * Native add-in stand-in: the session manager. It works on the MAPI stand-in's session that a
 * logon hands it (Initialize); Create makes a manager for another thread on the same session.
 */
using System;
using System.Linq;
using Mapi;
using TordeLor.Component.Outlook.Native;

namespace Addin
{
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    public sealed class SessionManager : PersistObject, IRJSessionManager
    {
        Session session;
        RJFlags flags;
        OutlookVersion version;

        internal SessionManager(RJFlags flags)
        {
            this.flags = flags;
        }

        internal Session MapiSession
        {
            get
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("The session manager isn't connected.");
                }
                return session;
            }
        }

        public object Session { get { return session; } }
        public RJFlags Flags { get { return flags; } }
        public OutlookVersion Version { get { return version; } }

        /// <summary>Connected while its session lasts: not logged off, and MAPI not loaded anew since.</summary>
        public bool IsConnected
        {
            get { return session != null && !session.LoggedOff && session.Host == Host.Current; }
        }

        public IRJStorageLoader StorageLoader { get { throw NotServed(); } }
        public IRJFolderLoader FolderLoader { get { return new FolderLoader(this); } }
        public IRJItemLoader ItemLoader { get { throw NotServed(); } }
        public IRJAddressLoader AddressLoader { get { return new AddressLoader(this); } }
        public IRJCryptManager CryptManager { get { throw NotServed(); } }
        public IRJUserManager UserManager { get { throw NotServed(); } }
        public IRJProfile ProfileInfo { get { throw NotServed(); } }
        public string[] Profiles { get { return Host.Current == null ? new string[0] : Host.Current.Profiles.Select(p => p.Name).ToArray(); } }
        public int CurrentUICulture { get; set; }
        public string DefaultProfile { get { return Host.Current == null || Host.Current.DefaultProfile == null ? null : Host.Current.DefaultProfile.Name; } }
        public string CurrentProfile { get { return IsConnected ? session.Profile.Name : null; } }
        public IRJAccountCollection Accounts { get { throw NotServed(); } }

        /// <summary>The profile's first account.</summary>
        public IRJAccount DefaultAccount
        {
            get
            {
                Mapi.Account account = MapiSession.Profile.Accounts.FirstOrDefault();
                return account == null ? null : new Account(this, account);
            }
        }

        public IRJRestrictionManager CreateRestrictionManager() { throw NotServed(); }
        public IRJProperty CreateProperty(uint propertyTag, object propertyValue) { return new Property(propertyTag, propertyValue); }

        /// <summary>A new, empty object; a new address book is the root container of the hierarchy.</summary>
        public object CreateObject(OutlookObjectType objectType)
        {
            switch (objectType)
            {
                case OutlookObjectType.Address: return new AddressInfo(this);
                case OutlookObjectType.CheckItem: return new CheckItem();
                case OutlookObjectType.AddressBook: return AddressBook.Root(this);
                case OutlookObjectType.AccessControl: return new AccessControl(this, null, new PropBag());
                case OutlookObjectType.AccessControlCollection: return new AccessControlCollection(this, null);
                case OutlookObjectType.Autocomplete: return new Autocomplete(this);
                case OutlookObjectType.AutocompleteItem: return new AutocompleteItem(this);
            }
            throw NotServed();
        }

        public object OpenStorage(IRJStorageInfo info) { throw NotServed(); }
        public object OpenFolder(IRJFolderInfo info) { throw NotServed(); }
        public object OpenItem(uint openItemFlags, IRJItemInfo info) { throw NotServed(); }
        public void InitializeMAPI() { }

        public void UninitializeMAPI()
        {
            session = null;
        }

        public void CreateSession(string profileName, RJFlags sessionFlags) { throw NotServed(); }

        /// <summary>Takes the MAPI session a logon hands over (the object behind its IMAPISession).</summary>
        public void Initialize(object sessionValue, OutlookVersion sessionVersion, RJFlags sessionFlags)
        {
            session = (Session)sessionValue;
            version = sessionVersion;
            flags = sessionFlags;
        }

        public void InitializeLogger(string regKey, string regOptions, string appData, string logPrefix) { throw NotServed(); }
        public void WriteLogger(int logLevel, string logString) { throw NotServed(); }

        public IRJSessionManager Create(RJFlags sessionFlags)
        {
            return new SessionManager(sessionFlags) { session = session, version = version };
        }

        public void CreateSecureMessage(object message, IRJUserInfo[] users, string profileName) { throw NotServed(); }
        public void GetMsgFromItem(IRJItem msgItem, IStream msgStream, bool useUnicode, bool setSummary) { throw NotServed(); }
        public void GetItemFromMsg(IRJItem msgItem, IStream msgStream) { throw NotServed(); }
        public void ShowFolderAddressBook(IRJFolderInfo showFolderInfo, string showFolderName, bool showFolderFlag) { throw NotServed(); }
        public IRJFolderInfo SearchFolder(IRJCheckItem checkItem) { throw NotServed(); }
        public IRJFolderInfo SearchFolderByPath(IRJPathItem[] pathItems, ushort storageUniqueId, int pathCount) { throw NotServed(); }
        public IRJStorageInfo SearchStorage(IRJCheckItem checkItem) { throw NotServed(); }

        public IRJAddressBook SearchAddressBook(IRJCheckItem checkItem)
        {
            return AddressBook.Search(this, checkItem);
        }

        public IRJAccount SearchAccount(IRJCheckItem checkItem) { throw NotServed(); }
        public string SearchKnownTag(uint knownTag) { throw NotServed(); }
        public uint SearchCreateTag(IRJFolderInfo parentFolderInfo, string knownName, bool createTag) { throw NotServed(); }
        public uint SearchKnownTag(IRJFolderInfo parentFolderInfo, string knownName) { throw NotServed(); }
        public string SearchKnownNamedId(Guid knownGuid, int knownKind) { throw NotServed(); }
        public int SearchKnownNamedId(Guid knownGuid, string knownName) { throw NotServed(); }
        public OutlookItemType GetItemType(string itemClassName) { throw NotServed(); }
        public OutlookFolderType GetFolderType(string folderClassName) { throw NotServed(); }
        public ExchangeABInfoType GetABInfoType(byte[] infoBytes) { throw NotServed(); }
        public bool IsGroupEntryId(byte[] infoBytes) { throw NotServed(); }
        public IRJCategoryCollection RegistryCategories { get { throw NotServed(); } set { throw NotServed(); } }
        public IRJCheckItem[] EditCheckedEmails(IRJCheckItem[] editItems, string editMode, string editCaption, string editEtryTitle, string editWellsTitle, IntPtr editWindow, out bool isCanceled) { throw NotServed(); }
        public IRJAutocompleteItem CreateAutocompleteItemFromContact(IRJContact itemContact) { throw NotServed(); }
        public IRJAutocompleteItem CreateAutocompleteItemFromAddress(IRJAddressInfo itemAddress) { throw NotServed(); }
        public bool ConvertEmlToMsg(IStream emlStream, IStream msgStream, bool setHeaders, bool setSummary, out long messageDate) { throw NotServed(); }
        public bool ConvertMsgToEml(IStream msgStream, IStream emlStream, bool setHeaders, out long messageDate) { throw NotServed(); }
    }
}
