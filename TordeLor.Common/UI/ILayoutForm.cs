/*
 * Contract for a form hosting layout controls: schema externals, internal properties, localized
 * string lookup and an overall error flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;

namespace TordeLor.Common.UI
{
	public interface ILayoutForm
	{
		SchemaExternals Externals { get; set; }
		Hashtable InternalProperties { get; }
		void UpdateControls();

		event EventHandler<FormValueChangedEventArgs> ValueChanged;

		string GetLocalizedString(string str, string field);

		Boolean HasErrors { get; }
	}
}
