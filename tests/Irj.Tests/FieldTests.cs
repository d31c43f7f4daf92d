using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms.Layout;
using Xunit;
using static TordeLor.Tests.AddinRun.Addin;
using static TordeLor.Tests.Irj.Irj;

namespace TordeLor.Tests.Irj
{
	/// <summary>
	/// The fields on the native add-in's selections in a schema's layout, laid out as the add-in's
	/// rule form lays them out on its logon: their pickers worked, their values in the externals.
	/// </summary>
	[Collection("MAPI")]
	public class FieldTests
	{
		static string[] Shown(Control form)
		{
			return new[] { "Books", "Folders" }.Select(n => All(All(form).Single(c => c.Tag as string == n)).OfType<TextBox>().Single().Text).ToArray();
		}

		static LayoutForm Fields(Form form, SchemaExternals externals, IOutlookLogon logon,
			string controls = "<Control Type='Outlook.AddressBooksControl' FieldName='Books' Label='Books' />" +
				"<Control Type='Outlook.FoldersPriorityControl' FieldName='Folders' Label='Folders' Description='First these' />")
		{
			var fields = LayoutForm.Create(Layout.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes("<Layout>" + controls + "</Layout>"))), null);
			fields.Externals = externals;
			fields.InternalProperties[typeof(IOutlookLogon)] = logon;
			fields.Dock = DockStyle.Top;
			fields.Parent = form;
			fields.UpdateControls();
			return fields;
		}

		[Fact]
		public void ALayoutWithAnAddressBookAndAFolderPriorityFieldPicksAndReturnsItsValues()
		{
			var externals = new SchemaExternals { new SchemaExternals.External { Name = "Books" }, new SchemaExternals.External { Name = "Folders" } };
			string[] rows = null, shown = null;
			bool errors = true;
			using (var logon = Logon())
			using (var form = new Form())
			{
				var fields = Fields(form, externals, logon);
				Func<bool> Press(string field, string button) => () => Top() == form &&
					Later(Field<ToolStripButton>(All(form).Single(c => c.Tag as string == field), button).PerformClick);
				Drive(form.Show,
					Press("Books", "buttonFolders"),
					() => Click("AddressBooksControlForm", "buttonOK", f =>
					{
						var tree = Field<TreeView>(f, "treeBooks");
						Node(tree, "Global Address List").Checked = Node(tree, "Contacts").Checked = true;
					}),
					Press("Folders", "buttonFolders"),
					() => Click("SelectFoldersPriorityForm", "addButton"),
					() => Click("ConfigForm", "okButton", f =>
					{
						var tree = Field<TreeView>(f, "folderTree");
						Node(tree, Store).Expand();
						foreach (string folder in new[] { "Inbox", "Calendar" })
						{
							tree.SelectedNode = Node(tree, folder);
							Call(tree, "OnKeyDown", new KeyEventArgs(Keys.Space));
						}
					}),
					// Calendar first, without its subfolders.
					() => Top() == Dialog("SelectFoldersPriorityForm") && Click("SelectFoldersPriorityForm", "okButton", f =>
					{
						var grid = Field<DataGridView>(f, "dataGridView");
						grid.ClearSelection();
						grid.Rows[1].Selected = true;
						Field<ToolStripButton>(f, "moveUpButton").PerformClick();
						Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Space));
						rows = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value).ToArray();
					}),
					() => Top() == form && Later(() =>
					{
						shown = Shown(form);
						errors = fields.HasErrors;
						form.Close();
					}));
				// The values shown again by a layout given them.
				using (var again = new Form())
				{
					Fields(again, externals.Clone(), logon);
					Assert.Equal(shown, Shown(again));
				}
			}
			Assert.Equal(new[] { "Personal Folders\\Calendar", "Personal Folders\\Inbox" }, rows);
			Assert.Equal("\\Global Address List≡\n\\Outlook Address Book\\Contacts≡", externals.Find("Books").Value);
			Assert.Equal("{Personal Folders\\|Calendar}\n{Personal Folders\\|Inbox}*", externals.Find("Folders").Value);
			Assert.All(shown, text => Assert.NotEmpty(text));
			Assert.False(errors);
		}

		/// <summary>The single address-book field gets the book picked in its picker.</summary>
		[Fact]
		public void TheAddressBookFieldGetsTheBookPicked()
		{
			var externals = new SchemaExternals { new SchemaExternals.External { Name = "Book" } };
			bool errors = true;
			using (var logon = Logon())
			using (var form = new Form())
			{
				var fields = Fields(form, externals, logon, "<Control Type='Outlook.AddressBookControl' FieldName='Book' Label='Book' />");
				Drive(form.Show,
					() => Top() == form && Later(Field<ToolStripButton>(All(form).Single(c => c.Tag as string == "Book"), "buttonFolder").PerformClick),
					() => Click("AddressBookControlForm", "buttonOK", f =>
					{
						var tree = Field<TreeView>(f, "treeBooks");
						tree.SelectedNode = Node(tree, "Contacts");
					}),
					() => Top() == form && Later(() =>
					{
						errors = fields.HasErrors;
						form.Close();
					}));
			}
			Assert.Equal("\\Outlook Address Book\\Contacts≡", externals.Find("Book").Value);
			Assert.False(errors);
		}
	}
}
