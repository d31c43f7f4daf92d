using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TordeLor.Tests.Controls
{
	/// <summary>
	/// Runs a test on a shown host form while a timer works the modal dialogs it opens, step by step.
	/// </summary>
	internal static class Ui
	{
		static Ui()
		{
			// An error inside an event handler fails the test instead of opening the error dialog.
			Application.ThreadException += (sender, e) => { throw new Exception(e.Exception.Message, e.Exception); };
		}

		public static void Run(Action<Form> action, params Func<bool>[] steps)
		{
			Exception error = null;
			var host = new Form { ShowInTaskbar = false, Width = 700, Height = 500 };
			int next = 0;
			var deadline = DateTime.Now.AddSeconds(30);
			var timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				try
				{
					if (next >= steps.Length)
						return;
					if (DateTime.Now > deadline)
						throw new TimeoutException("Step " + next + " never completed.");
					// A step that opens a modal dialog returns only when it closes; the next step
					// (working that dialog) runs from the ticks in between.
					int step = next++;
					if (!steps[step]() && next == step + 1)
						next = step;
				}
				catch (Exception e)
				{
					error = error ?? e;
					next = steps.Length;
					foreach (Form form in Dialogs(host))
						form.DialogResult = DialogResult.Cancel;
				}
			};
			host.Shown += delegate
			{
				timer.Start();
				try { action(host); }
				catch (Exception e) { error = error ?? e; }
				host.Close();
			};
			host.ShowDialog();
			timer.Dispose();
			host.Dispose();
			if (error == null && next < steps.Length)
				error = new InvalidOperationException("Step " + next + " never ran.");
			if (error != null)
				throw new Exception(error.Message, error);
		}

		static List<Form> Dialogs(Form host)
		{
			return Application.OpenForms.Cast<Form>().Where(f => f != host && f.Visible).ToList();
		}

		/// <summary>Clicks the accept button of the open common dialog (file, folder or message box).</summary>
		public static bool Accept(string typeName, Action<Form> fill = null)
		{
			Form form = Dialog(typeName);
			if (form == null)
				return false;
			fill?.Invoke(form);
			if (form.AcceptButton != null)
				form.AcceptButton.PerformClick();
			else
				form.DialogResult = DialogResult.OK;
			return true;
		}
	}
}
