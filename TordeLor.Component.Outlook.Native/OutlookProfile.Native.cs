/*
 * The MAPI half of a profile: its message services and their providers, read from the profile's
 * service administration (IMsgServiceAdmin); its e-mail accounts in send order, read from the
 * Outlook account manager; and adding a PST file or removing a service. Changes to the profile's
 * services are serialized through the profile mutex.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookProfile
	{
		internal const uint PR_SERVICE_NAME = 0x3D09001F;
		internal const uint PR_DISPLAY_NAME = 0x3001001F;
		internal const uint PR_SERVICE_UID = 0x3D0C0102;
		internal const uint PR_RESOURCE_FLAGS = 0x30090003;
		internal const uint PR_PROVIDER_DISPLAY = 0x3006001F;
		internal const uint PR_PROVIDER_UID = 0x300C0102;
		internal const uint PR_RESOURCE_TYPE = 0x3E030003;
		internal const uint PR_ENTRYID = 0x0FFF0102;
		internal const uint PR_PST_PATH = 0x6700001F;
		internal const uint PR_PST_PW_SZ_OLD = 0x6758001F;
		internal const uint PR_PROFILE_OFFLINE_STORE_PATH = 0x6610001F;
		internal const uint PR_PROFILE_HOME_SERVER = 0x6602001F;
		internal const uint PR_PROFILE_HOME_SERVER_DN = 0x6612001F;
		internal const uint PR_PROFILE_MAILBOX = 0x660B001F;
		internal const uint PR_PROFILE_SERVER = 0x660C001F;
		internal const uint PR_PROFILE_SERVER_DN = 0x6614001F;
		internal const uint PR_PROFILE_CONFIG_FLAGS = 0x66010003;
		internal const uint PR_PROFILE_TYPE = 0x66070003;
		internal const int MAPI_STORE_PROVIDER = 33;
		internal const int STATUS_PRIMARY_IDENTITY = 0x00000004;

		const uint PROP_ACCT_ID = 0x00010003;
		const uint PROP_ACCT_NAME = 0x0002001F;
		const uint PROP_ACCT_USER_DISPLAY_NAME = 0x000B001F;
		const uint PROP_ACCT_USER_EMAIL_ADDR = 0x000C001F;
		const uint PROP_ACCT_STAMP = 0x000D001F;
		const uint PROP_ACCT_SEND_STAMP = 0x000E001F;
		const uint PROP_ACCT_IS_EXCH = 0x00120003;
		const uint PROP_ACCT_DELIVERY_STORE = 0x00180102;
		const uint PROP_ACCT_DELIVERY_FOLDER = 0x00190102;

		static readonly uint[] ServiceColumns = { PR_SERVICE_NAME, PR_DISPLAY_NAME, PR_SERVICE_UID, PR_RESOURCE_FLAGS };
		static readonly uint[] ProviderColumns = {
			PR_PROVIDER_DISPLAY, PR_PROVIDER_UID, PR_SERVICE_UID, PR_RESOURCE_TYPE, PR_RESOURCE_FLAGS, PR_ENTRYID,
			PR_PST_PATH, PR_PROFILE_OFFLINE_STORE_PATH, PR_PROFILE_HOME_SERVER, PR_PROFILE_HOME_SERVER_DN,
			PR_PROFILE_MAILBOX, PR_PROFILE_SERVER, PR_PROFILE_SERVER_DN, PR_PROFILE_CONFIG_FLAGS, PR_PROFILE_TYPE, PR_DISPLAY_NAME };

		string IOutlookProfile.Name
		{
			get { return _Name; }
			set
			{
				_Name = value;
				_Services = null;
			}
		}

		/// <summary>
		/// Read once from the profile's service table; every service with its providers.
		/// </summary>
		public virtual List<IOutlookService> Services
		{
			get
			{
				if (_Services == null)
				{
					_Services = LoadServices();
				}
				return _Services;
			}
		}

		/// <summary>
		/// The profile's e-mail accounts, the default (first in send order) first.
		/// </summary>
		public virtual unsafe List<IOutlookAccountInfo> Accounts
		{
			get
			{
				List<IOutlookAccountInfo> result = new List<IOutlookAccountInfo>();
				IMAPISession* session = _Logon.NativeSession;
				if (session == null || string.Compare(_Name, _Logon.CurrentProfile, StringComparison.OrdinalIgnoreCase) != 0)
				{
					return result;
				}
				IOlkAccountManager* manager = null;
				IOlkEnum* accounts = null;
				int hr = session->GetAccountManager(&manager);
				if (hr >= 0)
				{
					hr = manager->EnumerateAccounts(&accounts);
				}
				if (hr < 0)
				{
					DebugWriter.COMException("failed: enumerate accounts", hr);
				}
				try
				{
					uint[] order;
					manager->GetOrder(out order);
					IOlkAccount* account = null;
					while (accounts->GetNext(&account) == 0)
					{
						result.Add(CreateAccountInfo(account, order));
						account->Release();
					}
				}
				finally
				{
					accounts->Release();
					manager->Release();
				}
				result.Sort(Module1.CompareAccountItems);
				return result;
			}
		}

		unsafe OutlookAccountInfo CreateAccountInfo(IOlkAccount* account, uint[] order)
		{
			object value;
			account->GetProp(PROP_ACCT_NAME, out value);
			OutlookAccountInfo info = new OutlookAccountInfo((string)value);
			account->GetProp(PROP_ACCT_ID, out value);
			info.Id = Convert.ToUInt32(value);
			info.Order = (uint)Math.Max(Array.IndexOf(order, info.Id), 0);
			info.DisplayName = account->GetProp(PROP_ACCT_USER_DISPLAY_NAME, out value) >= 0 ? (string)value : info.Name;
			info.Stamp = account->GetProp(PROP_ACCT_STAMP, out value) >= 0 ? (string)value : null;
			info.SendStamp = account->GetProp(PROP_ACCT_SEND_STAMP, out value) >= 0 ? (string)value : null;
			info.IsExchange = account->GetProp(PROP_ACCT_IS_EXCH, out value) >= 0 && Convert.ToInt32(value) != 0;
			info.Type = info.IsExchange ? OutlookAccountType.MAPIAccount : OutlookAccountType.POP3Account;
			if (account->GetProp(PROP_ACCT_DELIVERY_STORE, out value) >= 0)
			{
				info.StorageEntryId = (byte[])value;
			}
			if (account->GetProp(PROP_ACCT_DELIVERY_FOLDER, out value) >= 0)
			{
				info.FolderEntryId = (byte[])value;
			}
			if (account->GetProp(PROP_ACCT_USER_EMAIL_ADDR, out value) >= 0)
			{
				OutlookAddress address = new OutlookAddress(_Logon, null, true);
				address.Properties.Init(OutlookAddress.TypeTagId, "SMTP");
				address.Properties.Init(OutlookAddress.OriginalAddressTagId, (string)value);
				address.Properties.Init(OutlookAddress.DisplayNameTagId, info.DisplayName);
				address._Email = (string)value;
				info._OutlookAddress = address;
			}
			return info;
		}

		/// <summary>
		/// The profile's service administration: the session's own when this is its profile.
		/// </summary>
		unsafe IMsgServiceAdmin* OpenServiceAdmin()
		{
			IMsgServiceAdmin* admin = null;
			int hr;
			IMAPISession* session = _Logon.NativeSession;
			if (session != null && string.Compare(_Name, _Logon.CurrentProfile, StringComparison.OrdinalIgnoreCase) == 0)
			{
				hr = session->AdminServices(0, &admin);
			}
			else
			{
				_Logon.InitializeMAPI();
				IProfAdmin* profAdmin = null;
				hr = Mapi32.MAPIAdminProfiles(0, &profAdmin);
				if (hr >= 0)
				{
					hr = profAdmin->AdminServices(_Name, null, 0, 0, &admin);
					profAdmin->Release();
				}
			}
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: profile [{1}]", DebugWriter.GetPrefix(110), _Name), hr);
			}
			return admin;
		}

		unsafe List<IOutlookService> LoadServices()
		{
			List<IOutlookService> result = new List<IOutlookService>();
			IMsgServiceAdmin* admin = OpenServiceAdmin();
			IMAPITable* table = null;
			_SRowSet* services = null;
			_SRowSet* providers = null;
			try
			{
				int hr = admin->GetMsgServiceTable(0, &table);
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, ServiceColumns, null, 0, &services);
					table->Release();
					table = null;
				}
				if (hr >= 0)
				{
					hr = admin->GetProviderTable(0, &table);
				}
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, ProviderColumns, null, 0, &providers);
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: profile [{1}]", DebugWriter.GetPrefix(110), _Name), hr);
				}
				for (int i = 0; i < services->cRows; i++)
				{
					_SPropValue* props = services->Row(i)->lpProps;
					OutlookService service = new OutlookService(this);
					service.ServiceName = PropString(props, 0);
					service.DisplayName = PropString(props, 1);
					service.ServiceUid = PropBinary(props, 2);
					service.ResourceFlags = props[3].ulPropTag == PR_RESOURCE_FLAGS ? (uint)props[3].Value.l : 0u;
					for (int p = 0; p < providers->cRows; p++)
					{
						_SPropValue* provider = providers->Row(p)->lpProps;
						if (Equals(PropBinary(provider, 2), service.ServiceUid))
						{
							service.Providers.Add(CreateProvider(service, provider));
						}
					}
					IOutlookProvider system = service.SearchSystemProvider();
					if (system != null)
					{
						service.ProfileOfflineStore = system.ProfileOfflineStore;
					}
					result.Add(service);
				}
			}
			finally
			{
				Mapi32.FreeProws(services);
				Mapi32.FreeProws(providers);
				if (table != null)
				{
					table->Release();
				}
				admin->Release();
			}
			return result;
		}

		/// <summary>
		/// A store provider flagged as the service's primary identity, or the only store provider,
		/// is the service's system provider.
		/// </summary>
		unsafe OutlookProvider CreateProvider(OutlookService service, _SPropValue* props)
		{
			OutlookProvider provider = new OutlookProvider(service);
			provider.ProviderDisplayName = PropString(props, 0);
			provider.ProviderUid = PropBinary(props, 1);
			provider.EntryId = PropBinary(props, 5);
			provider.PstFilename = PropString(props, 6);
			provider.ProfileOfflineStore = PropString(props, 7);
			provider.ProfileServer = PropString(props, 8) ?? PropString(props, 11);
			provider.ProfileServerDN = PropString(props, 9) ?? PropString(props, 12);
			provider.ProfileMailbox = PropString(props, 10);
			provider.ProfileConfigFlags = props[13].ulPropTag == PR_PROFILE_CONFIG_FLAGS ? (uint)props[13].Value.l : 0u;
			provider.ProfileType = props[14].ulPropTag == PR_PROFILE_TYPE ? (uint)props[14].Value.l : 0u;
			provider.DisplayName = PropString(props, 15) ?? provider.ProviderDisplayName;
			int resourceType = props[3].ulPropTag == PR_RESOURCE_TYPE ? props[3].Value.l : 0;
			int resourceFlags = props[4].ulPropTag == PR_RESOURCE_FLAGS ? props[4].Value.l : 0;
			provider.IsSystem = resourceType == MAPI_STORE_PROVIDER;
			provider.IsInternal = (resourceFlags & STATUS_PRIMARY_IDENTITY) != 0;
			return provider;
		}

		internal static unsafe string PropString(_SPropValue* props, int index)
		{
			return (props[index].ulPropTag & 0xFFFF) == 0x001F ? new string(props[index].Value.lpszW) : null;
		}

		internal static unsafe byte[] PropBinary(_SPropValue* props, int index)
		{
			if ((props[index].ulPropTag & 0xFFFF) != 0x0102)
			{
				return null;
			}
			byte[] data = new byte[props[index].Value.bin.cb];
			if (data.Length > 0)
			{
				Marshal.Copy((IntPtr)props[index].Value.bin.lpb, data, 0, data.Length);
			}
			return data;
		}

		static bool Equals(byte[] first, byte[] second)
		{
			if (first == null || second == null || first.Length != second.Length)
			{
				return false;
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}

		public virtual unsafe void RemoveService(IOutlookService service)
		{
			_Mutex.WaitOne();
			try
			{
				IMsgServiceAdmin* admin = OpenServiceAdmin();
				int hr = admin->DeleteMsgService(service.ServiceUid);
				admin->Release();
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: service [{1}]", DebugWriter.GetPrefix(111), service.DisplayName), hr);
				}
				_Services = null;
			}
			finally
			{
				_Mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Adds a Unicode PST service for the file to the profile (the file is opened if it exists,
		/// else made) and returns the new service.
		/// </summary>
		public virtual unsafe IOutlookService CreatePstFile(string displayName, string password, string filename)
		{
			_Mutex.WaitOne();
			try
			{
				IMsgServiceAdmin* admin = OpenServiceAdmin();
				try
				{
					byte[] serviceUid;
					string name = GetUniqueDisplayName(displayName);
					int hr = admin->CreateMsgService("MSUPST MS", name, 0, out serviceUid);
					if (hr >= 0)
					{
						_SPropValue* props = stackalloc _SPropValue[3];
						fixed (char* path = System.IO.Path.GetFullPath(filename), display = name, secret = password ?? string.Empty)
						{
							props[0].ulPropTag = PR_PST_PATH;
							props[0].Value.lpszW = path;
							props[1].ulPropTag = PR_DISPLAY_NAME;
							props[1].Value.lpszW = display;
							props[2].ulPropTag = PR_PST_PW_SZ_OLD;
							props[2].Value.lpszW = secret;
							hr = admin->ConfigureMsgService(serviceUid, 0, 0, 3, props);
						}
					}
					if (hr < 0)
					{
						DebugWriter.COMException(string.Format("{0}: file [{1}]", DebugWriter.GetPrefix(109), filename), hr);
					}
					_Services = null;
					return SearchService(Crc64.Compute(serviceUid));
				}
				finally
				{
					admin->Release();
				}
			}
			finally
			{
				_Mutex.ReleaseMutex();
			}
		}
	}

	public partial class OutlookService
	{
		public virtual List<IOutlookProvider> Providers
		{
			get
			{
				if (_Providers == null)
				{
					_Providers = new List<IOutlookProvider>();
				}
				return _Providers;
			}
		}

		public virtual void RemoveProvider(IOutlookProvider provider)
		{
			Providers.Remove(provider);
		}

		/// <summary>
		/// Adds a mailbox provider to this (Exchange) service's list.
		/// </summary>
		public virtual IOutlookProvider CreateMailbox(string displayName, string userDN, string homeServer, string homeServerDN)
		{
			_Mutex.WaitOne();
			try
			{
				OutlookProvider provider = new OutlookProvider(this);
				provider.DisplayName = GetUniqueDisplayName(displayName);
				provider.ProfileMailbox = userDN;
				provider.ProfileServer = homeServer;
				provider.ProfileServerDN = homeServerDN;
				Providers.Add(provider);
				return provider;
			}
			finally
			{
				_Mutex.ReleaseMutex();
			}
		}
	}

	public partial class OutlookProfileInfo
	{
		/// <summary>
		/// Fills the profile's name and, for an Exchange profile, its server and mailbox.
		/// </summary>
		internal OutlookProfileInfo(string profileName, IOutlookProvider provider)
		{
			_ProfileName = profileName;
			_DisplayName = profileName;
			if (provider != null)
			{
				_EntryId = provider.EntryId;
				_DisplayName = provider.DisplayName;
				_ProfileUser = provider.ProfileMailbox;
				_HomeServer = provider.ProfileServer;
				_HomeServerDN = provider.ProfileServerDN;
			}
		}
	}
}
