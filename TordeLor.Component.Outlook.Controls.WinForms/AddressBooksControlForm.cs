using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Picks address books for the address-book fields: the session's hierarchy of address books
	/// (checkable when several may be picked), the field's books checked or selected, and the
	/// picked ones back as check items naming each book alone.
	/// </summary>
	internal class AddressBooksControlForm : Form
	{
		readonly ComCleaner cleaner;
		protected readonly TreeView treeBooks = new TreeView();
		readonly Button buttonOK = new Button();
		readonly Button buttonCancel = new Button();
		IList<IRJCheckItem> data;
		TreeNode selected;

		public AddressBooksControlForm(ComCleaner cleaner)
		{
			this.cleaner = cleaner;
			OutlookDisplayHelper.ApplyCulture(this, null);
			Text = Resources2.TextResource56;
			ClientSize = new Size(384, 357);
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			treeBooks.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			treeBooks.Bounds = new Rectangle(12, 12, 360, 300);
			treeBooks.HideSelection = false;
			buttonOK.Anchor = buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonOK.Bounds = new Rectangle(216, 322, 75, 23);
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonCancel.Bounds = new Rectangle(297, 322, 75, 23);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { treeBooks, buttonOK, buttonCancel });
		}

		public bool MultiSelect
		{
			get { return treeBooks.CheckBoxes; }
			set { treeBooks.CheckBoxes = value; }
		}

		/// <summary>The books the field holds, checked (or selected) when the form opens.</summary>
		public IList<IRJCheckItem> Data
		{
			get { return data; }
			set { data = value; }
		}

		/// <summary>The picked books, each alone.</summary>
		public IRJCheckItem[] Result
		{
			get
			{
				IEnumerable<TreeNode> picked = MultiSelect ? Nodes(treeBooks.Nodes).Where(n => n.Checked) : new[] { selected }.Where(n => n != null);
				return picked.Select(n =>
				{
					IRJCheckItem item = ((IRJAddressBook)n.Tag).CreateCheckItem();
					item.CheckState = OutlookCheckState.SimpleCheck;
					return item;
				}).ToArray();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AddBooks(treeBooks.Nodes, cleaner.Get<IRJAddressBook>(StaticLoaders.CreateAddressBook()));
			treeBooks.ExpandAll();
			HashSet<string> paths = new HashSet<string>();
			foreach (IRJCheckItem item in data ?? new IRJCheckItem[0])
			{
				IRJAddressBook book = cleaner.Get<IRJAddressBook>(StaticLoaders.Manager.SearchAddressBook(item));
				if (book != null)
				{
					paths.Add(book.HierarchyPath);
				}
			}
			foreach (TreeNode node in Nodes(treeBooks.Nodes).Where(n => paths.Contains(((IRJAddressBook)n.Tag).HierarchyPath)))
			{
				node.Checked = MultiSelect;
				treeBooks.SelectedNode = node;
			}
		}

		/// <summary>Keeps the picked node, which the tree no longer selects once the form has closed.</summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			selected = treeBooks.SelectedNode;
			base.OnFormClosing(e);
		}

		void AddBooks(TreeNodeCollection nodes, IRJAddressBook parent)
		{
			foreach (IRJAddressBook book in cleaner.Items<IRJAddressBook>(cleaner.Get<IRJAddressBookCollection>(parent.AddressBooks).Items))
			{
				TreeNode node = nodes.Add(book.Name);
				node.Tag = book;
				AddBooks(node.Nodes, book);
			}
		}

		static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
		}
	}

	/// <summary>Picks one address book (of the kind the field names) for the address-book field.</summary>
	internal sealed class AddressBookControlForm : AddressBooksControlForm
	{
		public AddressBookControlForm(ComCleaner cleaner)
			: base(cleaner)
		{
		}

		public string MapiFolderType { get; set; }

		public new IRJCheckItem Data
		{
			get { return Result.FirstOrDefault(); }
			set { base.Data = value == null ? null : new[] { value }; }
		}
	}
}
