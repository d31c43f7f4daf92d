/*
 * Edits a path string through a text box and a browse button. The mode property chooses a folder,
 * open-file or save-file dialog, and InitializeDialog rebuilds the dialog whenever mode or filter
 * changes. The button seeds the dialog from the text box and title. An OK result writes the chosen
 * path into the text box, whose change handler stores it in Native.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class FileControl : LayoutControl
	{
		private enum Mode
		{
			Open,
			Save,
			Folder
		}

		/// <summary>
		/// The default is Save, so the constructor builds a SaveFileDialog until a mode property
		/// arrives.
		/// </summary>
		private Mode mode = Mode.Save;

		private CommonDialog dialog;

		private string filter;

		private string title;

		protected override bool IsEmpty => textBox.Text.Trim().Length == 0;

		public FileControl()
			: base(new StringObject())
		{
			InitializeComponent();
			buttonFile.Image = Images.ImageBrowse16;
			InitializeDialog();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public override bool SetProperty(string id, string value)
		{
			switch (id.ToLower())
			{
			case "value":
				textBox.Text = value;
				break;
			case "mode":
				mode = (Mode)Enum.Parse(typeof(Mode), value);
				InitializeDialog();
				break;
			case "filter":
				filter = value;
				InitializeDialog();
				break;
			case "title":
				this.title = value;
				break;
			default:
				return false;
			}
			return true;
		}

		public override void UpdateValue()
		{
			textBox.Text = (string)base.Native;
			base.UpdateValue();
		}

		private void InitializeDialog()
		{
			if (mode == Mode.Folder)
			{
				textBox.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
				dialog = new FolderBrowserDialog();
				return;
			}
			textBox.AutoCompleteSource = AutoCompleteSource.FileSystem;
			FileDialog fileDialog = ((mode != Mode.Open) ? ((FileDialog)new SaveFileDialog()) : ((FileDialog)new OpenFileDialog()));
			// A filter such as *.txt becomes "*.txt|*.txt", so the pattern serves as both its
			// description and its pattern; with no filter, the dialog falls back to all files.
			fileDialog.Filter = (string.IsNullOrEmpty(filter) ? "All files|*.*" : (filter + '|' + filter));
			dialog = fileDialog;
		}

		private void buttonFile_Click(object sender, EventArgs e)
		{
			if (mode == Mode.Folder)
			{
				FolderBrowserDialog folderBrowserDialog = (FolderBrowserDialog)dialog;
				folderBrowserDialog.SelectedPath = textBox.Text;
				folderBrowserDialog.Description = title;
			}
			else
			{
				FileDialog fileDialog = (FileDialog)dialog;
				// A trailing colon is trimmed from the title, so "Output file:" becomes "Output
				// file".
				fileDialog.Title = (string.IsNullOrEmpty(title) ? string.Empty : title.TrimEnd(':'));
				fileDialog.FileName = textBox.Text;
			}
			DialogResult dialogResult;
			try
			{
				dialogResult = dialog.ShowDialog(this);
			}
			catch
			{
				// If showing the dialog fails with the seeded path, the path is cleared and the
				// dialog is shown again; a second failure propagates.
				if (mode == Mode.Folder)
				{
					((FolderBrowserDialog)dialog).SelectedPath = null;
				}
				else
				{
					((FileDialog)dialog).FileName = null;
				}
				dialogResult = dialog.ShowDialog(this);
			}
			if (dialogResult == DialogResult.OK)
			{
				textBox.Text = ((mode == Mode.Folder) ? ((FolderBrowserDialog)dialog).SelectedPath : ((FileDialog)dialog).FileName);
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			base.Native = textBox.Text;
		}
	}
}
