/*
 * Contract for one field on an ILayoutForm: a string Value, change notification, string-keyed
 * property setting and error text.
 */
using System;

namespace TordeLor.Common.UI
{
	public interface ILayoutControl
	{
		ILayoutForm LayoutForm { get; set; }

		event EventHandler<ValueChangedEventArgs> ValueChanged;

		String Value { get; set; }
		void UpdateValue();

		bool SetProperty(string id, string value);

		String ErrorText { get; }
		Boolean HasLabel { get; }
	}
}
