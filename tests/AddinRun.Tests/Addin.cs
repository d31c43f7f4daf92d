using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TordeLor.Component.Outlook.Native;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace TordeLor.Tests.AddinRun
{
	/// <summary>
	/// Starts the add-in as the host example (stubs/AddinHost) does: a session of the MAPI stand-in,
	/// the setup object created by name, Initialize, LoadSettings on a settings key of its own (its
	/// schema folder the test's), then the call, the add-in's windows kept going until they close,
	/// Destroy. A timer works the dialogs step by step meanwhile (a step returning false is tried
	/// again).
	/// </summary>
	internal static unsafe class Addin
	{
		public const string SettingsKey = @"Software\QuareTia.example\Tests\";
		public const OutlookManualFlags OnMessages = OutlookManualFlags.AskParameters | OutlookManualFlags.ShowOnMessageItem;

		public static T Run<T>(string schemas, Func<IOutlookNativeSetup, T> call, params Func<bool>[] steps)
		{
			string settings = @"HKEY_CURRENT_USER\" + SettingsKey + Guid.NewGuid().ToString("N");
			Mapi32.MAPIInitialize(null);
			IMAPISession* session = null;
			IAddrBook* book = null;
			IOutlookNativeSetup setup = null;
			try
			{
				Assert.True(Mapi32.MAPILogonEx(0, "Outlook", null, MapiCodes.MAPI_NEW_SESSION | MapiCodes.MAPI_UNICODE, &session) >= 0);
				session->OpenAddressBook(0, 0, &book);
				Type type = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TordeLor.Component.Outlook.Controls.WinForms.dll")).GetType("OutlookSetupComponent", true);
				setup = (IOutlookNativeSetup)Activator.CreateInstance(type, true);
				setup.Initialize(OutlookVersion.Outlook2010, "Outlook", new object(), Mapi32.GetObjectForIUnknown((IntPtr)session), Mapi32.GetObjectForIUnknown((IntPtr)book), 1033);
				setup.LoadSettings(settings);
				object executionSettings = type.GetField("Settings").GetValue(setup);
				executionSettings.GetType().GetProperty("SchemaFolders").SetValue(executionSettings, new[] { schemas });
				T result = default(T);
				Drive(() => result = call(setup), steps);
				return result;
			}
			finally
			{
				setup?.Destroy();
				if (book != null)
					book->Release();
				if (session != null)
					session->Release();
				Mapi32.MAPIUninitialize();
				// The settings key, and the profile's key beside it (its name, then a hidden id and the profile).
				string key = settings.Substring(settings.IndexOf('\\') + 1);
				Registry.CurrentUser.DeleteSubKeyTree(key, false);
				Registry.CurrentUser.DeleteSubKeyTree(key + "-2085467940Outlook", false);
			}
		}

		/// <summary>
		/// Calls the body with a timer working the steps, then keeps the windows it opened going
		/// until they are closed and the steps done.
		/// </summary>
		public static void Drive(Action body, params Func<bool>[] steps)
		{
			Exception error = null;
			int next = 0;
			DateTime deadline = DateTime.Now.AddSeconds(40);
			var timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				if (next >= steps.Length)
					return;
				int step = next++;
				try
				{
					if (DateTime.Now > deadline)
						throw new TimeoutException("Step " + step + " never completed.");
					if (!steps[step]())
						next = step;
				}
				catch (Exception e)
				{
					error = error ?? e;
					next = steps.Length;
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).Reverse().ToList())
						form.Close();
				}
			};
			List<Form> before = Application.OpenForms.Cast<Form>().ToList();
			timer.Start();
			try
			{
				body();
				while (Application.OpenForms.Cast<Form>().Any(f => !before.Contains(f)) || (next < steps.Length && error == null))
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
			}
			finally
			{
				timer.Dispose();
			}
			if (error != null)
				throw new Exception(error.Message, error);
		}

		/// <summary>A step that is tried again while it throws InvalidOperationException (not ready yet).</summary>
		public static Func<bool> Try(Func<bool> step)
		{
			return () => { try { return step(); } catch (InvalidOperationException) { return false; } };
		}

		/// <summary>Calls the action once the current step has returned (it may show a modal dialog).</summary>
		public static bool Later(Action action)
		{
			System.Threading.SynchronizationContext.Current.Post(state => action(), null);
			return true;
		}

		public static Form Top()
		{
			return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
		}

		/// <summary>Picks the address-book entries in the address picker and closes it.</summary>
		public static bool PickNames(params string[] names)
		{
			return On("SelectNamesForm", form =>
			{
				var entries = (ListBox)form.Controls["entries"];
				foreach (string name in names)
					entries.SetSelected(entries.Items.Cast<string>().ToList().FindIndex(e => e.StartsWith(name)), true);
				((Button)form.Controls["add"]).PerformClick();
				((Button)form.Controls["ok"]).PerformClick();
			});
		}

		public static TreeNode Node(TreeView tree, string text)
		{
			return Nodes(tree.Nodes).First(n => n.Text == text);
		}

		public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
		}

		/// <summary>Does the action on the open dialog of the type, once the dialog is there.</summary>
		public static bool On(string typeName, Action<Form> action)
		{
			Form form = Dialog(typeName);
			if (form == null)
				return false;
			action(form);
			return true;
		}

		/// <summary>Clicks (after the current message) the named button of the open dialog of the type.</summary>
		public static bool Click(string typeName, string button, Action<Form> fill = null)
		{
			return On(typeName, form =>
			{
				fill?.Invoke(form);
				object target = Field<object>(form, button);
				form.BeginInvoke((MethodInvoker)(target is ToolStripItem item ? (MethodInvoker)item.PerformClick : ((Button)target).PerformClick));
			});
		}

		public static string Hex(byte[] bytes)
		{
			return BitConverter.ToString(bytes).Replace("-", "");
		}
	}
}
