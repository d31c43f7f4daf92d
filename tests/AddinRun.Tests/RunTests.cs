using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Properties;
using TordeLor.Controls.WinForms.Layout;
using Xunit;
using static TordeLor.Tests.AddinRun.Addin;
using Host = TordeLor.Tests.Addin.Addin;

namespace TordeLor.Tests.AddinRun
{
	/// <summary>
	/// The add-in runs a schema: ExecuteContext with what the host selected, the schema
	/// picked, its fields or its input set in the rule form, the run shown by the execution dialog.
	/// </summary>
	[Collection("MAPI")]
	public class RunTests
	{
		static bool Pick(string path)
		{
			return On("SelectSchemaForm", form =>
			{
				var grid = Field<DataGridView>(form, "dgvFiles");
				var row = grid.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => (string)((DataRowView)r.DataBoundItem).Row["1566816029"] == path);
				if (Field<ProgressBar>(form, "pbrFiles").Visible || row == null)
					throw new InvalidOperationException();
				grid.ClearSelection();
				row.Selected = true;
				form.BeginInvoke((MethodInvoker)Field<Button>(form, "btnOK").PerformClick);
			});
		}

		static Control FieldControl(string field)
		{
			return All(Dialog("OutlookRuleEditForm")).Single(c => c.Tag as string == field);
		}

		/// <summary>Presses a button of a field of the rule form, once the rule form is on top.</summary>
		static Func<bool> Press(string field, string button)
		{
			return () => Top() == Dialog("OutlookRuleEditForm") && On("OutlookRuleEditForm",
				form => form.BeginInvoke((MethodInvoker)Field<ToolStripButton>(FieldControl(field), button).PerformClick));
		}

		/// <summary>Starts the run from the rule form once its Start button is enabled.</summary>
		static bool Start()
		{
			Form form = Dialog("OutlookRuleEditForm");
			return form != null && Top() == form && Field<Button>(form, "buttonOk").Enabled && Click("OutlookRuleEditForm", "buttonOk");
		}

		/// <summary>Once the run ended, hands its info to the action and closes the dialog.</summary>
		static Func<bool> Finished(Action<string> info)
		{
			return () =>
			{
				Form form = Dialog("ExecutionDialog");
				if (form == null || !Field<bool>(form, "_hide"))
					return false;
				info(Field<TextBox>(Field<Control>(form, "progressControl"), "tbOutput").Text);
				form.BeginInvoke((MethodInvoker)Field<Button>(form, "buttonCancel").PerformClick);
				return true;
			};
		}

