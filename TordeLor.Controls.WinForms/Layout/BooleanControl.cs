/*
 * Binds a check box to a boolean held by the base control. SetProperty configures it from string
 * id/value pairs, UpdateValue loads the stored value into the box, and every check change writes
 * it back to Native.
 */
using System;
using System.Windows.Forms;
using TordeLor.Common.UI;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class BooleanControl : LayoutControl
	{
		public BooleanControl()
			: base(new BooleanObject())
		{
			InitializeComponent();
		}

		public override bool HasLabel => true;

		protected override bool IsEmpty => false;

		public override bool SetProperty(string id, string value)
		{
			switch (id.ToLower())
			{
			case "value":
				checkBox.Checked = bool.Parse(value);
				break;
			case "valign":
				// Enum.Parse throws on an unknown name; Start sets RightToLeft.Yes, End sets No,
				// and Initial or any other value returns false as unhandled.
				switch ((LayoutElement.Position)Enum.Parse(typeof(LayoutElement.Position), value))
				{
				default:
					return false;
				case LayoutElement.Position.Start:
					checkBox.RightToLeft = RightToLeft.Yes;
					break;
				case LayoutElement.Position.End:
					checkBox.RightToLeft = RightToLeft.No;
					break;
				case LayoutElement.Position.Initial:
					return false;
				}
				break;
			case "text":
				checkBox.Text = value;
				break;
			default:
				return false;
			}
			return true;
		}

		public override void UpdateValue()
		{
			// The cast throws if the stored value is not a bool; a changed Checked raises
			// CheckedChanged, which writes the same value back.
			checkBox.Checked = (bool)base.Native;
			base.UpdateValue();
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			base.Native = checkBox.Checked;
		}
	}
}
