using System;

namespace TordeLor.Common.UI
{
	/// <summary>
	/// Arguments of a layout form's value changed event: the control's change and its field name
	/// </summary>
	public class FormValueChangedEventArgs : ValueChangedEventArgs
	{
		/// <summary>
		/// Field name of the changed control
		/// </summary>
		public readonly String Field;

		public FormValueChangedEventArgs(ValueChangedEventArgs e, String field)
			: base(e.OldValue, e.NewValue)
		{
			Field = field;
		}
	}
}
