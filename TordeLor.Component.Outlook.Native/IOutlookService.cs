using System;
using TordeLor.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent information about service object that was detected in Outlook profile.
	/// </summary>
	/// <remarks>Service entry may contain some hidden information, and runtime class <c>OutlookService</c>
	/// parse it to append properties to service information.</remarks>
	[Guid("839EE697-25AD-46E4-AE99-804AB3AA7AC0")]
	public interface IOutlookService
	{
		/// <summary>
		/// Gets the profile object that contains this service.
		/// </summary>
		IOutlookProfile Profile { get; }

		/// <summary>
		/// Gets or sets service name.
		/// </summary>
		string ServiceName { get; set; }

		/// <summary>
		/// Gets or sets name of service.
		/// </summary>
		string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets personal folder (PST) path associated with Outlook storage.
		/// </summary>
		string ProfileOfflineStore { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this service exists in profile as legacy (not called by GUID).
		/// </summary>
		bool IsLegacy { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this service is declared as internal service.
		/// </summary>
		/// <remarks>Only user's services (except default <b>Outlook address book</b> and MSPST) may be as internal services.</remarks>
		bool IsInternal { get; set; }

		/// <summary>
		/// Gets or sets the <b>UID</b> entry of service.
		/// </summary>
		byte[] ServiceUid { get; set; }

		/// <summary>
		/// Gets or sets flags that catches service state at registration in profile.
		/// </summary>
		uint ResourceFlags { get; set; }

		/// <summary>
		/// Gets hash available from service <b>UID</b>.
		/// </summary>
		ulong UidHash { get; }

		/// <summary>
		/// Gets list of service provider objects that appeared in service hidden data.
		/// </summary>
		List<IOutlookProvider> Providers { get; }

#region IOutlookService

		/// <summary>
		/// Gets service provider object by hash, that was generated from desired provider entry identifier.
		/// </summary>
		/// <param name="entryHash">Hash value of service provider entry identifier.</param>
		/// <returns>Object that implements <see cref="IOutlookProvider"/>
		/// interface or <b>null</b> if not found.</returns>
		IOutlookProvider SearchProvider(ulong entryHash);

		/// <summary>
		/// Gets service provider object that represent minimal system service of Outlook
		/// profile (Microsoft Exchange Server, Microsoft Outlook messaging or Personal folder).
		/// </summary>
		/// <returns>Object that implements <see cref="IOutlookProvider"/>
		/// interface or <b>null</b> if not found.</returns>
		IOutlookProvider SearchSystemProvider();

		/// <summary>
		/// Delete existing mailbox from the storage.
		/// </summary>
		/// <param name="provider">Service provider object.</param>
		/// <remarks>Use it only for user mailboxes that may be added through registration.
		/// Runtime class <c>OutlookProfile</c> implements interface <c>IOutlookProvider</c> that
		/// by default has a list of all available mailboxes.</remarks>
		void RemoveProvider(IOutlookProvider provider);

		/// <summary>
		/// Gets existing mailbox in the storage by the distinguish name.
		/// </summary>
		/// <param name="userDN">Name of mailbox service entry (e.g. "/o=Organization/ou=Exchange Administrative
		/// Group (FYDIBOHF23SPDLT)/cn=Recipients/cn=Username").</param>
		/// <returns>Provider service object or <b>null</b> of it is not found.</returns>
		/// <remarks>System service thinks that search will be correct when user specifies recipient address
		/// identifier without the email.</remarks>
		IOutlookProvider SearchMailbox(string userDN);

		/// <summary>
		/// Appends new mailbox to the storage.
		/// </summary>
		/// <param name="displayName">Name of login address in service (may be a name of mailbox service).</param>
		/// <param name="userDN">Name of domain in mailbox service entry (<b>SProviderUid</b> is always
		/// MUID_MsgStorePrivateAddressBook).</param>
		/// <param name="homeServer">Name of home server that hosts mailbox.</param>
		/// <param name="homeServerDN">Distinguish name of home server that hosts mailbox.</param>
		/// <returns>Provider service object or <b>null</b> of it is not added.</returns>
		/// <remarks>System service thinks that adding will be correct when user specifies recipient address
		/// identifier without the email.</remarks>
		IOutlookProvider CreateMailbox(string displayName, string userDN, string homeServer, string homeServerDN);
#endregion // IOutlookService
	}
}
