/*
 * Host example: a stand-in for Outlook's native add-in (the host), doing its part for the managed
 * add-in and no more. It logs on to a profile of the MAPI stand-in (stubs/Mapi), creates the
 * add-in's setup object (OutlookSetupComponent, by name from the add-in assembly, as COM creates
 * it), initializes it with that session, its address book and a native callback, loads its
 * settings, calls the one method named on the command line, keeps the add-in's windows going
 * until they are closed, and destroys it.
 *
 *   OutlookAddinHost [Profile=Outlook] [Settings=<registry key>] [Version=Outlook2010] [Language=1033]
 *                    [Flags=<OutlookManualFlags>] [<method> <arguments>]
 *
 * Methods: EditOptions, ShowAboutDialog, EditMenu, EditQuickText, CreatePropertyPage,
 * GetGroupPlacement <group id>, ExecuteContext <group id> [<folder entry id> <message entry id>...],
 * AutoRunGroups <folder entry id> <message entry id> <group id>[,<group id>...] [<OutlookMessageAction>],
 * OnStorageEvent <store entry id> <folder entry id>,<parent entry id>[,<entry id>,<old parent entry id>] <OutlookStorageEvent>.
 * Entry ids are hex. Without a method the add-in is only started and stopped. A method that fails,
 * or the add-in's Initialize, is reported, and the exit code is 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

namespace AddinHost
{
	public static unsafe class Program
	{
		public const string AddinAssembly = "TordeLor.Component.Outlook.Controls.WinForms.dll";
		public const string DefaultSettings = @"HKEY_CURRENT_USER\Software\QuareTia.example\Addin";

		[STAThread]
		public static int Main(string[] args)
		{
			return Run(args, Console.Out);
		}

		public static int Run(string[] args, TextWriter output)
		{
			Dictionary<string, string> options = args.Where(a => a.Contains("="))
				.ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1), StringComparer.OrdinalIgnoreCase);
			string[] call = args.Where(a => !a.Contains("=")).ToArray();
			string profile = Option(options, "Profile", "Outlook");
			OutlookVersion version = (OutlookVersion)Enum.Parse(typeof(OutlookVersion), Option(options, "Version", "Outlook2010"));
			OutlookManualFlags flags = (OutlookManualFlags)Enum.Parse(typeof(OutlookManualFlags), Option(options, "Flags", "None"));

			Mapi32.MAPIInitialize(null);
			IMAPISession* session = null;
			IAddrBook* addressBook = null;
			IOutlookNativeSetup setup = null;
			try
			{
				int hr = Mapi32.MAPILogonEx(0, profile, null, MapiCodes.MAPI_NEW_SESSION | MapiCodes.MAPI_UNICODE, &session);
				if (hr < 0)
				{
					output.WriteLine("Logon to profile {0} failed: 0x{1:X8}", profile, hr);
					return 1;
				}
				session->OpenAddressBook(0, 0, &addressBook);

				Type type = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AddinAssembly)).GetType("OutlookSetupComponent", true);
				setup = (IOutlookNativeSetup)Activator.CreateInstance(type, true);
				try
				{
					setup.Initialize(version, profile, new NativeCallback(), Mapi32.GetObjectForIUnknown((IntPtr)session),
						Mapi32.GetObjectForIUnknown((IntPtr)addressBook), int.Parse(Option(options, "Language", "1033")));
				}
				catch (Exception e)
				{
					output.WriteLine("Initialize failed: " + e.Message);
					return 1;
				}
				setup.LoadSettings(Option(options, "Settings", DefaultSettings));

				List<Form> hostWindows = Application.OpenForms.Cast<Form>().ToList();
				if (call.Length > 0)
				{
					try
					{
						output.WriteLine(Call(setup, call[0], call.Skip(1).ToArray(), flags));
					}
					catch (Exception e)
					{
						output.WriteLine(e.Message);
						return 1;
					}
				}
				while (Application.OpenForms.Cast<Form>().Any(form => !hostWindows.Contains(form)))
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
				return 0;
			}
			finally
			{
				if (setup != null)
				{
					setup.Destroy();
				}
				if (addressBook != null)
				{
					addressBook->Release();
				}
				if (session != null)
				{
					session->Release();
				}
				Mapi32.MAPIUninitialize();
			}
		}

		static object Call(IOutlookNativeSetup setup, string method, string[] args, OutlookManualFlags flags)
		{
			switch (method)
			{
				case "EditOptions":
					setup.EditOptions(IntPtr.Zero);
					return method;
				case "ShowAboutDialog":
					setup.ShowAboutDialog(IntPtr.Zero);
					return method;
				case "EditMenu":
					return setup.EditMenu(flags, IntPtr.Zero);
				case "EditQuickText":
					return setup.EditQuickText(flags, IntPtr.Zero);
				case "GetGroupPlacement":
					return setup.GetGroupPlacement(new Guid(args[0]));
				case "CreatePropertyPage":
					return ShowPropertyPage(setup.CreatePropertyPage());
				case "ExecuteContext":
					IOutlookExecutionContext context = setup.CreateExecutionContext();
					context.SetGroup(new Guid(args[0]));
					if (args.Length > 1)
					{
						context.OverrideFolders(args[1]);
					}
					foreach (string message in args.Skip(2))
					{
						context.AddMessage(message);
					}
					return setup.ExecuteContext(context, flags, IntPtr.Zero);
				case "AutoRunGroups":
					byte[] groups = args[2].Split(',').SelectMany(id => new Guid(id).ToByteArray()).ToArray();
					OutlookMessageAction action = args.Length > 3 ? (OutlookMessageAction)Enum.Parse(typeof(OutlookMessageAction), args[3]) : OutlookMessageAction.RunCustomAction;
					setup.AutoRunGroups(Hex(args[0]), Hex(args[1]), groups, null, action);
					return method;
				case "OnStorageEvent":
					string[] folders = args[1].Split(',');
					byte[] packed = folders.SelectMany(id => BitConverter.GetBytes(id.Length / 2).Concat(Hex(id))).ToArray();
					setup.OnStorageEvent(Hex(args[0]), packed, Hex(folders[0]), (OutlookStorageEvent)Enum.Parse(typeof(OutlookStorageEvent), args[2]));
					return method;
				default:
					throw new ArgumentException("No such method: " + method);
			}
		}

		/// <summary>
		/// Shows the add-in's page as Outlook's options window does: OK applies it when it changed.
		/// </summary>
		static string ShowPropertyPage(IOutlookPropertyPage page)
		{
			using (Form form = new Form { Text = page.Caption, ClientSize = new Size(430, 300), ShowInTaskbar = false })
			{
				Control control = (Control)page;
				control.Dock = DockStyle.Fill;
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
				form.Controls.Add(control);
				form.Controls.Add(ok);
				form.Controls.Add(cancel);
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				bool changed = page.Dirty;
				if (form.ShowDialog() == DialogResult.OK && page.Dirty)
				{
					changed = true;
					page.Apply();
				}
				return page.Caption + (page.Dirty ? ": not applied" : changed ? ": applied" : ": unchanged");
			}
		}

		static byte[] Hex(string text)
		{
			return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
		}

		static string Option(Dictionary<string, string> options, string name, string value)
		{
			string given;
			return options.TryGetValue(name, out given) ? given : value;
		}
	}

	/// <summary>
	/// The native add-in's callback object, which the add-in's logon keeps (IOutlookNativeCallback);
	/// nothing in the managed add-in calls it.
	/// </summary>
	public sealed class NativeCallback
	{
	}
}
