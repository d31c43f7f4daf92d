/*
 * Edits a date held in the base as an OLE Automation number through a DateTimePicker. When empty
 * values are allowed, the picker shows a check box, and an unchecked box stands for
 * DateObject.Empty in both directions. UpdateValue loads the stored number into the picker, and
 * ValueChanged writes back either the picker's value or the empty marker.
 */
using System;
using System.Windows.Forms;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class DateControl : LayoutControl
	{
		private enum Mode
		{
			Date,
			Time,
			DateTime
		}

		public DateControl()
			: base(new DateObject())
		{
			InitializeComponent();
		}

		public override bool AllowEmpty
		{
			get
			{
				return base.AllowEmpty;
			}
			set
			{
				base.AllowEmpty = value;
				dateTimePicker.ShowCheckBox = value;
				// Turning on empty values starts the control unchecked, so it reads as empty until
				// the user ticks the box.
				if (value)
				{
					dateTimePicker.Checked = false;
				}
			}
		}

		protected override bool IsEmpty
		{
			get
			{
				if (dateTimePicker.ShowCheckBox)
				{
					return !dateTimePicker.Checked;
				}
				return false;
			}
		}

		public override bool SetProperty(string id, string value)
		{
			switch (id.ToLower())
			{
			case "value":
				dateTimePicker.Value = DateTime.Parse(value);
				break;
			case "mode":
			{
				Mode mode = (Mode)Enum.Parse(typeof(Mode), value);
				if (mode == Mode.Date)
				{
					dateTimePicker.Format = DateTimePickerFormat.Long;
					dateTimePicker.ShowUpDown = false;
				}
				else if (mode == Mode.Time)
				{
					dateTimePicker.Format = DateTimePickerFormat.Time;
					dateTimePicker.ShowUpDown = true;
				}
				else
				{
					dateTimePicker.Format = DateTimePickerFormat.Custom;
					dateTimePicker.ShowUpDown = false;
				}
				break;
			}
			default:
				return false;
			}
			return true;
		}

		public override void UpdateValue()
		{
			// The handler is detached while loading, so the picker's own assignments are not
			// written back to Native.
			dateTimePicker.ValueChanged -= dateTimePicker_ValueChanged;
			DateTime value = DateTime.FromOADate((double)base.Native);
			// An empty stored date shows the current time instead of the marker value.
			dateTimePicker.Value = ((!(value != DateObject.Empty)) ? DateTime.Now : value);
			if (dateTimePicker.ShowCheckBox)
			{
				dateTimePicker.Checked = value != DateObject.Empty;
			}
			dateTimePicker.ValueChanged += dateTimePicker_ValueChanged;
			base.UpdateValue();
		}

		private void dateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (!dateTimePicker.ShowCheckBox || dateTimePicker.Checked)
			{
				base.Native = dateTimePicker.Value.ToOADate();
			}
			else
			{
				base.Native = DateObject.Empty.ToOADate();
			}
		}
	}
}
