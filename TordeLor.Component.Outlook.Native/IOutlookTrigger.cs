using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook trigger object.
	/// </summary>
	[Guid("447DF8B5-8B8A-438C-B7F2-16DA7751C3DA")]
	public interface IOutlookTrigger: IOutlookPersist
	{
		/// <summary>
		/// Gets or sets value indicating that this object is enabled and can be executed.
		/// </summary>
		bool IsEnabled { get; set; }

		/// <summary>
		/// Gets or sets value indicating that execution of timer or queue item may
		/// be repeated between time interval (at least 1 second).
		/// </summary>
		/// <remarks>When <see cref="Type"/> property is <b>Scheduler</b>, then <see cref="Delay"/> field means
		/// maximal interval between any repeats, and real delay time is calculated at least one second and
		/// maximal interval. If <see cref="Type"/> property is <b>Manual</b> or <b>Outgoing/
		/// Incoming message</b>, the <see cref="Delay"/> field means total delay time for operation
		/// compleed until time is out.</remarks>
		bool IsRandom { get; set; }

		/// <summary>
		/// Gets or sets value indicating that timer or queue item should wait some time until execute attached rules.
		/// </summary>
		bool IsDelayed { get; set; }

		/// <summary>
		/// Gets or sets timer value that may be waited until timer is out.
		/// </summary>
		/// <remarks>Delay for types of <see cref="Type"/> is manual or at outgoing/incoming message
		/// contains count of seconds for waiting, but If <b>IsRandom</b> property is <b>True</b>,
		/// then waiting time is random from zero to <b>Delay</b> value.</remarks>
		int Delay { get; set; }

		/// <summary>
		/// Gets or sets type of this trigger.
		/// </summary>
		OutlookTriggerType Type { get; set; }

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookTrigger Clone();
	}
}
