using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Controls.WinForms;
using TordeLor.Controls.WinForms.Layout;
using TordeLor.Engine;
using Xunit;

namespace TordeLor.Tests.Controls
{
	public class ScreenTests
	{
		static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		// Metadata keyed as the form reads it: name, component version and description (hidden-string ids).
		static string WriteSchema(string folder, string file, string name)
		{
			string path = Path.Combine(folder, file + "." + Globals.Extension.Schema);
			using (var schema = new SchemaFile(path))
			{
				schema.UpdateMetadata(new DataCollection { { "1566815417", name }, { "1566815435", new VersionEx { Major = 2, Minor = 3, Build = 1 } }, { "1566815299", "About " + name } }, null);
				schema.Save();
			}
			return path;
		}

		static bool Loaded(SelectSchemaForm form)
		{
			return form.Visible && !Forms.Field<ProgressBar>(form, "pbrFiles").Visible && Forms.Field<DataGridView>(form, "dgvFiles").RowCount > 0;
		}

		static void Select(DataGridView grid, string path)
		{
			grid.ClearSelection();
			grid.Rows.Cast<DataGridViewRow>().Single(r => (string)((DataRowView)r.DataBoundItem).Row["1566816029"] == path).Selected = true;
		}

		[Fact]
		public void SelectSchemaFormListsFiltersAndReturnsTheSelectedSchema()
		{
			string folder = NewFolder();
			WriteSchema(folder, "inbox", "Tidy inbox");
			string wanted = WriteSchema(folder, "archive", "Archive old mail");
			File.WriteAllText(Path.Combine(folder, "notes.step"), "not a schema");
			var form = new SelectSchemaForm(SchemaManagerMode.Run);
			form.Initialize(new[] { folder }, null);
			var grid = Forms.Field<DataGridView>(form, "dgvFiles");
			int listed = 0;
			DialogResult result = DialogResult.None;

			Ui.Run(host => result = form.ShowDialog(host),
				() => Loaded(form),
				() => { listed = grid.RowCount; Forms.Field<ToolStripSizableTextBox>(form, "txtFilter").Text = "old mail"; return true; },
				() => grid.RowCount == 1,
				() => { Select(grid, wanted); Forms.Field<Button>(form, "btnOK").PerformClick(); return true; });

			Assert.Equal(2, listed);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(wanted, form.SelectedFile);
		}

		[Fact]
		public void SelectSchemaFormMarksFavoritesAndDeletesFiles()
		{
			string folder = NewFolder();
			string keep = WriteSchema(folder, "keep", "Keep"), drop = WriteSchema(folder, "drop", "Drop");
			var form = new SelectSchemaForm(SchemaManagerMode.Manager);
			form.Initialize(new[] { folder }, null);
			var grid = Forms.Field<DataGridView>(form, "dgvFiles");

			Ui.Run(host => form.ShowDialog(host),
				() => Loaded(form),
				() => { Select(grid, keep); Forms.Field<ToolStripButton>(form, "btnMarkFavorite").PerformClick(); return true; },
				() => { Select(grid, drop); Forms.Field<ToolStripButton>(form, "btnDelete").PerformClick(); return true; },
				() => { form.BeginInvoke((MethodInvoker)Forms.Field<Button>(form, "btnOK").PerformClick); return true; },
				() => Ui.Accept("MessageBoxForm"));

			Assert.Equal(new[] { keep }, form.FavoriteFiles);
			Assert.Equal(new[] { drop }, form.DeletedFiles);
			Assert.False(File.Exists(drop));
		}

		[Fact]
		public void ProgressControlShowsBarsAndInfoAndStopsWithTheError()
		{
			var progress = new ProgressControl { Dock = DockStyle.Fill };
			Ui.Run(host =>
			{
				host.Controls.Add(progress);
				progress.Initialize();
				SingleProgressControl first = progress.CreateProgress(new ProgressControlInfo { Maximum = 10, Value = 4, Header = "Folders" });
				SingleProgressControl second = progress.CreateProgress(new ProgressControlInfo { Maximum = 3, Value = 1, Header = "Items" });
				progress.WriteInfo("Moved 3 items", null);
				Application.DoEvents();

				Assert.NotSame(first, second);
				Assert.True(first.Visible && second.Visible);
				Assert.Equal(10, first.Maximum);
				Assert.Equal(4, first.Value);
				TextBox output = Forms.Field<TextBox>(progress, "tbOutput");
				Assert.True(output.Visible);
				Assert.StartsWith("Moved 3 items", output.Text);

				progress.Stop(new InvalidOperationException("Folder not found"));
				Assert.True(progress.Status.Visible);
				Assert.Equal(InfoType.Error, progress.Status.StatusType);
				Assert.Contains("Folder not found", progress.Status.Details);
			});
		}

