using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of trigger object.
	/// </summary>
	[Guid("AB315B05-702A-4325-827A-520015AD286A")]
	[ComVisible(true)]
	public enum OutlookTriggerType
	{
		/// <summary>
		/// Trigger is executed by scheduler.
		/// </summary>
		Scheduler = 5,
		/// <summary>
		/// Trigger is executed when message is created.
		/// </summary>
		MessageCreated = 4,
		/// <summary>
		/// Trigger is executed on outgoing message.
		/// </summary>
		OutgoingMessage = 3,
		/// <summary>
		/// Trigger is executed on incoming message.
		/// </summary>
		IncomingMessage = 2,
		/// <summary>
		/// Trigger is executed manually.
		/// </summary>
		Manual = 1,
		/// <summary>
		/// Empty trigger.
		/// </summary>
		None = 0,
	}
}
