using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Executor.Generic;
using Xunit;
using static TordeLor.Tests.AddinRun.Addin;

namespace TordeLor.Tests.AddinRun
{
	/// <summary>
	/// The executor program's properties window (TordeLor.Executor ComponentForm) with the Outlook component's
	/// pages: the profile, the profile and folders, the profile and addresses.
	/// </summary>
	[Collection("MAPI")]
	public class ExecutorTests
	{
		/// <summary>
		/// Opens the properties window of the schema on the properties as the executor program does,
		/// works its page, and presses OK.
		/// </summary>
		static void Edit(string schema, DataCollection properties, Action<Control> page, params Func<bool>[] more)
		{
			Type type = System.Reflection.Assembly.Load("TordeLor.Executor").GetType("ComponentForm", true);
			var steps = new List<Func<bool>>
			{
				// A page whose profile isn't there yet asks to log on to the default one.
				() => Dialog("ComponentForm") != null || On("MessageBoxForm", box => box.DialogResult = DialogResult.Yes) && false,
				() => On("ComponentForm", form => page(Field<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Single().Controls[0])),
			};
			steps.AddRange(more);
			steps.Add(() => Top() == Dialog("ComponentForm") && Click("ComponentForm", "okButton"));
			Drive(() =>
			{
				using (var form = (Form)Activator.CreateInstance(type, schema, properties))
					form.ShowDialog();
			}, steps.ToArray());
		}

		[Fact]
		public void TheOutlookPagesShowAndKeepTheirValues()
		{
			string folder = Schemas.NewFolder();
			string tidy = Schemas.Save(new TordeLor.Engine.RootContext(true), folder, "Tidy", null, null), markRead = Schemas.MarkRead(folder), greet = Schemas.Greet(folder);
			ComponentInfo outlook = ComponentInfo.FindBy("Outlook");
			outlook.Initialize();
			DataCollection profile = new DataCollection(), folders = new DataCollection(), addresses = new DataCollection();
			var shown = new List<string>();
			try
			{
				Edit(tidy, profile, page => Field<ListBox>(page, "ltbAccounts").SelectedItem = "Travel");
				Assert.Equal("Travel", profile.Get<string>(OutlookExecutor.PropertyProfileName));
				Edit(tidy, profile, page => shown.Add((string)Field<ListBox>(page, "ltbAccounts").SelectedItem));

				Edit(markRead, folders, page =>
				{
					var tree = Field<TreeView>(page, "tvFolders");
					Node(tree, "Personal Folders").Expand();
					tree.SelectedNode = Node(tree, "Inbox");
					Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Space));
				});
				Edit(markRead, folders, page =>
				{
					var tree = Field<TreeView>(page, "tvFolders");
					shown.AddRange(Nodes(tree.Nodes).Where(n => n.StateImageIndex == (int)OutlookCheckState.CompleteCheck).Select(n => n.Text));
				});

				Edit(greet, addresses, page => Later(() => Field<ToolStripButton>(page, "browseToolStripButton").PerformClick()), () => PickNames("Bob Miller"));
				Edit(greet, addresses, page => shown.AddRange(Field<DataGridView>(page, "addressesDataGridView").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value)));
			}
			finally
			{
				outlook.Uninitialize();
			}
			Assert.Equal("Travel", shown[0]);
			Assert.Contains("Inbox", shown);
			Assert.Equal("Bob Miller", shown.Last());
			Assert.Equal("Outlook", folders.Get<string>(OutlookExecutor.PropertyProfileName));

			// The run reads the selection the page made.
			var info = new List<string>();
			var done = new ManualResetEvent(false);
			TordeLor.Executor.Generic.Executor.Initialize(e => done.Set(), null, null, (text, separator) => { lock (info) info.Add(text); }, false);
			TordeLor.Executor.Generic.Executor.Run(new[] { new ExecutorRule(Guid.NewGuid(), markRead, new SchemaExternals(), LoggingLevel.Errors, folders) }, folders, false);
			Assert.True(done.WaitOne(30000));
			Assert.Contains("Mark read.rjs: Lunch on Friday?: Output", info);
			Assert.Contains("Mark read.rjs: Apollo kick-off: Output", info);
		}
	}
}
