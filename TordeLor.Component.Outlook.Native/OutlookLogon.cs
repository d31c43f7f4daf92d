/*
 * The logon to Outlook's messaging subsystem: it initializes MAPI, opens a session on a profile
 * (or takes the session and address book Outlook hands to the add-in), and owns the three
 * loaders that work on that session. It also answers the profile questions: which profiles
 * exist, which is the default, the current profile's services, accounts and categories. A logon
 * to an unknown profile fails with MAPI's logon error and leaves the logon disconnected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookLogon : IOutlookLogon
	{
		const uint MAPI_UNICODE = 0x80000000;
		const uint MAPI_EXTENDED = 0x00000020;
		const uint MAPI_NEW_SESSION = 0x00000002;
		const uint MAPI_USE_DEFAULT = 0x00000040;
		const uint MAPI_NO_MAIL = 0x00008000;
		const uint PR_DISPLAY_NAME = 0x3001001F;
		const uint PR_DEFAULT_PROFILE = 0x3D04000B;

		readonly MapiSessionWrapper _Session = new MapiSessionWrapper();
		readonly AddressBookWrapper _AddrBook = new AddressBookWrapper();
		readonly OutlookCallbackWrapper _Callback = new OutlookCallbackWrapper();
		OutlookFolderLoader _FolderLoader;
		OutlookItemLoader _ItemLoader;
		OutlookAddressLoader _AddressLoader;
		string _CurrentProfile;
		OutlookVersion _Version;
		bool _IsOutlookMode;
		bool _MapiInitialized;

		public OutlookLogon()
		{
		}

		~OutlookLogon()
		{
			Dispose(false);
		}

		#region ROOT INTEFACES PROPERTIES

		public virtual IOutlookFolderLoader FolderLoader
		{
			get
			{
				if (_FolderLoader == null && IsConnected)
				{
					_FolderLoader = new OutlookFolderLoader(this);
				}
				return _FolderLoader;
			}
		}

		public virtual IOutlookItemLoader ItemLoader
		{
			get
			{
				if (_ItemLoader == null && IsConnected)
				{
					_ItemLoader = new OutlookItemLoader(this);
				}
				return _ItemLoader;
			}
		}

		public virtual IOutlookAddressLoader AddressLoader
		{
			get
			{
				if (_AddressLoader == null && IsConnected)
				{
					_AddressLoader = new OutlookAddressLoader(this);
					_AddressLoader._FolderLoader = (OutlookFolderLoader)FolderLoader;
				}
				return _AddressLoader;
			}
		}

		/// <summary>
		/// Destroys the loaders in the order opposite to their use: addresses, items, folders.
		/// </summary>
		public virtual void FinalizeLoaders()
		{
			if (_AddressLoader != null)
			{
				_AddressLoader.Destroy();
				_AddressLoader = null;
			}
			if (_ItemLoader != null)
			{
				_ItemLoader.Destroy();
				_ItemLoader = null;
			}
			if (_FolderLoader != null)
			{
				_FolderLoader.Dispose();
				_FolderLoader = null;
			}
		}

		#endregion

		#region OUTLOOK'S OBJECTS ACCESSORS

		public virtual object AddrBook
		{
			get { return _AddrBook.GetObject(); }
		}

		public virtual object Session
		{
			get { return _Session.GetObject(); }
		}

		internal unsafe IMAPISession* NativeSession
		{
			get { return _Session.interface_ptr; }
		}

		/// <summary>
		/// The session's address book, opened on first use.
		/// </summary>
		internal unsafe IAddrBook* NativeAddrBook
		{
			get
			{
				if (_AddrBook.interface_ptr == null && _Session.interface_ptr != null)
				{
					IAddrBook* addrBook = null;
					int hr = _Session.interface_ptr->OpenAddressBook(0, 0, &addrBook);
					if (hr < 0)
					{
						DebugWriter.COMException(string.Format("{0}: failed: open address book", DebugWriter.GetPrefix(123)), hr);
					}
					_AddrBook.Attach(addrBook);
					addrBook->Release();
				}
				return _AddrBook.interface_ptr;
			}
		}

		#endregion

		#region FACTORY

		public virtual object CreateObject(OutlookObjectType type)
		{
			switch (type)
			{
				case OutlookObjectType.Item:
				case OutlookObjectType.Message:
				case OutlookObjectType.Appointment:
				case OutlookObjectType.Contact:
				case OutlookObjectType.Task:
				case OutlookObjectType.Journal:
				case OutlookObjectType.Post:
				case OutlookObjectType.Note:
					return OutlookItemLoader.CreateOutlookItem(this, ItemTypeOf(type), null);
				case OutlookObjectType.Address:
					return new OutlookAddress(this, null, false);
				case OutlookObjectType.Attachment:
					return new OutlookAttachment(this, null);
				case OutlookObjectType.FolderInfo:
					return new OutlookFolderInfo(null);
				case OutlookObjectType.ItemInfo:
					return new OutlookItemInfo(OutlookItemType.Message);
				case OutlookObjectType.StorageInfo:
					return new OutlookStorageInfo();
				case OutlookObjectType.CheckItem:
					return new OutlookCheckItem();
				case OutlookObjectType.CheckAddress:
					return new OutlookCheckAddress();
				case OutlookObjectType.Category:
					return new OutlookCategory();
				case OutlookObjectType.Restriction:
					return new OutlookRestriction();
				case OutlookObjectType.RestrictionItem:
					return new OutlookRestrictionItem();
				case OutlookObjectType.AccountInfo:
					return new OutlookAccountInfo(null);
			}
			throw new NotSupportedException("CreateObject not supported for type:" + type.ToString());
		}

		static OutlookItemType ItemTypeOf(OutlookObjectType type)
		{
			switch (type)
			{
				case OutlookObjectType.Item: return OutlookItemType.Item;
				case OutlookObjectType.Appointment: return OutlookItemType.Appointment;
				case OutlookObjectType.Contact: return OutlookItemType.Contact;
				case OutlookObjectType.Task: return OutlookItemType.Task;
				case OutlookObjectType.Journal: return OutlookItemType.JournalEntry;
				case OutlookObjectType.Post: return OutlookItemType.Post;
				case OutlookObjectType.Note: return OutlookItemType.Note;
			}
			return OutlookItemType.Message;
		}

		#endregion

		#region INITIALIZE CONTROL

		/// <summary>
		/// With a session (the add-in's case) the logon works on Outlook's own session and address
		/// book. Without one it logs on by itself: to the named profile, or with logonDefault to
		/// the default profile. A failed logon returns false and leaves the logon disconnected.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool Initialize(string profile, object callback, object session, object addrbook, [MarshalAs(UnmanagedType.U1)] bool logonDefault, OutlookVersion version)
		{
			CloseSession();
			_Version = version;
			if (session != null)
			{
				IMAPISession* nativeSession = (IMAPISession*)Mapi32.GetIUnknownForObject(session);
				_Session.Attach(nativeSession);
				nativeSession->Release();
				if (addrbook != null)
				{
					IAddrBook* nativeAddrBook = (IAddrBook*)Mapi32.GetIUnknownForObject(addrbook);
					_AddrBook.Attach(nativeAddrBook);
					nativeAddrBook->Release();
				}
				if (callback != null)
				{
					IOutlookNativeCallback* nativeCallback = (IOutlookNativeCallback*)Mapi32.GetIUnknownForObject(callback);
					_Callback.Attach(nativeCallback);
					nativeCallback->Release();
				}
				_IsOutlookMode = true;
				_CurrentProfile = string.IsNullOrEmpty(profile) ? DefaultProfile : profile;
				return true;
			}

			InitializeMAPI();
			bool useDefault = logonDefault || string.IsNullOrEmpty(profile);
			uint flags = MAPI_EXTENDED | MAPI_NEW_SESSION | MAPI_UNICODE | MAPI_NO_MAIL | (useDefault ? MAPI_USE_DEFAULT : 0u);
			IMAPISession* newSession = null;
			int hr = Mapi32.MAPILogonEx(0, useDefault ? null : profile, null, flags, &newSession);
			if (hr < 0)
			{
				DebugWriter.WriteDebug("{0}: failed: logon to profile [{1}] with code: [0x{2:X8}]", DebugWriter.GetPrefix(123), profile, hr);
				return false;
			}
			_Session.Attach(newSession);
			newSession->Release();
			_IsOutlookMode = false;
			_CurrentProfile = useDefault ? DefaultProfile : FindProfileName(profile);
			return true;
		}

		/// <summary>
		/// Shares the session and address book of another, connected logon.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool Initialize(IOutlookLogon logon)
		{
			OutlookLogon other = logon as OutlookLogon;
			if (other == null || !other.IsConnected)
			{
				return false;
			}
			CloseSession();
			_Session.Attach(other._Session.interface_ptr);
			_AddrBook.Attach(other._AddrBook.interface_ptr);
			_Callback.Attach(other._Callback.interface_ptr);
			_CurrentProfile = other._CurrentProfile;
			_Version = other._Version;
			_IsOutlookMode = other._IsOutlookMode;
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Initialize(string profile)
		{
			return Initialize(profile, null, null, null, string.IsNullOrEmpty(profile), OutlookVersion.None);
		}

		#endregion

		#region ADVANCED INITIALIZATION METHODS

		public virtual unsafe void InitializeMAPI()
		{
			if (!_MapiInitialized)
			{
				int hr = Mapi32.MAPIInitialize(null);
				if (hr < 0)
				{
					throw OutlookExceptions.FailedInitializeMAPI(hr);
				}
				_MapiInitialized = true;
			}
		}

		public virtual void UninitializeMAPI()
		{
			if (_MapiInitialized)
			{
				CloseSession();
				Mapi32.MAPIUninitialize();
				_MapiInitialized = false;
			}
		}

		/// <summary>
		/// Remote headers exist only in Exchange stores in remote mode; the stores of a session
		/// without Exchange services have none to refresh.
		/// </summary>
		public virtual void RefreshRemoteHeaders()
		{
			if (IsConnected && GetProfile(CurrentProfile).ExchangeServices.Count > 0)
			{
				FolderLoader.Reload();
			}
		}

		unsafe void CloseSession()
		{
			FinalizeLoaders();
			if (_Session.interface_ptr != null && !_IsOutlookMode)
			{
				_Session.interface_ptr->Logoff(0, 0, 0);
			}
			_AddrBook.Release();
			_Callback.Release();
			_Session.Release();
			_CurrentProfile = null;
			_IsOutlookMode = false;
		}

		#endregion

		#region LISTBOXES PROPERTIES

		/// <summary>
		/// The names of the profiles MAPI knows, in its profile table's order.
		/// </summary>
		public virtual List<string> Profiles
		{
			get
			{
				List<string> result = new List<string>();
				foreach (KeyValuePair<string, bool> profile in ReadProfiles())
				{
					result.Add(profile.Key);
				}
				return result;
			}
		}

		/// <summary>
		/// The names of the current profile's e-mail accounts, in their send order.
		/// </summary>
		public virtual List<string> EmailAccounts
		{
			get
			{
				List<string> result = new List<string>();
				if (IsConnected)
				{
					foreach (IOutlookAccountInfo account in GetProfile(CurrentProfile).Accounts)
					{
						result.Add(account.Name);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// The master category list of the default store.
		/// </summary>
		public virtual List<IOutlookCategory> Categories
		{
			get
			{
				IOutlookFolderLoader loader = FolderLoader;
				return loader == null ? new List<IOutlookCategory>() : loader.GetStorageCategories(loader.DefaultStorage);
			}
			set
			{
				IOutlookFolderLoader loader = FolderLoader;
				if (loader == null)
				{
					throw OutlookExceptions.CannotUpdateMasterCategory();
				}
				loader.SetStorageCategories(loader.DefaultStorage, value);
			}
		}

		unsafe List<KeyValuePair<string, bool>> ReadProfiles()
		{
			List<KeyValuePair<string, bool>> result = new List<KeyValuePair<string, bool>>();
			InitializeMAPI();
			IProfAdmin* admin = null;
			int hr = Mapi32.MAPIAdminProfiles(0, &admin);
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: open profile admin", DebugWriter.GetPrefix(125)), hr);
			}
			IMAPITable* table = null;
			_SRowSet* rows = null;
			try
			{
				hr = admin->GetProfileTable(0, &table);
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, new[] { PR_DISPLAY_NAME, PR_DEFAULT_PROFILE }, null, 0, &rows);
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: query profiles", DebugWriter.GetPrefix(125)), hr);
				}
				for (int i = 0; i < rows->cRows; i++)
				{
					_SPropValue* props = rows->Row(i)->lpProps;
					if (props[0].ulPropTag == PR_DISPLAY_NAME)
					{
						bool isDefault = props[1].ulPropTag == PR_DEFAULT_PROFILE && props[1].Value.b != 0;
						result.Add(new KeyValuePair<string, bool>(new string(props[0].Value.lpszW), isDefault));
					}
				}
			}
			finally
			{
				Mapi32.FreeProws(rows);
				if (table != null)
				{
					table->Release();
				}
				admin->Release();
			}
			return result;
		}

		string FindProfileName(string profile)
		{
			foreach (KeyValuePair<string, bool> item in ReadProfiles())
			{
				if (string.Compare(item.Key, profile, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return item.Key;
				}
			}
			return profile;
		}

		#endregion

		#region CHECK NAMES

		/// <summary>
		/// The address picker (SelectNamesForm) over the address book, its well filled with the
		/// given addresses; null when it is cancelled. The addresses chosen are checked against
		/// the address book, the way its check-names does: each one that resolves to one entry
		/// takes that entry's name, type, address and entry id and becomes valid; the others stay
		/// as they are.
		/// </summary>
		public virtual IOutlookCheckEmail[] EditCheckEmails(IOutlookCheckEmail[] items, string mode, string caption, string newEntryTitle, string destWellsTitle, IntPtr parentWindow)
		{
			if (!IsConnected)
			{
				return items;
			}
			OutlookAddressLoader loader = (OutlookAddressLoader)AddressLoader;
			IOutlookCheckEmail[] result;
			using (SelectNamesForm form = new SelectNamesForm(loader.GlobalList, items, caption, newEntryTitle, destWellsTitle))
			{
				if (form.ShowDialog(parentWindow == IntPtr.Zero ? null : Control.FromHandle(parentWindow)) != DialogResult.OK)
				{
					return null;
				}
				result = form.Emails;
			}
			foreach (IOutlookCheckEmail item in result)
			{
				if (item.IsValid)
				{
					continue;
				}
				IOutlookAddressEntry entry = loader.GetAddressEntry(!string.IsNullOrEmpty(item.Email) ? item.Email : !string.IsNullOrEmpty(item.Address) ? item.Address : item.Name);
				if (entry != null)
				{
					SelectNamesForm.Fill(item, entry);
				}
			}
			return result;
		}

		/// <summary>
		/// Whether the entry id names a distribution list of the address book.
		/// </summary>
		internal unsafe bool IsGroupEntryId(byte[] entryId)
		{
			if (entryId == null || !IsConnected)
			{
				return false;
			}
			IUnknown* entry = null;
			uint objectType = 0;
			if (NativeAddrBook->OpenEntry(entryId, 0, &objectType, &entry) < 0)
			{
				return false;
			}
			entry->Release();
			return objectType == 8;
		}

		#endregion

		#region PROFILE

		public virtual string CurrentProfile
		{
			get { return _CurrentProfile; }
		}

		public virtual string DefaultProfile
		{
			get
			{
				foreach (KeyValuePair<string, bool> profile in ReadProfiles())
				{
					if (profile.Value)
					{
						return profile.Key;
					}
				}
				return null;
			}
		}

		public virtual IOutlookProfile GetProfile(string name)
		{
			return new OutlookProfile(this, name);
		}

		/// <summary>
		/// What the session tells about its profile and user.
		/// </summary>
		public virtual IOutlookProfileInfo GetProfileInfo()
		{
			if (!IsConnected)
			{
				return null;
			}
			IOutlookService exchange = GetProfile(CurrentProfile).GetDefaultExchangeService();
			IOutlookProvider provider = exchange == null ? null : exchange.SearchSystemProvider();
			return new OutlookProfileInfo(CurrentProfile, provider);
		}

		#endregion

		public virtual bool IsConnected
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					return _Session.interface_ptr != null;
				}
			}
		}

		public virtual bool IsOutlookMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _IsOutlookMode; }
		}

		public virtual OutlookVersion Version
		{
			get { return _Version; }
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				UninitializeMAPI();
				CloseSession();
				_Session.Dispose();
				_AddrBook.Dispose();
				_Callback.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
