using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent information about object that was detected as key for service provider information.
	/// </summary>
	/// <remarks>Provider entry may contain some hidden information,
	/// and runtime class <c>OutlookProvider</c> parse it to append properties to service provider information.</remarks>
	[Guid("CC7FF47C-5904-4565-BD6C-2C8F6EAF5BDA")]
	public interface IOutlookProvider
	{
		/// <summary>
		/// Gets the service object that includes this service provider.
		/// </summary>
		IOutlookService Service { get; }

		/// <summary>
		/// Gets or sets display name of service provider.
		/// </summary>
		string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets name of server that store user profile (at least for Global provider).
		/// </summary>
		string ProfileServer { get; set; }

		/// <summary>
		/// Gets or sets distinguished name of server that store user profile (at least for Global provider).
		/// </summary>
		string ProfileServerDN { get; set; }

		/// <summary>
		/// Gets or sets user email of normal mail account (at least for Global provider).
		/// </summary>
		string ProfileMailbox { get; set; }

		/// <summary>
		/// Gets or sets logon type of normal mail account (at least for Global provider).
		/// </summary>
		uint ProfileType { get; set; }

		/// <summary>
		/// Gets or sets logon flags use for network accounts.
		/// </summary>
		uint ProfileConfigFlags { get; set; }

		/// <summary>
		/// Gets or sets the name of service provider (at least for System provider).
		/// </summary>
		string ProviderDisplayName { get; set; }

		/// <summary>
		/// Gets or sets path to personal folder (at least for System provider).
		/// </summary>
		string PstFilename { get; set; }

		/// <summary>
		/// Gets or sets the default offline store path of service provider.
		/// </summary>
		string ProfileOfflineStore { get; set; }

		/// <summary>
		/// Gets or sets the <b>UID</b> entry of service provider.
		/// </summary>
		byte[] ProviderUid { get; set; }

		/// <summary>
		/// Gets or sets the <b>EntryID</b> of service provider.
		/// </summary>
		byte[] EntryId { get; set; }

		/// <summary>
		/// Gets the hash of provider <b>EntryID</b>.
		/// </summary>
		ulong EntryHash { get; }

		/// <summary>
		/// Gets or sets value indicating that this provider is user's internal provider.
		/// </summary>
		bool IsInternal { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this provider is system provider with hidden traits.
		/// </summary>
		bool IsSystem { get; set; }
	}
}
