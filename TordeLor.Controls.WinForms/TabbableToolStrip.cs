using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace TordeLor.Controls.WinForms
{
	/// <summary>
	/// ToolStrip that enables TabStop by default and allows Left/Right key navigation in the dock direction.
	/// </summary>
	public class TabbableToolStrip : ToolStrip
	{
		static ToolStripRenderer renderer = new TabbableToolStripRenderer();

		public TabbableToolStrip()
		{
			base.TabStop = true;
			Renderer = renderer;
		}

		/// <summary>
		/// Gets or sets the dock style.
		/// </summary>
		[DefaultValue(DockStyle.None)]
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set { base.Dock = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to this control by pressing the TAB key.
		/// </summary>
		[DefaultValue(true)]
		public new bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether a simple border is drawn around this control.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance"), Description("Enables simple border around this control.")]
		public bool BorderEnabled
		{
			get { return borderEnabled; }
			set { borderEnabled = value; }
		}
		bool borderEnabled;

		/// <summary>
		/// Gets or sets a value indicating whether the background must not be painted (Vista Aero Glass support).
		/// </summary>
		[DefaultValue(false)]
		[Description("Disables background painting (Vista Aero Glass support).")]
		[Category("Appearance")]
		public bool BackgroundDisabled
		{
			get { return backgroundDisabled; }
			set { backgroundDisabled = value; }
		}
		bool backgroundDisabled;

		/// <summary>
		/// Gets the default DockStyle for the <see cref="System.Windows.Forms.ToolStrip"/> control.
		/// </summary>
		protected override DockStyle DefaultDock
		{
			get { return DockStyle.None; }
		}

		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">The key.</param>
		/// <returns><code>true</code> if handled.</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			var forward = Keys.Tab == keyData;
			if (forward || keyData == (Keys.Tab | Keys.Shift))
			{
				// Move to next/previous selectable item within the strip
				int last = DisplayedItems.Count - 1;
				for (int i = 0; i <= last; ++i)
				{
					var item = DisplayedItems[forward ? last - i : i];
					if (item.Selected) break; // Already selected
					if (item.CanSelect)
					{
						keyData = forward ? Keys.Right : Keys.Left;
						break;
					}
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// ToolStrip renderer handling cases not handled by text box only renderer.
		/// </summary>
		sealed class TabbableToolStripRenderer : ToolStripSystemRenderer
		{
			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
				TabbableToolStrip toolstrip = e.ToolStrip as TabbableToolStrip;
				if (toolstrip != null && !toolstrip.IsDropDown)
				{
					if (toolstrip.BorderEnabled)
					{
						if (Application.RenderWithVisualStyles)
							ControlPaint.DrawVisualStyleBorder(e.Graphics, new Rectangle(e.AffectedBounds.X, e.AffectedBounds.Y, e.AffectedBounds.Width - 1, e.AffectedBounds.Height - 1));
						else
							ControlPaint.DrawBorder3D(e.Graphics, e.AffectedBounds, Border3DStyle.SunkenOuter);
					}
				}
				else
					base.OnRenderToolStripBorder(e);
			}
			protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
			{
				TabbableToolStrip toolstrip = e.ToolStrip as TabbableToolStrip;

				if (toolstrip == null)
					base.OnRenderToolStripBackground(e);
				else if (toolstrip.BackgroundDisabled && !e.ToolStrip.IsDropDown)
					e.Graphics.Clear(Color.Transparent);
			}
		}
	}
}