		/// <summary>The lines of a run's info, sorted.</summary>
		static IEnumerable<string> Lines(string info)
		{
			return info.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).OrderBy(l => l);
		}

		static IOutlookFolderInfo Folder(OutlookLogon logon, params string[] path)
		{
			return logon.FolderLoader.GetFolderFromPath(new[] { "Personal Folders" }.Concat(path).ToArray(), null, false);
		}

		/// <summary>The Inbox's entry id and its messages' (hex), by subject.</summary>
		static (string folder, Dictionary<string, string> messages) Inbox()
		{
			using (var logon = new OutlookLogon())
			{
				Assert.True(logon.Initialize("Outlook"));
				IOutlookFolderInfo inbox = Folder(logon, "Inbox");
				return (Hex(inbox.EntryId), logon.ItemLoader.GetItems(null, inbox).ToDictionary(i => Subject(i), i => Hex(i.EntryId)));
			}
		}

		/// <summary>The messages of the folder as the store holds them now, by subject.</summary>
		static Dictionary<string, (bool read, string[] categories, string body)> Messages(params string[] path)
		{
			using (var logon = new OutlookLogon())
			{
				Assert.True(logon.Initialize("Outlook"));
				return logon.ItemLoader.GetItems(null, Folder(logon, path)).ToDictionary(i => Subject(i),
					i => (i.IsRead, (i.Categories ?? new List<string>()).ToArray(), ((IOutlookMessage)i).BodyText));
			}
		}

		static string Subject(IOutlookItem item)
		{
			return item.Properties.GetString(0x0037001F);
		}

		/// <summary>ExecuteContext as the host calls it for the messages selected in a folder.</summary>
		static bool Execute(IOutlookNativeSetup setup, string folder, params string[] messages)
		{
			IOutlookExecutionContext context = setup.CreateExecutionContext();
			if (folder != null)
				context.OverrideFolders(folder);
			foreach (string message in messages)
				context.AddMessage(message);
			return setup.ExecuteContext(context, OnMessages, IntPtr.Zero);
		}

		[Fact]
		public void ASchemaRunsOnTheSelectedMessagesWithItsFieldsFilled()
		{
			string folder = Schemas.NewFolder(), schema = Schemas.TagMessages(folder);
			var (inbox, ids) = Inbox();
			string info = null;
			Dictionary<string, (bool read, string[] categories, string body)> messages = null;
			Assert.True(Run(folder, setup => Execute(setup, inbox, ids["Status report"], ids["Invoice 2024-017"]),
				Try(() => Pick(schema)),
				() => On("OutlookRuleEditForm", form => Field<ComboBox>(FieldControl("Account"), "comboBoxItems").SelectedIndex = 2),
				Press("Recipients", "buttonFolder"),
				() => PickNames("Jane Smith"),
				Press("Category", "buttonCategories"),
				() => Click("CategoryPickerForm", "buttonOK", form =>
					Field<DataGridView>(form, "dataGrid").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[2].Value == "Projects").Cells[0].Value = true),
				Press("Target", "buttonFolder"),
				() => Click("ItemTypeForm", "okButton", form =>
				{
					var tree = Field<TreeView>(form, "folderTree");
					tree.SelectedNode = Node(tree, "Personal Folders");
				}),
				Press("Sources", "buttonFolders"),
				() => Click("ConfigForm", "okButton", form =>
				{
					var tree = Field<TreeView>(form, "folderTree");
					tree.SelectedNode = Node(tree, "Personal Folders");
					Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Space));
				}),
				Start,
				Finished(text =>
				{
					info = text;
					messages = Messages("Inbox");
				})));

			Assert.Equal(new[] { "Tag messages.rjs: Invoice 2024-017: Output", "Tag messages.rjs: Status report: Output" },
				Lines(info));
			foreach (string subject in new[] { "Status report", "Invoice 2024-017" })
			{
				Assert.Equal(new[] { "Projects" }, messages[subject].categories);
				string[] fields = messages[subject].body.Split('|');
				Assert.Equal("Work", fields[0]);
				Assert.StartsWith("\"Jane Smith\" [jane.smith@example.com]", fields[1]);
				Assert.Contains("Personal Folders", fields[2]);
				Assert.Equal(4, fields.Length);
			}
			Assert.Empty(messages["Lunch on Friday?"].categories);
		}

		[Fact]
		public void InputFoldersComeFromTheTriStateTreeAndAddressesFromThePicker()
		{
			string folder = Schemas.NewFolder(), markRead = Schemas.MarkRead(folder), greet = Schemas.Greet(folder);
			string described = null, folderInfo = null, recipients = null, addressInfo = null;
			Dictionary<string, (bool read, string[] categories, string body)> inbox = null;
			IOutlookNativeSetup addin = null;
			Assert.True(Run(folder, setup => Execute(addin = setup, null),
				Try(() => Pick(markRead)),
				// Nothing selected: no input, no start.
				() => On("OutlookRuleEditForm", form =>
				{
					Assert.False(Field<Button>(form, "buttonOk").Enabled);
					form.BeginInvoke((MethodInvoker)Field<ToolStripButton>(form, "toolbarEdit").PerformClick);
				}),
				// The Inbox with its subfolders, then Projects (and Apollo below it) off again.
				() => Click("ComponentPropertiesForm", "okButton", form =>
				{
					var tree = All(form).OfType<TreeView>().Single();
					tree.SelectedNode = Node(tree, "Personal Folders");
					tree.SelectedNode.Expand();
					tree.SelectedNode = Node(tree, "Inbox");
					Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Space));
					tree.SelectedNode.Expand();
					tree.SelectedNode = Node(tree, "Projects");
					Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Space));
					Assert.Equal(OutlookCheckState.ChildrenCheck, (OutlookCheckState)Node(tree, "Personal Folders").StateImageIndex);
					Assert.Equal(OutlookCheckState.SimpleCheck, (OutlookCheckState)Node(tree, "Inbox").StateImageIndex);
					Assert.Equal(OutlookCheckState.CompleteCheck, (OutlookCheckState)Node(tree, "Newsletters").StateImageIndex);
					Assert.Equal(OutlookCheckState.Unchecked, (OutlookCheckState)Node(tree, "Projects").StateImageIndex);
				}),
				() => Dialog("ComponentPropertiesForm") == null && On("OutlookRuleEditForm", form => described = Field<Label>(form, "labelInput").Text),
				Start,
				Finished(text =>
				{
					folderInfo = text;
					inbox = Messages("Inbox");
				}),
				() => Dialog("ExecutionDialog") == null && Later(() => Execute(addin, null)),
				Try(() => Pick(greet)),
				() => On("OutlookRuleEditForm", form => form.BeginInvoke((MethodInvoker)Field<ToolStripButton>(form, "toolbarEdit").PerformClick)),
				() => On("ComponentPropertiesForm", form => form.BeginInvoke((MethodInvoker)Field<ToolStripButton>(All(form).Single(c => c.Name == "SelectUserCtrl"), "browseToolStripButton").PerformClick)),
				() => PickNames("Jane Smith", "Bob Miller"),
				() => Top() == Dialog("ComponentPropertiesForm") && Click("ComponentPropertiesForm", "okButton"),
				() => Dialog("ComponentPropertiesForm") == null && On("OutlookRuleEditForm", form => recipients = Field<Label>(form, "labelInput").Text),
				Start,
				Finished(text => addressInfo = text)));

			Assert.NotEqual(Resources("TextResource56"), described);
			Assert.Equal(new[] { "Mark read.rjs: Invoice 2024-017: Output", "Mark read.rjs: Lunch on Friday?: Output", "Mark read.rjs: Status report: Output" },
				Lines(folderInfo));
			Assert.All(inbox.Values, m => Assert.True(m.read));
			Assert.Equal("Jane Smith; Bob Miller", recipients);
			Assert.Equal(new[] { "Greet.rjs: Bob Miller <bob@example.net>: Output", "Greet.rjs: Jane Smith <jane.smith@example.com>: Output" },
				Lines(addressInfo));
		}

		[Fact]
		public void ARequiredFieldLeftEmptyIsFlaggedAndTheRunDoesNotStart()
		{
			string folder = Schemas.NewFolder(), schema = Schemas.TagMessages(folder);
			var (inbox, ids) = Inbox();
			bool started = true;
			Assert.False(Run(folder, setup => Execute(setup, inbox, ids["Status report"]),
				Try(() => Pick(schema)),
				Press("Recipients", "buttonFolder"),
				() => PickNames("Jane Smith"),
				() => Top() == Dialog("OutlookRuleEditForm") && On("OutlookRuleEditForm", form =>
				{
					Assert.True(Field<LayoutForm>(form, "layoutControl").HasErrors);
					foreach (string field in new[] { "Category", "Target", "Sources" })
					{
						Assert.NotNull(((LayoutControl)FieldControl(field)).ErrorText);
						Assert.Equal(Color.Red, ((LayoutControl)FieldControl(field)).BorderColor);
					}
					Assert.Null(((LayoutControl)FieldControl("Recipients")).ErrorText);
					Button ok = Field<Button>(form, "buttonOk");
					Assert.False(ok.Enabled);
					ok.PerformClick();
					started = Dialog("ExecutionDialog") != null;
					form.BeginInvoke((MethodInvoker)Field<Button>(form, "menuStart").PerformClick);
				}),
				// Closing asks whether to save the changed fields: no.
				() => On("MessageBoxForm", form => form.DialogResult = DialogResult.No)));
			Assert.False(started);
			Assert.Empty(Messages("Inbox")["Status report"].categories);
		}

		/// <summary>
		/// The host example hands over the messages with their folder: the rule form
		/// needs no input, and the run changes just those messages.
		/// </summary>
		[Fact]
		public void TheHostExampleHandsOverTheSelectedMessagesWithTheirFolder()
		{
			string folder = Schemas.NewFolder(), schema = Schemas.MarkRead(folder), settings = Host.NewSettings();
			var (inbox, ids) = Inbox();
			new ExecutionSettings { SchemaFolders = new[] { folder } }.Save(settings);
			string info = null;
			try
			{
				Host.Run(settings, new[] { "Flags=" + OnMessages, "ExecuteContext", Guid.Empty.ToString(), inbox, ids["Invoice 2024-017"], ids["Lunch on Friday?"] },
					Try(() => Pick(schema)),
					Start,
					Finished(text => info = text));
			}
			finally
			{
				Host.DeleteSettings(settings);
			}
			Assert.Equal(new[] { "Mark read.rjs: Invoice 2024-017: Output", "Mark read.rjs: Lunch on Friday?: Output" },
				Lines(info));
		}

		/// <summary>A date-range field without a value opens unset.</summary>
		[Fact]
		public void ADateRangeFieldWithoutAValueOpensUnset()
		{
			string folder = Schemas.NewFolder(), schema = Schemas.Period(folder);
			var (inbox, ids) = Inbox();
			string info = null;
			Assert.True(Run(folder, setup => Execute(setup, inbox, ids["Status report"]),
				Try(() => Pick(schema)),
				() => On("OutlookRuleEditForm", form =>
				{
					Assert.Equal(0, Field<ComboBox>(FieldControl("Period"), "dateRange").SelectedIndex);
					Assert.False(Field<DateTimePicker>(FieldControl("Period"), "dateA").Checked);
				}),
				Start,
				Finished(text => info = text)));
			Assert.Equal("Period.rjs: Status report: Output", info.Trim());
		}

		[Fact]
		public void ARunsErrorIsShownInTheDialog()
		{
			string folder = Schemas.NewFolder(), schema = Schemas.Fail(folder);
			var (inbox, ids) = Inbox();
			string info = null;
			Assert.True(Run(folder, setup => Execute(setup, inbox, ids["Status report"]),
				Try(() => Pick(schema)),
				Start,
				Finished(text => info = text)));
			Assert.StartsWith("Fail.rjs: Status report: Error" + Environment.NewLine + "» Exception", info);
		}

		[Fact]
		public void LibraryGroupsOfTheLibraryFoldersRun()
		{
			string folder = Schemas.NewFolder(), schema = Schemas.LibraryCheck(folder);
			var (inbox, ids) = Inbox();
			string info = null;
			Assert.True(Run(folder, setup =>
				{
					// The library folders as the options' OK saves them.
					object settings = setup.GetType().GetField("Settings").GetValue(setup);
					settings.GetType().GetProperty("LibraryFolders").SetValue(settings, new[] { System.IO.Path.Combine(folder, "rjl") });
					setup.GetType().GetMethod("SaveSettings").Invoke(setup, null);
					return Execute(setup, inbox, ids["Status report"]);
				},
				Try(() => Pick(schema)),
				Start,
				Finished(text => info = text)));
			Assert.Equal("Library check.rjs: Status report: Output", info.Trim());
		}

		static string Resources(string name)
		{
			Type type = Type.GetType("Resources2, TordeLor.Component.Outlook.Controls.WinForms", true);
			return (string)type.GetProperty(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(null);
		}
	}
}
