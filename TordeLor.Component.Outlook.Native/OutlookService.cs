using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;
using System.Reflection;
using System.Windows.Forms;
using TordeLor.Engine;
using System.Threading;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represents an Outlook Message service
	/// </summary>
	public partial class OutlookService : IOutlookService
	{
		#region Private Members

		/// <summary>
		/// Service name
		/// </summary>
		private string _ServiceName;

		/// <summary>
		/// Service display name
		/// </summary>
		private string _DisplayName;

		/// <summary>
		/// Service offline store
		/// </summary>
		private string _ProfileOfflineStore;

		/// <summary>
		/// Indicates if it is a legacy provider
		/// </summary>
		private bool _IsLegacy;

		/// <summary>
		/// Indicates if this is an internal store
		/// </summary>
		private bool _IsInternal;

		/// <summary>
		/// Resource flags
		/// </summary>
		private uint _ResourceFlags;

		/// <summary>
		/// UID of the service
		/// </summary>
		private byte[] _ServiceUid;

		/// <summary>
		/// Hash of the UID
		/// </summary>
		private ulong _UidHash;

		/// <summary>
		/// Profile
		/// </summary>
		private OutlookProfile _Profile;

		/// <summary>
		/// Providers collection
		/// </summary>
		private List<IOutlookProvider> _Providers;

		/// <summary>
		/// Mutex for service action
		/// </summary>
		private static Mutex _Mutex;

		/// <summary>
		/// Service reference name
		/// </summary>
		private static string _ServiceMarker;

		#endregion Private Members

		#region IOutlookService Members

		/// <summary>
		/// Service name as declared in the profile
		/// </summary>
		public virtual  string ServiceName
		{
			get { return _ServiceName; }
			set { _ServiceName = value; }
		}

		/// <summary>
		/// Display name of the service
		/// </summary>
		public virtual  string DisplayName
		{
			get { return _DisplayName; }
			set { _DisplayName = value; }
		}

		/// <summary>
		/// Service offline store
		/// </summary>
		public virtual  string ProfileOfflineStore
		{
			get { return _ProfileOfflineStore; }
			set { _ProfileOfflineStore = value; }
		}

		/// <summary>
		/// Indicates if it is a legacy service
		/// </summary>
		public virtual  bool IsLegacy
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _IsLegacy; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _IsLegacy = value; }
		}

		/// <summary>
		/// Indicates if this is an Enterprise service
		/// </summary>
		public virtual  bool IsInternal
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _IsInternal; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _IsInternal = value; }
		}

		/// <summary>
		/// Resource flags
		/// </summary>
		public virtual  uint ResourceFlags
		{
			get { return _ResourceFlags; }
			set { _ResourceFlags = value; }
		}

		/// <summary>
		/// Service UID
		/// </summary>
		public virtual byte[] ServiceUid
		{
			get { return _ServiceUid; }
			set { _ServiceUid = value; _UidHash = 0; }
		}

		/// <summary>
		/// CRC64 UID Hash
		/// </summary>
		public virtual ulong UidHash
		{
			get 
			{ 
				if ( _UidHash == 0 )
					if ( _ServiceUid != null )
						_UidHash = Crc64.Compute(_ServiceUid);
				
				return _UidHash; 
			}
		}

		/// <summary>
		/// Profile containing this service
		/// </summary>
		public virtual IOutlookProfile Profile
		{
			get { return _Profile; }
		}

		/// <summary>
		/// Search for a provider in the services list (UID based on hash)
		/// </summary>
		/// <param name="entryHash"></param>
		/// <returns></returns>
		public virtual IOutlookProvider SearchProvider(ulong entryHash)
		{
			foreach ( IOutlookProvider provider in Providers )
				if ( provider.EntryHash == entryHash )
					return provider;

			return null;
		}

		/// <summary>
		/// Search for system provider
		/// </summary>
		/// <returns>Provider</returns>
		public virtual IOutlookProvider SearchSystemProvider()
		{
			foreach (IOutlookProvider provider in Providers)
				if (provider.IsSystem)
					return provider;

			return null;
		}

		/// <summary>
		/// Search a provider by its mailbox
		/// </summary>
		/// <param name="userDN"></param>
		/// <returns></returns>
		public virtual IOutlookProvider SearchMailbox(string userDN)
		{
			foreach (IOutlookProvider provider in Providers)
				if (!String.IsNullOrEmpty(provider.ProfileMailbox) && String.Compare(provider.ProfileMailbox, userDN, true) == 0)
					return provider;

			return null;
		}

		#endregion IOutlookService Members

		#region Constructor

		/// <summary>
		/// Unique constructor
		/// </summary>
		/// <param name="profile"></param>
		public OutlookService(OutlookProfile profile)
		{
			_Profile = profile;
		}

		static OutlookService()
		{
			_ServiceMarker = ( (GuidAttribute) Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false)[0]). Value + "-Service";
			_Mutex = new Mutex(false, _ServiceMarker);
		}

		#endregion Constructor

		#region Private Methods

		/// <summary>
		/// Buid an unique store display name
		/// </summary>
		/// <param name="displayName"></param>
		/// <returns></returns>
		private string GetUniqueDisplayName(string displayName)
		{
			string candidate = displayName;
			int index = 1;
			bool found = true;

			while (found)
			{
				found = false;
				foreach (IOutlookProvider provider in Providers )
					if (!String.IsNullOrEmpty(provider.DisplayName) && String.Compare(provider.DisplayName, candidate, true) == 0)
					{
						candidate = displayName + " (" + index++ + ")";
						found = true;
						break;
					}
			}

			return candidate;
		}

		#endregion Private Methods
	}
}
