using System;
using System.Runtime.InteropServices;
using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represents an Outlook Message provider
	/// </summary>
	public class OutlookProvider : IOutlookProvider
	{
		#region Private Members

		/// <summary>
		/// Display name
		/// </summary>
		private string _DisplayName;

		/// <summary>
		/// PST Filename
		/// </summary>
		private string _PstFilename;

		/// <summary>
		/// Server name
		/// </summary>
		private string _ProfileServer;

		/// <summary>
		/// DN for the profile server
		/// </summary>
		private string _ProfileServerDN;

		/// <summary>
		/// Profile mailbox
		/// </summary>
		private string _ProfileMailbox;

		/// <summary>
		/// Display name of the provider
		/// </summary>
		private string _ProviderDisplayName;

		/// <summary>
		/// OST Offline Store filename
		/// </summary>
		private string _ProfileOfflineStore;

		/// <summary>
		/// Flags of the access
		/// </summary>
		private uint _ProfileConfigFlags;

		/// <summary>
		/// Provider type
		/// </summary>
		private uint _ProfileType;

		/// <summary>
		/// Indicates if it is an internal provider
		/// </summary>
		private bool _IsInternal;

		/// <summary>
		/// Indicates if this is a system provider
		/// </summary>
		private bool _IsSystem;

		/// <summary>
		/// Parent service
		/// </summary>
		private OutlookService _Service;

		/// <summary>
		/// Entry ID  hash
		/// </summary>
		private ulong _EntryHash;

		/// <summary>
		/// EntryID local to the profile
		/// </summary>
		private byte[] _EntryId;

		/// <summary>
		/// Provider UID
		/// </summary>
		private byte[] _ProviderUid;

		#endregion Private Members

		#region IOutlookProvider Members

		/// <summary>
		/// Name of the provider
		/// </summary>
		public virtual  string DisplayName
		{
			get
			{
				return _DisplayName;
			}
			set
			{
				_DisplayName = value;
			}
		}

		/// <summary>
		/// PST filename of the provider
		/// </summary>
		public virtual  string PstFilename
		{
			get
			{
				return _PstFilename;
			}
			set
			{
				_PstFilename = value;
			}
		}

		/// <summary>
		/// Connected server for the provider
		/// </summary>
		public virtual  string ProfileServer
		{
			get
			{
				return _ProfileServer;
			}
			set
			{
				_ProfileServer = value;
			}
		}

		/// <summary>
		/// Distinguished name of the connected server (Exchange)
		/// </summary>
		public virtual  string ProfileServerDN
		{
			get
			{
				return _ProfileServerDN;
			}
			set
			{
				_ProfileServerDN = value;
			}
		}

		/// <summary>
		/// Mailbox URI
		/// </summary>
		public virtual  string ProfileMailbox
		{
			get
			{
				return _ProfileMailbox;
			}
			set
			{
				_ProfileMailbox = value;
			}
		}

		/// <summary>
		/// Display name of the provider
		/// </summary>
		public virtual  string ProviderDisplayName
		{
			get
			{
				return _ProviderDisplayName;
			}
			set
			{
				_ProviderDisplayName = value;
			}
		}

		/// <summary>
		/// OST filename
		/// </summary>
		public virtual  string ProfileOfflineStore
		{
			get
			{
				return _ProfileOfflineStore;
			}
			set
			{
				_ProfileOfflineStore = value;
			}
		}

		/// <summary>
		/// Access flags
		/// </summary>
		public virtual  uint ProfileConfigFlags
		{
			get
			{
				return _ProfileConfigFlags;
			}
			set
			{
				_ProfileConfigFlags = value;
			}
		}

		/// <summary>
		/// Type of the provider
		/// </summary>
		public virtual  uint ProfileType
		{
			get
			{
				return _ProfileType;
			}
			set
			{
				_ProfileType = value;
			}
		}

		/// <summary>
		/// Indicates if it is an internal provider
		/// </summary>
		public virtual  bool IsInternal
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _IsInternal;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_IsInternal = value;
			}
		}

		/// <summary>
		/// Indicates if it is a system provider
		/// </summary>
		public virtual  bool IsSystem
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _IsSystem;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_IsSystem = value;
			}
		}

		/// <summary>
		/// Provider Entry ID
		/// </summary>
		public virtual byte[] EntryId
		{
			get { return _EntryId; }
			set { _EntryId = value; _EntryHash = 0; }
		}

		/// <summary>
		/// Provider UID
		/// </summary>
		public virtual byte[] ProviderUid
		{
			get { return _ProviderUid; }
			set { _ProviderUid = value; }
		}

		/// <summary>
		/// Service to which this provider is attached
		/// </summary>
		public virtual IOutlookService Service
		{
			get { return _Service; }
		}

		/// <summary>
		/// CRC64 hash for the provider ID
		/// </summary>
		public virtual ulong EntryHash
		{
			get
			{
				if  (_EntryHash == 0)
					if ( _EntryId != null)
						_EntryHash = Crc64.Compute(_EntryId);

				return _EntryHash;
			}
		}

		#endregion IOutlookProvider Members

		#region Constructor

		/// <summary>
		/// Require a parent service
		/// </summary>
		/// <param name="service"></param>
		public OutlookProvider(OutlookService service)
		{
			// service informations
			_Service = service;

		}

		#endregion Constructor
	}
}
