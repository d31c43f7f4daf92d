using System.Drawing;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms
{
/// <summary>
/// ToolStripTextBox expanding to the full width of its owner.
/// </summary>
public class ToolStripSizableTextBox : ToolStripTextBox
{
	/// <summary>
	/// Returns an ideal rectangle.
	/// </summary>
	/// <param name="constrainingSize">Ignored.</param>
	/// <returns>Computed preferred size.</returns>
	public override Size GetPreferredSize(Size constrainingSize)
	{
		// Handle overflow
		if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
			return DefaultSize;

		// Calculate width for owner content bounds
		// Get initial available width from the display bounds
		int available = Owner.DisplayRectangle.Width;

		// Subtract overflow button and its margin, if visible
		if (Owner.OverflowButton.Visible)
			available -= Owner.OverflowButton.Width + Owner.OverflowButton.Margin.Horizontal;

		// Count visible text boxes and subtract total margin
		int sizables = 0;
		foreach (ToolStripItem item in Owner.Items)
		{
			if (item.IsOnOverflow || !item.Visible)
				continue;
			if (item is ToolStripSizableTextBox)
			{
				++sizables;
				available -= item.Margin.Horizontal;
			}
			else
				available -= item.Width + item.Margin.Horizontal;
		}

		// Ensure preferred width is available
		if (sizables > 1)
			available /= sizables;
		if (available < DefaultSize.Width)
			available = DefaultSize.Width;

		// Return available height and width for owner content bounds
		Size pref = base.GetPreferredSize(constrainingSize);
		pref.Width = available;
		return pref;
	}
}
}
