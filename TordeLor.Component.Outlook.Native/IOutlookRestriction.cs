using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook restriction object as container of simple restrictions.
	/// </summary>
	[Guid("AC531602-F7AB-428D-8263-F44EC5DCA86C")]
	public interface IOutlookRestriction
	{

#region IOutlookRestriction

		/// <summary>
		/// Adds specified restriction (condition) to list of restrictions.
		/// </summary>
		/// <param name="type">Type of restriction.</param>
		/// <param name="relop">Relational operator.</param>
		/// <param name="obj">Value of restriction.</param>
		void Add(OutlookRestrictionType type, OutlookRestrictionRelop relop, object obj);

		/// <summary>
		/// Adds specified restriction (condition) to list of restrictions.
		/// </summary>
		/// <param name="restriction">Object that implements <see cref="IOutlookRestrictionItem"/> interface.</param>
		void Add(IOutlookRestrictionItem restriction);

#endregion // IOutlookRestriction
	}
}