		[Fact]
		public void EditableListAddsRemovesAndReorders()
		{
			var list = new EditableListControl { Dock = DockStyle.Fill };
			var changes = new List<ItemsChangedType>();
			list.ItemsChanged += (s, e) => changes.Add(e.ChangeType);
			Ui.Run(host =>
			{
				host.Controls.Add(list);
				list.Initialize(new[] { "a", "b", "c" }, null);
				ListBox box = Forms.Field<ListBox>(list, "_listBox");
				box.ClearSelected();
				box.SetSelected(2, true);
				Forms.Field<ToolStripButton>(list, "_btnUp").PerformClick();
				Assert.Equal(new[] { "a", "c", "b" }, list.Items);
				box.ClearSelected();
				box.SetSelected(0, true);
				Forms.Field<ToolStripButton>(list, "_btnDelete").PerformClick();
				Assert.Equal(new[] { "c", "b" }, list.Items);
				Forms.Field<ToolStripButton>(list, "_btnAdd").PerformClick();
				Assert.Equal(new[] { "c", "b", "d" }, list.Items);
			}, () => Ui.Accept("EditValueForm", f => ((EditValueForm)f).Value = "d"));
			Assert.Equal(new[] { ItemsChangedType.Moved, ItemsChangedType.Deleted, ItemsChangedType.Added }, changes.ToArray());
		}

		[Fact]
		public void FolderListAddsTheChosenFolder()
		{
			string folder = NewFolder();
			var list = new FolderListControl();
			Ui.Run(host =>
			{
				host.Controls.Add(list);
				Forms.Field<FolderBrowserDialog>(list, "_folderBrowserDlg").SelectedPath = folder;
				Forms.Field<ToolStripButton>(list, "_btnAdd").PerformClick();
			}, () => Ui.Accept("DialogForm"));
			Assert.Equal(new[] { folder }, list.Items);
		}

		[Fact]
		public void CommandFormShowsAndExportsTheCommandLine()
		{
			string folder = NewFolder();
			var form = new CommandForm("TordeLor.Executor.exe SchemaFilePath=inbox.rjs", "inbox", new Dictionary<string, string> { { "inbox.txt", "Folder=Inbox" } });
			Ui.Run(host =>
			{
				form.Show(host);
				Assert.Equal("TordeLor.Executor.exe SchemaFilePath=inbox.rjs", Forms.Field<TextBox>(form, "txtText").Text);
				Forms.Field<FolderBrowserDialog>(form, "fbdExport").SelectedPath = folder;
				Forms.Field<Button>(form, "btnExport").PerformClick();
				form.Close();
			}, () => Ui.Accept("DialogForm"), () => Ui.Accept("MessageBoxForm"));
			Assert.Equal("Folder=Inbox", File.ReadAllText(Path.Combine(folder, "inbox.txt")));
			Assert.Equal("\"" + Globals.ProductFolder + "\"" + Path.DirectorySeparatorChar + "TordeLor.Executor.exe SchemaFilePath=inbox.rjs", File.ReadAllText(Path.Combine(folder, "inbox.cmd")));
		}

		[Fact]
		public void SelectMultipleFilesFormEditsTheFilesOfAFilesField()
		{
			string folder = NewFolder();
			string[] paths = new[] { "a.txt", "b.txt", "c.txt", "d.txt" }.Select(n => Path.Combine(folder, n)).ToArray();
			foreach (string path in paths)
				File.WriteAllText(path, "x");
			var files = new FilesControl();
			Form dialog = null;
			Func<string, ToolStripItem> button = name => Forms.All(dialog).OfType<ToolStrip>().Single().Items[name];
			Func<ListView> view = () => Forms.All(dialog).OfType<ListView>().Single();
			Ui.Run(host =>
			{
				host.Controls.Add(files);
				files.Value = paths[0] + "\r\n" + paths[1] + "\r\n" + paths[2];
				files.UpdateValue();
				Forms.Field<ToolStripButton>(files, "buttonFiles").PerformClick();
			},
			() => (dialog = Forms.Dialog("SelectMultipleFilesForm")) != null,
			() => { view().Items[0].Selected = true; button("btnDown").PerformClick(); return true; },
			() => { view().SelectedItems.Cast<ListViewItem>().ToList().ForEach(i => i.Selected = false); view().Items[2].Selected = true; button("btnDelete").PerformClick(); return true; },
			() => { dialog.BeginInvoke((MethodInvoker)button("btnAdd").PerformClick); return true; },
			() => Ui.Accept("DialogForm", f => Forms.All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = paths[3]),
			() => { ((Button)Forms.All(dialog).Single(c => c.Name == "btnOk")).PerformClick(); return true; });
			Assert.Equal(string.Join("\r\n", paths[1], paths[0], paths[3]), files.Value);
		}

		[Fact]
		public void StatusControlShowsAStatus()
		{
			var status = new StatusControl { Dock = DockStyle.Top };
			Ui.Run(host =>
			{
				host.Controls.Add(status);
				status.Set("3 rules ran", InfoType.Warning, "Folder Old was skipped");
				Assert.True(status.Visible);
				Assert.Equal("3 rules ran", Forms.Field<Label>(status, "labelStatus").Text);
				Assert.True(Forms.Field<LinkLabel>(status, "linkDetails").Visible);
				Assert.NotNull(Forms.Field<PictureBox>(status, "pictureStatus").Image);
				status.Set();
				Assert.False(status.Visible);
			});
		}
	}
}
