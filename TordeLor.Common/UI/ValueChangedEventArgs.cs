using System;

namespace TordeLor.Common.UI
{
	/// <summary>
	/// Arguments of the value changed event
	/// </summary>
	public class ValueChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Previous value before change
		/// </summary>
		public readonly String OldValue;

		/// <summary>
		/// New value after change
		/// </summary>
		public readonly String NewValue;

		/// <summary>
		/// Constructor
		/// </summary>
		public ValueChangedEventArgs(String oldValue, String newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
