/*
 * The address picker EditCheckEmails shows: the address book's global list on the left, the
 * chosen addresses (the well) on the right, filled with the addresses given. Entries go to the
 * well with the well's button or a double click; a name or address typed below joins it as a new
 * entry, checked against the address book when the picker is closed with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TordeLor.Component.Outlook.Native
{
	internal class SelectNamesForm : Form
	{
		readonly List<OutlookAddressEntry> _Entries;
		readonly List<IOutlookCheckEmail> _Emails = new List<IOutlookCheckEmail>();
		readonly ListBox entries = new ListBox();
		readonly ListBox selected = new ListBox();
		readonly TextBox newEntry = new TextBox();

		public SelectNamesForm(List<OutlookAddressEntry> addressBook, IOutlookCheckEmail[] items, string caption, string newEntryTitle, string destWellsTitle)
		{
			_Entries = addressBook;
			Text = string.IsNullOrEmpty(caption) ? "Select Names" : caption;
			ClientSize = new Size(566, 356);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			entries.Name = "entries";
			entries.SetBounds(12, 12, 220, 260);
			entries.SelectionMode = SelectionMode.MultiExtended;
			foreach (OutlookAddressEntry entry in _Entries)
			{
				entries.Items.Add(Format(entry.DisplayName, string.IsNullOrEmpty(entry.SMTPAddress) ? entry.EmailAddress : entry.SMTPAddress));
			}
			entries.DoubleClick += delegate { AddSelected(); };
			selected.Name = "selected";
			selected.SetBounds(334, 12, 220, 260);
			selected.SelectionMode = SelectionMode.MultiExtended;
			newEntry.Name = "newEntry";
			newEntry.SetBounds(12, 286, 220, 24);

			Button add = AddButton("add", string.IsNullOrEmpty(destWellsTitle) ? "To ->" : destWellsTitle, 242, 12);
			add.Click += delegate { AddSelected(); };
			Button remove = AddButton("remove", "Remove", 242, 44);
			remove.Click += delegate { RemoveSelected(); };
			Button create = AddButton("create", string.IsNullOrEmpty(newEntryTitle) ? "New" : newEntryTitle, 242, 284);
			create.Click += delegate { AddNewEntry(); };
			Button ok = AddButton("ok", "OK", 398, 320);
			ok.DialogResult = DialogResult.OK;
			Button cancel = AddButton("cancel", "Cancel", 479, 320);
			cancel.DialogResult = DialogResult.Cancel;
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { entries, selected, newEntry });

			foreach (IOutlookCheckEmail item in items ?? new IOutlookCheckEmail[0])
			{
				AddEmail(item.Clone());
			}
		}

		/// <summary>
		/// The addresses in the well, in their order.
		/// </summary>
		public IOutlookCheckEmail[] Emails
		{
			get { return _Emails.ToArray(); }
		}

		/// <summary>
		/// Takes an address-book entry's name, type, address and entry id into item, which then
		/// counts as checked.
		/// </summary>
		internal static IOutlookCheckEmail Fill(IOutlookCheckEmail item, IOutlookAddressEntry entry)
		{
			item.Name = entry.DisplayName;
			item.Type = entry.AddressType;
			item.Address = entry.EmailAddress;
			item.Email = string.IsNullOrEmpty(entry.SMTPAddress) ? entry.EmailAddress : entry.SMTPAddress;
			item.EntryId = entry.EntryId;
			item.IsValid = true;
			return item;
		}

		static string Format(string name, string email)
		{
			return string.IsNullOrEmpty(email) || email == name ? name : name + " <" + email + ">";
		}

		Button AddButton(string name, string text, int x, int y)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = text;
			button.SetBounds(x, y, 75, 26);
			Controls.Add(button);
			return button;
		}

		void AddEmail(IOutlookCheckEmail email)
		{
			_Emails.Add(email);
			selected.Items.Add(Format(email.Name ?? email.Address, email.Email));
		}

		void AddSelected()
		{
			foreach (int index in entries.SelectedIndices)
			{
				AddEmail(Fill(new OutlookCheckEmail(), _Entries[index]));
			}
		}

		void RemoveSelected()
		{
			for (int i = selected.SelectedIndices.Count - 1; i >= 0; i--)
			{
				int index = selected.SelectedIndices[i];
				_Emails.RemoveAt(index);
				selected.Items.RemoveAt(index);
			}
		}

		void AddNewEntry()
		{
			string text = newEntry.Text.Trim();
			if (text.Length == 0)
			{
				return;
			}
			OutlookCheckEmail email = new OutlookCheckEmail();
			email.Name = text;
			if (text.Contains("@"))
			{
				email.Type = "SMTP";
				email.Address = email.Email = text;
			}
			AddEmail(email);
			newEntry.Text = string.Empty;
		}
	}
}
