using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent OLE entry and system information for administrator service.
	/// </summary>
	[Guid("A890099E-C6F1-44EF-86F7-ABABFEEBB333")]
	public interface IOutlookSetup: IOutlookNativeSetup
	{
		/// <summary>
		/// Gets the logging on to the Outlook session.
		/// </summary>
		IOutlookLogon Logon { get; }
	}
}
