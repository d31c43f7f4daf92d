/*
 * Shows a status message set through the text, style and details properties of SetProperty, and
 * never reports itself empty.
 */
using System;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class InformationControl : LayoutControl
	{
		public InformationControl()
			: base(new StringObject())
		{
			InitializeComponent();
		}

		public override bool HasLabel => true;

		protected override bool IsEmpty => false;

		public override bool SetProperty(string id, string value)
		{
			switch (id.ToLower())
			{
			case "text":
				statusView.Status = value;
				break;
			case "style":
			{
				// Unlike the other controls, an unparsable style returns false instead of
				// throwing, and the current style stays unchanged.
				if (!Utilities.TryParseEnum<InfoType>(value, out var result))
				{
					return false;
				}
				statusView.StatusType = result;
				break;
			}
			case "details":
				statusView.Details = value;
				break;
			default:
				return false;
			}
			return true;
		}
	}
}
