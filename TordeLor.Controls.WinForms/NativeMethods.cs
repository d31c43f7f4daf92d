using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms
{
	/// <summary>
	/// Windows shell and theme calls; they do nothing off Windows, where these entry points don't exist.
	/// </summary>
	internal static class NativeMethods
	{
		const int SB_HORZ = 0;
		const int TBPF_NOPROGRESS = 0;
		const int TBPF_ERROR = 4;

		static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// Gives the list view the look of the Explorer's lists.
		/// </summary>
		public static void Modernize(ListView listView)
		{
			if (IsWindows)
				SetWindowTheme(listView.Handle, "explorer", null);
		}

		/// <summary>
		/// Hides the horizontal scroll bar of the list view.
		/// </summary>
		public static void HideHScrollbar(ListView listView)
		{
			if (IsWindows && listView.IsHandleCreated)
				ShowScrollBar(listView.Handle, SB_HORZ, false);
		}

		/// <summary>
		/// Shows the error state on the form's taskbar button, or clears the progress state.
		/// </summary>
		public static void SetTaskbarProgress(Form form, bool error)
		{
			if (!IsWindows)
				return;
			try
			{
				var taskbar = (ITaskbarList3)new TaskbarList();
				taskbar.HrInit();
				taskbar.SetProgressState(form.Handle, error ? TBPF_ERROR : TBPF_NOPROGRESS);
			}
			catch (COMException)
			{
			}
		}

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool ShowScrollBar(IntPtr hWnd, int wBar, [MarshalAs(UnmanagedType.Bool)] bool bShow);

		[ComImport, Guid("56FDF344-FD6D-11d0-958A-006097C9A090"), ClassInterface(ClassInterfaceType.None)]
		class TaskbarList
		{
		}

		[ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		interface ITaskbarList3
		{
			void HrInit();
			void AddTab(IntPtr hwnd);
			void DeleteTab(IntPtr hwnd);
			void ActivateTab(IntPtr hwnd);
			void SetActiveAlt(IntPtr hwnd);
			void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fullscreen);
			void SetProgressValue(IntPtr hwnd, ulong completed, ulong total);
			void SetProgressState(IntPtr hwnd, int state);
		}
	}
}
