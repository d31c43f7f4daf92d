using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Properties;
using Xunit;
using static TordeLor.Tests.Addin.Addin;

namespace TordeLor.Tests.Addin
{
	/// <summary>
	/// The add-in's start through the host example on the MAPI stand-in's fixture.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void StartAndStopWriteTheAddinsLog()
		{
			string settings = NewSettings();
			const string options = @"Software\QuareTia.com\Options";
			object level = Registry.CurrentUser.OpenSubKey(options)?.GetValue("LoggingLevel");
			Registry.CurrentUser.CreateSubKey(options).SetValue("LoggingLevel", (int)LoggingLevel.Debug, RegistryValueKind.DWord);
			try
			{
				Assert.Equal("", Run(settings, new string[0]));

				string log = File.ReadAllText(DebugWriter.Filename);
				log = log.Substring(log.LastIndexOf("OutlookNativeSetup construction"));
				Assert.DoesNotContain("exception", log);
				string[] steps = { "Initialize", "Initialize finished", "Load settings started", "Comp destroying", "Logon destroyed", "Comp destroyed" };
				Assert.Equal(steps.Select(s => log.IndexOf("] " + s + Environment.NewLine)).OrderBy(i => i), steps.Select(s => log.IndexOf("] " + s + Environment.NewLine)));
				Assert.DoesNotContain(-1, steps.Select(s => log.IndexOf("] " + s + Environment.NewLine)));

				// A start whose Initialize fails is reported to the host.
				var output = new StringWriter();
				Assert.Equal(1, AddinHost.Program.Run(new[] { "Settings=" + settings, "Language=12345" }, output));
				Assert.StartsWith("Initialize failed", output.ToString());
			}
			finally
			{
				if (level == null)
					Registry.CurrentUser.CreateSubKey(options).DeleteValue("LoggingLevel", false);
				else
					Registry.CurrentUser.CreateSubKey(options).SetValue("LoggingLevel", level);
				DeleteSettings(settings);
			}
		}

