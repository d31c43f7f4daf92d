using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace TordeLor.Tests.Addin
{
	/// <summary>
	/// Runs the host example (stubs/AddinHost) in this process on a settings key of its own, while a
	/// timer works the add-in's dialogs step by step (a step returning false is tried again).
	/// </summary>
	internal static class Addin
	{
		public const string SettingsKey = @"Software\QuareTia.example\Tests\";

		public static string NewSettings()
		{
			return @"HKEY_CURRENT_USER\" + SettingsKey + Guid.NewGuid().ToString("N");
		}

		public static void DeleteSettings(string settings)
		{
			// The settings key and the profile's key beside it (the settings key's name, then the profile).
			string name = settings.Substring(settings.LastIndexOf('\\') + 1);
			using (RegistryKey tests = Registry.CurrentUser.OpenSubKey(SettingsKey.TrimEnd('\\')))
				foreach (string key in tests?.GetSubKeyNames() ?? new string[0])
					if (key.StartsWith(name))
						Registry.CurrentUser.DeleteSubKeyTree(SettingsKey + key, false);
		}

		public static string Run(string settings, string[] call, params Func<bool>[] steps)
		{
			return Run(settings, 30, call, steps);
		}

		/// <summary>As Run, the steps given the seconds to complete.</summary>
		public static string Run(string settings, int seconds, string[] call, params Func<bool>[] steps)
		{
			Exception error = null;
			int next = 0;
			DateTime deadline = DateTime.Now.AddSeconds(seconds);
			var timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				try
				{
					if (next >= steps.Length)
						return;
					if (DateTime.Now > deadline)
						throw new TimeoutException("Step " + next + " never completed.");
					int step = next++;
					if (!steps[step]())
						next = step;
				}
				catch (Exception e)
				{
					error = error ?? e;
					next = steps.Length;
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
						form.Close();
				}
			};
			var output = new StringWriter();
			timer.Start();
			try
			{
				Assert.Equal(0, AddinHost.Program.Run(new[] { "Settings=" + settings }.Concat(call).ToArray(), output));
			}
			finally
			{
				timer.Dispose();
			}
			if (error == null && next < steps.Length)
				error = new InvalidOperationException("Step " + next + " never ran.");
			if (error != null)
				throw new Exception(error.Message, error);
			return output.ToString().Trim();
		}

		/// <summary>Clicks the named button of the open dialog of the type, once the dialog is there.</summary>
		public static bool Click(string typeName, string button, Action<Form> fill = null)
		{
			Form form = Dialog(typeName);
			if (form == null)
				return false;
			fill?.Invoke(form);
			form.BeginInvoke((MethodInvoker)Field<Button>(form, button).PerformClick);
			return true;
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "AddinTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
