/*
 * Edits a Time value (a from/to time of day plus a set of weekdays) through two time pickers and
 * seven day check boxes. UpdateValue copies Native into the widgets, and every later widget change
 * goes through OnValueChanged, which builds a fresh Time and assigns it back to Native. The empty
 * state is every day checked with both times at midnight, which is also what the Clear button
 * restores. InitializeResource, called from the constructor, creates the widgets and first
 * attaches the change handlers.
 */
using System;
using System.Windows.Forms;

using TordeLor.Engine.TimeObject;
using TordeLor.Controls.WinForms;

namespace TordeLor.Controls.WinForms.Layout
{
	/// <summary>
	/// A control representing a time.
	/// </summary>
	public partial class TimeControl : LayoutControl
	{
		public TimeControl()
			: base(new TimeRangeObject())
		{
			InitializeResource();
		}

		public override bool AllowEmpty
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Empty means the default selection: any unchecked day or any nonzero hour, minute or
		/// second on either picker makes the control non-empty.
		/// </summary>
		protected override bool IsEmpty
		{
			get
			{
				// We ignore the dates altogether, checking just the days and the time
				if (!mondayCheck.Checked) return false;
				if (!tuesdayCheck.Checked) return false;
				if (!wednesdayCheck.Checked) return false;
				if (!thursdayCheck.Checked) return false;
				if (!fridayCheck.Checked) return false;
				if (!saturdayCheck.Checked) return false;
				if (!sundayCheck.Checked) return false;

				if (fromControl.Value.Hour != 0) return false;
				if (fromControl.Value.Minute != 0) return false;
				if (fromControl.Value.Second != 0) return false;

				if (toControl.Value.Hour != 0) return false;
				if (toControl.Value.Minute != 0) return false;
				if (toControl.Value.Second != 0) return false;

				return true;
			}
		}

		public override void SetToolTip(ToolTip toolTip, string text)
		{
			toolTip.SetToolTip(fromControl, text);
			toolTip.SetToolTip(toControl, text);
		}

		public override void UpdateValue()
		{
			// Handlers are detached so that setting the widgets below does not fire OnValueChanged
			// and rebuild Native from half-updated widgets, for example after the times are set
			// but before the days are.
			fromControl.ValueChanged -= OnValueChanged;
			toControl.ValueChanged -= OnValueChanged;
			mondayCheck.CheckedChanged -= OnValueChanged;
			tuesdayCheck.CheckedChanged -= OnValueChanged;
			wednesdayCheck.CheckedChanged -= OnValueChanged;
			thursdayCheck.CheckedChanged -= OnValueChanged;
			fridayCheck.CheckedChanged -= OnValueChanged;
			saturdayCheck.CheckedChanged -= OnValueChanged;
			sundayCheck.CheckedChanged -= OnValueChanged;

			// Ignore dates, show just the times
			Time time = (Time)Native;
			DateTime now = DateTime.Now;
			// Only hours, minutes and seconds are copied, onto today's date; for From 08:30 and To
			// 17:00 the pickers show today at 08:30:00 and 17:00:00. When both are zero, both
			// pickers show midnight.
			if (time.From != TimeSpan.Zero || time.To != TimeSpan.Zero)
			{
				// Show it
				fromControl.Value = new DateTime(now.Year, now.Month, now.Day, time.From.Hours,time.From.Minutes, time.From.Seconds);
				toControl.Value = new DateTime(now.Year, now.Month, now.Day, time.To.Hours, time.To.Minutes, time.To.Seconds);
			}
			else
			{
				// All-day
				fromControl.Value = toControl.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
			}

			// Each box mirrors its own flag, so Days = Monday | Friday leaves only those two
			// checked.
			mondayCheck.Checked = (time.Days & DaysOfWeek.Monday) == DaysOfWeek.Monday;
			tuesdayCheck.Checked = (time.Days & DaysOfWeek.Tuesday) == DaysOfWeek.Tuesday;
			wednesdayCheck.Checked = (time.Days & DaysOfWeek.Wednesday) == DaysOfWeek.Wednesday;
			thursdayCheck.Checked = (time.Days & DaysOfWeek.Thursday) == DaysOfWeek.Thursday;
			fridayCheck.Checked = (time.Days & DaysOfWeek.Friday) == DaysOfWeek.Friday;
			saturdayCheck.Checked = (time.Days & DaysOfWeek.Saturday) == DaysOfWeek.Saturday;
			sundayCheck.Checked = (time.Days & DaysOfWeek.Sunday) == DaysOfWeek.Sunday;

			fromControl.ValueChanged += OnValueChanged;
			toControl.ValueChanged += OnValueChanged;
			mondayCheck.CheckedChanged += OnValueChanged;
			tuesdayCheck.CheckedChanged += OnValueChanged;
			wednesdayCheck.CheckedChanged += OnValueChanged;
			thursdayCheck.CheckedChanged += OnValueChanged;
			fridayCheck.CheckedChanged += OnValueChanged;
			saturdayCheck.CheckedChanged += OnValueChanged;
			sundayCheck.CheckedChanged += OnValueChanged;

			base.UpdateValue();
		}

		#region Events

		/// <summary>
		/// The "Clear" button was pressed.
		/// </summary>
		private void OnClearClick(object sender, EventArgs e)
		{
			// Set all to default
			DateTime now = DateTime.Now;
			// The change handlers are attached here, so each assignment fires OnValueChanged and
			// Native is rebuilt after every step, ending at the all-day, every-day value that
			// IsEmpty reports as empty.
			fromControl.Value = toControl.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
			sundayCheck.Checked = true;
			saturdayCheck.Checked = true;
			fridayCheck.Checked = true;
			thursdayCheck.Checked = true;
			wednesdayCheck.Checked = true;
			tuesdayCheck.Checked = true;
			mondayCheck.Checked = true;
		}

		/// <summary>
		/// A value has changed, create a new Time object.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs e)
		{
			// Take just the times
			Time time = new Time();
			// TimeOfDay drops the date part that UpdateValue put on the pickers.
			time.From = fromControl.Value.TimeOfDay;
			time.To = toControl.Value.TimeOfDay;

			// Create the days
			time.Days = 0;
			// Days is rebuilt from zero, so with no box checked it stays 0.
			if (mondayCheck.Checked) time.Days |= DaysOfWeek.Monday;
			if (tuesdayCheck.Checked) time.Days |= DaysOfWeek.Tuesday;
			if (wednesdayCheck.Checked) time.Days |= DaysOfWeek.Wednesday;
			if (thursdayCheck.Checked) time.Days |= DaysOfWeek.Thursday;
			if (fridayCheck.Checked) time.Days |= DaysOfWeek.Friday;
			if (saturdayCheck.Checked) time.Days |= DaysOfWeek.Saturday;
			if (sundayCheck.Checked) time.Days |= DaysOfWeek.Sunday;

			// Update
			Native = time;
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The component container is released only on an explicit dispose, before the base
			// class cleans up.
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion
	}
}