		[Fact]
		public void OptionsAreSavedAndReadBackOnTheNextStart()
		{
			string settings = NewSettings(), schemas = NewFolder(), libraries = NewFolder(), logs = NewFolder();
			try
			{
				Assert.Equal("EditOptions", Run(settings, new[] { "EditOptions" },
					() => Click("OptionsForm", "schemaFoldersButton"),
					() => Click("FolderListForm", "okButton", f => Call(f, "SetFolders", (object)new[] { schemas })),
					() => Dialog("FolderListForm") == null && Click("OptionsForm", "libraryFoldersButton"),
					() => Click("FolderListForm", "okButton", f => Call(f, "SetFolders", (object)new[] { libraries })),
					() => Dialog("FolderListForm") == null && Click("OptionsForm", "logSettingsButton"),
					() => Click("LogSettingsDialog", "okButton", f =>
					{
						Control log = Field<Control>(f, "logScheduleControl");
						Field<TextBox>(log, "folderTextBox").Text = logs;
						Field<ComboBox>(log, "modeComboBox").SelectedIndex = (int)Tracer.Mode.Append;
						Field<NumericUpDown>(log, "sizeUpDown").Value = 64;
					}),
					() => Dialog("LogSettingsDialog") == null && Click("OptionsForm", "closeButton")));

				// The next start reads them back: its page shows them, and its run log is open in the folder.
				Assert.Equal(Globals.ProductName + ": unchanged", Run(settings, new[] { "CreatePropertyPage" },
					() =>
					{
						Form host = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Controls.OfType<UserControl>().Any());
						if (host == null)
							return false;
						Control page = host.Controls.OfType<UserControl>().Single();
						Assert.Equal(new[] { schemas }, Field<TextBox>(page, "schemaFoldersText").Lines);
						Assert.Equal(new[] { libraries }, Field<TextBox>(page, "libraryFoldersText").Lines);
						Assert.Contains(logs, Field<TextBox>(page, "logText").Text);
						Assert.True(Tracer.IsOpen);
						host.AcceptButton.PerformClick();
						return true;
					}));
				Assert.Single(Directory.GetFiles(logs));
			}
			finally
			{
				DeleteSettings(settings);
			}
		}

		[Fact]
		public void TheAboutDialogShowsTheProduct()
		{
			string settings = NewSettings();
			try
			{
				Assert.Equal("ShowAboutDialog", Run(settings, new[] { "ShowAboutDialog" },
					() => Click("AboutDialog", "helpButton", f =>
						Assert.Equal(Globals.ProductName, Field<Label>(Field<Control>(f, "aboutPanel"), "companyName").Text))));
			}
			finally
			{
				DeleteSettings(settings);
			}
		}

		[Fact]
		public void ThePropertyPageAppliesItsChanges()
		{
			string settings = NewSettings(), schemas = NewFolder();
			try
			{
				Control page = null;
				Assert.Equal(Globals.ProductName + ": applied", Run(settings, new[] { "CreatePropertyPage" },
					() =>
					{
						Form host = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Controls.OfType<UserControl>().Any());
						if (host == null)
							return false;
						page = host.Controls.OfType<UserControl>().Single();
						host.BeginInvoke((MethodInvoker)Field<Button>(page, "schemaFoldersButton").PerformClick);
						return true;
					},
					() => Click("FolderListForm", "okButton", f => Call(f, "SetFolders", (object)new[] { schemas })),
					() =>
					{
						if (Dialog("FolderListForm") != null)
							return false;
						// Kept by the page until Outlook applies it.
						Assert.True(((IOutlookPropertyPage)page).Dirty);
						var saved = new ExecutionSettings();
						saved.Load(settings);
						Assert.DoesNotContain(schemas, saved.SchemaFolders);
						page.FindForm().AcceptButton.PerformClick();
						return true;
					}));

				var applied = new ExecutionSettings();
				applied.Load(settings);
				Assert.Equal(new[] { schemas }, applied.SchemaFolders);
			}
			finally
			{
				DeleteSettings(settings);
			}
		}

		[Fact]
		public void TheMenuKeepsTheSchemasChosenForAPlacementAsGroups()
		{
			string settings = NewSettings(), schemas = NewFolder();
			string inbox = WriteSchema(schemas, "inbox", "Tidy inbox"), archive = WriteSchema(schemas, "archive", "Archive old mail");
			try
			{
				new ExecutionSettings { SchemaFolders = new[] { schemas } }.Save(settings);
				const string placement = "Flags=InboxOnReceived";

				Func<bool, Func<bool>> mark = favorite => () =>
				{
					Form f = Dialog("SelectSchemaForm");
					var grid = f == null ? null : Field<DataGridView>(f, "dgvFiles");
					if (grid == null || Field<ProgressBar>(f, "pbrFiles").Visible || grid.RowCount < 2)
						return false;
					DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)((System.Data.DataRowView)r.DataBoundItem).Row["1566816029"] == archive);
					// Shown as the groups have it: marked only once it was chosen.
					Assert.Equal(!favorite, (bool)((System.Data.DataRowView)row.DataBoundItem).Row["1566816098"]);
					grid.ClearSelection();
					row.Selected = true;
					Field<ToolStripButton>(f, favorite ? "btnMarkFavorite" : "btnUnfavorite").PerformClick();
					return Click("SelectSchemaForm", "btnOK");
				};
				Assert.Equal("True", Run(settings, new[] { placement, "EditMenu" }, mark(true)));

				// One group, of the chosen schema, for the placement; the next start answers its placement.
				string groups = settings.Substring(@"HKEY_CURRENT_USER\".Length) + "-2085467940Outlook\\-2085456781";
				string id = Registry.CurrentUser.OpenSubKey(groups).GetSubKeyNames().Single();
				var placed = (OutlookManualFlags)Enum.Parse(typeof(OutlookManualFlags), Run(settings, new[] { "GetGroupPlacement", id }));
				Assert.Equal(OutlookManualFlags.InboxOnReceived, placed & OutlookManualFlags.InboxOnReceived);
				Assert.Equal("None", Run(settings, new[] { "GetGroupPlacement", Guid.NewGuid().ToString() }));

				// Taken off the menu again, the group keeps its schema but not the placement.
				Assert.Equal("True", Run(settings, new[] { placement, "EditMenu" }, mark(false)));
				Assert.Equal(id, Registry.CurrentUser.OpenSubKey(groups).GetSubKeyNames().Single());
				var flags = (OutlookManualFlags)(int)Registry.CurrentUser.OpenSubKey(groups + "\\" + id).GetValue("ManualFlags");
				Assert.Equal(OutlookManualFlags.AskParameters, flags);
			}
			finally
			{
				DeleteSettings(settings);
			}
		}

		// Metadata under the keys the schema picker (hidden ids) and the add-in's rules read.
		static string WriteSchema(string folder, string file, string name)
		{
			string path = Path.Combine(folder, file + "." + Globals.Extension.Schema);
			using (var schema = new SchemaFile(path))
			{
				var version = new VersionEx { Major = 2, Minor = 3, Build = 1 };
				schema.UpdateMetadata(new DataCollection { { "1566815417", name }, { "1566815435", version }, { "1566815299", "About " + name },
					{ StorageFile.DataName, name }, { StorageFile.DataVersion, version } }, null);
				schema.Save();
			}
			return path;
		}
	}
}
