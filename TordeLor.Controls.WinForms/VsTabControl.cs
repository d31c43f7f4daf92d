/*
 * Draws a TabControl itself: separator lines, a highlight box and bold text for the selected or
 * hot tab, and a gradient background with a rounded border. Fonts, pens and colours are built in
 * ResetFonts, which runs when the handle is created and again on font, alignment, item size or
 * theme changes. The background is drawn once into a cached bitmap. DisposeBackground drops that
 * bitmap on size, location, child or option changes, and OnPaintBackground rebuilds it on the next
 * paint. Mouse tracking only decides when to repaint. The tab strip may sit on the left or the top
 * only.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using System.Security.Permissions;

namespace TordeLor.Controls.WinForms
{
	
	public class VsTabControl : TabControl
	{
		
		/// <summary>
		/// Bold copy of Font, used only for the selected tab's text; recreated whenever Font
		/// changes.
		/// </summary>
		private Font FontHighlight;
		
		private Pen PenBorder;
		
		private Pen PenCheckSelectedBackground;
		
		private Pen PenCheckBackground;
		
		private Pen PenSeparatorDark;
		
		private Pen PenSeparatorLight;
		
		/// <summary>
		/// Fill for the selected tab; it uses ColorLeft, so the selected tab matches the start of
		/// the background gradient.
		/// </summary>
		private SolidBrush BackBrush;
		
		/// <summary>
		/// Start and end colours of the background gradient, set in ResetFonts.
		/// </summary>
		private Color ColorLeft;
		
		private Color ColorRight;
		
		/// <summary>
		/// Cached background of the whole control; null means OnPaintBackground must rebuild it
		/// before drawing.
		/// </summary>
		private Bitmap bmBg;
		
		private bool m_UsePictureBackground;
		
		/// <summary>
		/// Index of the tab under the pointer, or -1 when there is none; OnPaint reads the live
		/// mouse position instead, so this only decides when to invalidate.
		/// </summary>
		private int iHotMouseItem = -1;

		/// <summary>
		/// Takes over all painting with double buffering and fixes the layout to multiline,
		/// fixed-size tabs on the left. Pens stay null until ResetFonts runs, which OnHandleCreated
		/// guarantees before any paint.
		/// </summary>
		public VsTabControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				     ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
			base.DrawMode = TabDrawMode.Normal;
			base.Alignment = TabAlignment.Left;
			base.SizeMode = TabSizeMode.Fixed;
			base.Multiline = true;
			base.ItemSize = new Size(36, 100);
		}
		
		/// <summary>
		/// Shadowing with getter-only properties removes assignment through a VsTabControl
		/// reference and hides the member from the designer; a TabControl-typed reference still
		/// reaches the base setter.
		/// </summary>
		[Browsable(false), Localizable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never)]

		public new bool Multiline
		{
			get
			{
				return base.Multiline;
			}
		}
		
		[Browsable(false), Localizable(false), DefaultValue(TabSizeMode.Fixed), EditorBrowsable(EditorBrowsableState.Never)]

		public new TabSizeMode SizeMode
		{
			get
			{
				return base.SizeMode;
			}
		}
		
		[Browsable(false), Localizable(false), EditorBrowsable(EditorBrowsableState.Never)]

		public new TabDrawMode DrawMode
		{
			get
			{
				return base.DrawMode;
			}
		}
		
		[Browsable(false), Localizable(false), EditorBrowsable(EditorBrowsableState.Never)]

		public new TabAppearance Appearance
		{
			get
			{
				return base.Appearance;
			}
		}
		
		[Localizable(false), DefaultValue(TabAlignment.Left)]
		public new TabAlignment Alignment
		{
			get
			{
				return base.Alignment;
			}
			set
			{
				
				// Only Left and Top are drawn; Bottom or Right throws before anything changes, so
				// ResetFonts is not reached.
				if (value == TabAlignment.Left | value == TabAlignment.Top) {
					base.Alignment = value;
				}
				
				else {
					throw new NotSupportedException(value.ToString());
				}
				// Pens, colours and the cached background depend on the alignment, so they are
				// rebuilt.
				ResetFonts();
			}
		}
		
		[Localizable(true)]

		public new Size ItemSize
		{
			get
			{
				return base.ItemSize;
			}
			set
			{
				base.ItemSize = value;
				// The background path, blend and highlight geometry are derived from ItemSize, so
				// the cache must be rebuilt.
				ResetFonts();
			}
		}
		
		[Category("Appearance"), Description("Makes background transparent to parent form's PictureBox controls.")]

		public bool UsePictureBackground
		{
			get
			{
				return m_UsePictureBackground;
			}
			set
			{
				m_UsePictureBackground = value;
				// The cached bitmap either includes or excludes PictureBox siblings, so it is
				// dropped and rebuilt on the next paint.
				DisposeBackground();
			}
		}
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Adds the extended style bit when the major version is above 5 or the minor
				// version is above 0: for example, 5.0 gets no bit, while 5.1 and 6.0 do.
				if (Environment.OSVersion.Version.Major > 5 | Environment.OSVersion.Version.Minor > 0) {
					createParams.ExStyle |= 0x2000000;
				}
				return createParams;
			}
		}
		
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// First point where a handle exists, so fonts and pens are created here before any
			// paint can use them.
			ResetFonts();
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			int iHot = -1;
			// Takes the first tab whose rectangle contains the pointer; if none does, iHot stays
			// -1.
			for (int iItem = 0; iItem < this.TabCount; iItem++) {
				Rectangle rcTab = this.GetTabRect(iItem);
				if (rcTab.Contains(e.Location)) {
					iHot = iItem;
					break; 
				}
			}
			// Repaints only when the hot tab actually changes, not on every mouse move.
			if (iHotMouseItem != iHot) {
				iHotMouseItem = iHot;
				this.Invalidate();
			}

			base.OnMouseMove(e);
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			if (iHotMouseItem >= 0) {
				iHotMouseItem = -1;
				this.Invalidate();
			}

			base.OnMouseLeave(e);
		}
		
		protected override void OnControlAdded(ControlEventArgs e)
		{
			// Adding or removing a tab page changes TabCount, which sizes the background path.
			DisposeBackground();
			base.OnControlAdded(e);
		}
		
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			DisposeBackground();
			base.OnControlRemoved(e);
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// The bitmap is sized to the control, so a resize makes it stale.
			DisposeBackground();
			base.OnSizeChanged(e);
		}
		
		protected override void OnLocationChanged(EventArgs e)
		{
			// The background is copied from the form at this control's offset, so any move makes
			// it stale.
			DisposeBackground();
			base.OnLocationChanged(e);
			// Forces a repaint, so the rebuilt background appears at the new position.
			this.Invalidate();
		}
		
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// FontHighlight is derived from Font and must follow it.
			ResetFonts();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// This start value is overwritten by the first tab's rectangle; after the loop, r
			// holds the last tab's rectangle, which the closing border uses.
			Rectangle r = new Rectangle(0, 0, ItemSize.Height, ItemSize.Width);
			// Mouse position in client coordinates, used for the HotTrack hit test.
			Point pt = PointToClient(Control.MousePosition);
			for (int iItem = 0; iItem < this.TabCount; iItem++) {
				r = GetTabRect(iItem);
				// A left strip gets horizontal separators above and below each tab; a top strip
				// gets vertical ones on either side.
				if (this.Alignment == TabAlignment.Left) {
					e.Graphics.DrawLine(PenSeparatorDark, r.X + 4, r.Y, r.X + r.Width - 6, r.Y);
					e.Graphics.DrawLine(PenSeparatorLight, r.X + 4, r.Y + r.Height - 1, r.X + r.Width - 6, r.Y + r.Height - 1);
				}
				
				else {
					e.Graphics.DrawLine(PenSeparatorDark, r.X, r.Y + 4, r.X, r.Y + r.Height - 6);
					e.Graphics.DrawLine(PenSeparatorLight, r.X + r.Width - 1, r.Y + 4, r.X + r.Width - 1, r.Y + r.Height - 6);
				}
				// Draw highlight box
				if (SelectedIndex == iItem | (HotTrack & r.Contains(pt))) {
					// Right or bottom side
					if (this.Alignment == TabAlignment.Left) {
						// Three stepped lines, each one pixel further out, draw the outer edge of
						// the highlight box.
						e.Graphics.DrawLine(PenCheckBackground, r.X, r.Y + 1, r.X, r.Y + r.Height - 2);
						e.Graphics.DrawLine(PenCheckBackground, r.X - 1, r.Y + 2, r.X - 1, r.Y + r.Height - 3);
						e.Graphics.DrawLine(PenCheckSelectedBackground, r.X - 2, r.Y + 3, r.X - 2, r.Y + r.Height - 4);
						// Upper corner
						e.Graphics.DrawLine(PenCheckSelectedBackground, r.X - 2, r.Y + 2, r.X, r.Y);
						// Lower corner
						e.Graphics.DrawLine(PenCheckSelectedBackground, r.X - 2, r.Y + r.Height - 3, r.X, r.Y + r.Height - 1);
						// Top or left
						e.Graphics.DrawLine(PenBorder, r.X + 1, r.Y, r.X + r.Width + 1, r.Y);
						// Bottom or right
						e.Graphics.DrawLine(PenBorder, r.X + 1, r.Y + r.Height - 1, r.X + r.Width, r.Y + r.Height - 1);
					}
					
					else {
						// Right or bottom side
						e.Graphics.DrawLine(PenCheckBackground, r.X + 2, r.Y - 1, r.X + r.Width - 3, r.Y - 1);
						e.Graphics.DrawLine(PenCheckBackground, r.X + 1, r.Y, r.X + r.Width - 2, r.Y);
						e.Graphics.DrawLine(PenCheckSelectedBackground, r.X + 3, r.Y - 2, r.X + r.Width - 4, r.Y - 2);
						// Upper corner
						e.Graphics.DrawLine(PenCheckSelectedBackground, r.X + 2, r.Y - 2, r.X, r.Y);
						// Lower corner
						e.Graphics.DrawLine(PenCheckSelectedBackground, r.X + r.Width - 3, r.Y - 2, r.X + r.Width - 1, r.Y);
						// Top or left
						e.Graphics.DrawLine(PenBorder, r.X, r.Y + 1, r.X, r.Y + r.Height - 1);
						// Bottom or right
						e.Graphics.DrawLine(PenBorder, r.X + r.Width - 1, r.Y + 1, r.X + r.Width - 1, r.Y + r.Height - 1);
					}

					// A hot tab that is not selected gets the outline only; only the selected tab
					// is filled.
					if (SelectedIndex == iItem) {
						if (this.Alignment == TabAlignment.Left) {
							e.Graphics.FillRectangle(BackBrush, r.X + 1, r.Y + 1, r.Width, r.Height - 2);
						}
						
						else {
							e.Graphics.FillRectangle(BackBrush, r.X + 1, r.Y + 1, r.Width - 2, r.Height);
						}
					}
				}
				// Draw Image
				int imageWidth = 0;
				if (ImageList != null) {
					// A negative or out-of-range ImageIndex draws no image, and imageWidth stays
					// 0. With Padding.X 6 and a 16-pixel image, the text starts at r.X + 22.
					if (TabPages[iItem].ImageIndex >= 0 && TabPages[iItem].ImageIndex < ImageList.Images.Count) {
						Image img = ImageList.Images[TabPages[iItem].ImageIndex];
						imageWidth = img.Width;
						e.Graphics.DrawImage(img, r.X + Padding.X, r.Y + r.Height / 2 - img.Height / 2);
					}
				}
				// Draw String
				TextRenderer.DrawText(e.Graphics, TabPages[iItem].Text, 
					SelectedIndex == iItem ? FontHighlight : this.Font, 
					new Rectangle(r.X + Padding.X + imageWidth, r.Y, r.Width - Padding.X - imageWidth, r.Height), 
					this.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}

			// Closes the strip with one more separator past the last tab; it is skipped when there
			// are no tabs.
			if (this.TabCount > 0) {
				if (this.Alignment == TabAlignment.Left) {
					// Show a bottom border
					e.Graphics.DrawLine(PenSeparatorDark, r.X + 4, r.Y + r.Height, r.X + r.Width - 6, r.Y + r.Height);
				} else {
					// Show a right border
					e.Graphics.DrawLine(PenSeparatorDark, r.X + r.Width, r.Y + 4, r.X + r.Width, r.Y + r.Height - 6);
				}
			}
		}
		
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// The full background is built only when the cache is empty; otherwise the stored
			// bitmap is simply copied.
			if (bmBg == null) {
				Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
				bmBg = new Bitmap(r.Width, r.Height);
				Graphics g = Graphics.FromImage(bmBg);

				// Find parent form
				if (this.Parent != null && this.FindForm() != null) {
					// The form's background is painted with a negative translation equal to this
					// control's offset in the form, so it lines up under the control.
					Form oForm = (Form)this.FindForm();

					// Translate offset to the position of this control.
					Point p = oForm.PointToClient(this.PointToScreen(new Point()));
					r.Offset(p);
					GraphicsState gs = g.Save();
					g.TranslateTransform(-p.X, -p.Y);
					PaintEventArgs pea = new PaintEventArgs(g, r);
					this.InvokePaintBackground(oForm, pea);
					g.Restore(gs);

					// Handle background option
					if (m_UsePictureBackground) {
					    // Go through all the sender's sibling controls
						for (int iCtrl = oForm.Controls.Count - 1; iCtrl >= 0; iCtrl--) {
							// Later entries in Controls sit lower in the z-order, so walking from
							// the end and stopping at this control visits only siblings behind it,
							// back to front. Only the form's direct children are checked.
							Control oCtrl = oForm.Controls[iCtrl];
							if (oCtrl == this)
								break;
							// If it's a PictureBox...
							if (oCtrl is PictureBox & r.IntersectsWith(oCtrl.Bounds)) {
								// Use it to paint approriate part of bg
								gs = g.Save();
								// Moves the origin to the PictureBox's position relative to this
								// control before that PictureBox paints its background.
								g.TranslateTransform(oCtrl.Bounds.X - p.X, oCtrl.Bounds.Y - p.Y);
								this.InvokePaintBackground(oCtrl, pea);
								g.Restore(gs);
							}
						}
					}
				} else {
					// Without a containing form, a flat control-coloured fill is used.
					g.FillRectangle(SystemBrushes.Control, r);;
				}

				// Build the border and fill paths
				GraphicsPath gp = new GraphicsPath();
				gp.StartFigure();
				if (this.Alignment == TabAlignment.Left) {
					// Tabs run down the left, so the strip spans ItemSize.Width per tab plus 5.
					// With three tabs of 36 by 100, x is 113, and the inner corner arc sits at
					// (89, 149).
					int x = ItemSize.Width * TabCount + 5;
					gp.AddArc(0, 0, 11, 11, -90f, -90f);
					gp.AddArc(0, x, 11, 11, -180f, -90f);
					gp.AddArc(ItemSize.Height - 11, x + ItemSize.Width, 11, 11, -90f, 90f);
					gp.AddLine(ItemSize.Height, this.ClientRectangle.Height - 1, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
					gp.AddLine(this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1, this.ClientRectangle.Width - 1, 0);
				} else {
					// For a top strip, the same length runs along x, and the inner corner arc is
					// placed 22 pixels beyond it.
					int x = ItemSize.Width * TabCount + 5;
					gp.AddArc(0, 0, 11, 11, -180f, 90f);
					gp.AddArc(x, 0, 11, 11, -90f, 90f);
					gp.AddArc(x + 22, ItemSize.Height - 11, 11, 11, -180f, -90f);
					gp.AddLine(this.ClientRectangle.Width - 1, ItemSize.Height, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
					gp.AddLine(this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1, 0, this.ClientRectangle.Height - 1);
				}

				gp.CloseFigure();

				// Build blend for background fill
				float fPos;
				if (this.Alignment == TabAlignment.Left) {
					// fPos is the strip's share of the gradient axis: ItemSize.Height 100 over a
					// width of 400 gives 0.25.
					fPos = (float)ItemSize.Height / this.ClientRectangle.Width;
				} else {
					fPos = (float)ItemSize.Height / this.ClientRectangle.Height;
				}

				// Cuts that share by a third, so 0.25 becomes about 0.167; the gradient fades from
				// ColorLeft to ColorRight over that span.
				fPos -= fPos / 3;
				// The Black end colours are placeholders that InterpolationColors replaces.
				LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, Color.Black, Color.Black, this.Alignment == TabAlignment.Left ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical);
				ColorBlend cb = new ColorBlend();
				cb.Colors = new Color[] {
					ColorLeft,
					ColorRight,
					ColorRight,
					ColorRight
				};
				cb.Positions = new float[] {
					0,
					fPos,
					fPos,
					1
				};
				// The repeated fPos stop keeps the rest of the control solid ColorRight.
				brush.InterpolationColors = cb;

				// Draw shapes and border
				g.FillPath(brush, gp);
				g.DrawPath(PenBorder, gp);
				// Draw the inner tab border
				g.DrawRectangle(PenBorder, this.DisplayRectangle.X - 1, this.DisplayRectangle.Y - 1, this.DisplayRectangle.Width + 1, this.DisplayRectangle.Height + 1);
				// Frees only the temporary drawing objects; bmBg is kept as the cache.
				brush.Dispose(); gp.Dispose(); g.Dispose();
			}
			// Every paint copies the cached bitmap, so OnPaint draws tabs over this background.
			pevent.Graphics.DrawImage(bmBg, 0, 0);
		}
		
		protected override void WndProc(ref Message m)
		{
			// The fonts need to be recreated when the user changes the theme
			// at runtime
			if (m.Msg == 0x31A /* WM_THEMECHANGED */) {
				// The pen colours come from system and professional colour tables that follow the
				// theme.
				ResetFonts();
			}
			base.WndProc(ref m);
		}
		
		/// <summary>
		/// Drops the cached background image, to be drawn again on the next paint.
		/// </summary>
		private void DisposeBackground()
		{
			if (bmBg != null) { bmBg.Dispose(); bmBg = null; }
		}
		
		private void ResetFonts()
		{
			// Recreate fonts and pens, clears the cached background image
			DisposeBackground();
			// Each GDI object is disposed before it is replaced, so repeated resets do not pile up
			// handles.
			if (FontHighlight != null) FontHighlight.Dispose();
			if (PenBorder != null) PenBorder.Dispose();
			if (PenCheckSelectedBackground != null) PenCheckSelectedBackground.Dispose();
			if (PenCheckBackground != null) PenCheckBackground.Dispose();
			if (PenSeparatorDark != null) PenSeparatorDark.Dispose();
			if (PenSeparatorLight != null) PenSeparatorLight.Dispose();
			if (BackBrush != null) BackBrush.Dispose();
			FontHighlight = new Font(this.Font, FontStyle.Bold);
			PenBorder = new Pen(SystemColors.ControlDark);

			// Visual styles switch to the professional colour table; otherwise plain system
			// colours are used.
			if (Application.RenderWithVisualStyles) {
				PenCheckSelectedBackground = new Pen(ProfessionalColors.CheckSelectedBackground);
				PenCheckBackground = new Pen(ProfessionalColors.CheckBackground);
				PenSeparatorDark = new Pen(ProfessionalColors.SeparatorDark);
				PenSeparatorLight = new Pen(ProfessionalColors.SeparatorLight);
				ColorRight = SystemColors.ControlLight;
				VisualStyleRenderer r = new VisualStyleRenderer(VisualStyleElement.Button.PushButton.Normal);
				Bitmap bm = new Bitmap(ItemSize.Height, ItemSize.Width);
				using (Graphics gBm = Graphics.FromImage(bm)) r.DrawBackground(gBm, new Rectangle(0, 0, bm.Width, bm.Height));
				bm.Dispose();
			} else {
				PenCheckSelectedBackground = new Pen(SystemColors.ControlDark);
				PenCheckBackground = new Pen(SystemColors.Control);
				PenSeparatorDark = new Pen(SystemColors.Control);
				PenSeparatorLight = new Pen(SystemColors.Window);
				ColorRight = SystemColors.Control;
			}
			// The gradient start and the selected-tab fill share the light separator colour.
			ColorLeft = PenSeparatorLight.Color;
			BackBrush = new SolidBrush(ColorLeft);
		}
	}
	
}
