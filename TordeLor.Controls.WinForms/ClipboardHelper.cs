using System.Windows.Forms;

namespace TordeLor.Controls.WinForms
{
	/// <summary>
	/// Puts text and data on the clipboard, and runs code on a control's own thread.
	/// </summary>
	public static class ClipboardHelper
	{
		/// <summary>
		/// Runs the action on the thread that owns the control and waits for it.
		/// </summary>
		public static void InvokeSafe(Control control, MethodInvoker action)
		{
			if (control.InvokeRequired)
				control.Invoke(action);
			else
				action();
		}

		/// <summary>
		/// Puts the data object on the clipboard.
		/// </summary>
		public static void SetData(object data)
		{
			if (data != null)
				Clipboard.SetDataObject(data, true, 10, 100);
		}

		/// <summary>
		/// Puts the text on the clipboard as Unicode text.
		/// </summary>
		public static void SetText(string text)
		{
			if (!string.IsNullOrEmpty(text))
				Clipboard.SetDataObject(new DataObject(DataFormats.UnicodeText, text), true, 10, 100);
		}
	}
}
