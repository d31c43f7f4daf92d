using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Relational operator of restriction.
	/// </summary>
	[Guid("E2A5A795-C8CA-4C22-AD17-85EB96732B30")]
	public enum OutlookRestrictionRelop
	{
		/// <summary>
		/// Regular expression.
		/// </summary>
		RelopRe = 6,
		/// <summary>
		/// Not equal.
		/// </summary>
		RelopNe = 5,
		/// <summary>
		/// Equal.
		/// </summary>
		RelopEq = 4,
		/// <summary>
		/// Greater than or equal.
		/// </summary>
		RelopGe = 3,
		/// <summary>
		/// Greater than.
		/// </summary>
		RelopGt = 2,
		/// <summary>
		/// Less than or equal.
		/// </summary>
		RelopLe = 1,
		/// <summary>
		/// Less than.
		/// </summary>
		RelopLt = 0,
		// The Outlook component's (TordeLor.Engine.Component.Outlook) names.
		Equal = RelopEq,
		GreaterThanOrEqual = RelopGe,
		LessThanOrEqual = RelopLe,
	}
}
