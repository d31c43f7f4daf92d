using System.Windows.Forms;

namespace TordeLor.Controls.WinForms
{
	/// <summary>
	/// A convenient Win32 window class implementation to use with .NET's IWin32Window interface.
	/// </summary>
	public class Win32Window : IWin32Window
	{
		private System.IntPtr mHandle = System.IntPtr.Zero;

		public Win32Window(System.IntPtr handle)
		{
			SetWindowHandle(handle);
		}
		
		/// <summary>
		/// This is a property from IWin32Window that this class implements. That means that it must implement a similar property.
		/// This retrives the window handle (HWND) of the current window
		/// </summary>
		public System.IntPtr Handle
		{
			get
			{
				return mHandle;
			}
		}
		
		/// <summary>
		/// Sets the Win32 window handle (HWND) that this class will hold.
		/// </summary>
		/// <param name="handle">
		/// The HWND to assign for this window.
		/// </param>
		private void SetWindowHandle(System.IntPtr handle)
		{
			mHandle = handle;
		}
	}
}
