namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Provides informations about profile
	/// </summary>
	public partial class OutlookProfileInfo : IOutlookProfileInfo
	{
		#region Private Members

		/// <summary>
		/// EntryID for the profile
		/// </summary>
		private byte[] _EntryId;

		/// <summary>
		/// Name of the profile
		/// </summary>
		private string _ProfileName;

		/// <summary>
		/// DisplayName of the profile
		/// </summary>
		private string _DisplayName;

		/// <summary>
		/// Server URL on which the profile is connected
		/// </summary>
		private string _HomeServer;

		/// <summary>
		/// Exchange Server DistingUidName
		/// </summary>
		private string _HomeServerDN;

		/// <summary>
		/// Profile user
		/// </summary>
		private string _ProfileUser;

		/// <summary>
		/// UnresolvedName
		/// </summary>
		private string _UnresolvedName;

		/// <summary>
		/// UnresolvedServer
		/// </summary>
		private string _UnresolvedServer;

		#endregion Private Members

		#region IOutlookProfileInfo Members

		/// <summary>
		/// Entry ID for the profile (MAPI)
		/// </summary>
		public virtual byte[] EntryId
		{
			get { return _EntryId; }
		}

		/// <summary>
		/// Display Name of the profile (MAPI)
		/// </summary>
		public virtual string DisplayName
		{
			get { return _DisplayName; }
		}

		/// <summary>
		/// Name of the profile (MAPI)
		/// </summary>
		public virtual string ProfileName
		{
			get { return _ProfileName; }
		}

		/// <summary>
		/// Profile User of the profile (MAPI)
		/// </summary>
		public virtual string ProfileUser
		{
			get { return _ProfileUser; }
		}

		/// <summary>
		/// Home Server name of the profile (MAPI)
		/// </summary>
		public virtual string HomeServer
		{
			get { return _HomeServer; }
		}

		/// <summary>
		/// Distinguish Home Server name of the profile (MAPI)
		/// </summary>
		public virtual string HomeServerDN
		{
			get { return _HomeServerDN; }
		}

		/// <summary>
		/// Unresolved Name of the profile (MAPI)
		/// </summary>
		public virtual string UnresolvedName
		{
			get { return _UnresolvedName; }
		}

		/// <summary>
		/// Unresolved Server of the profile (MAPI)
		/// </summary>
		public virtual string UnresolvedServer
		{
			get { return _UnresolvedServer; }
		}

		#endregion IOutlookProfileInfo Members
	}
}
