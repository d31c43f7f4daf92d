/*
 * Builds a WinForms control tree from a layout element tree and keeps the resulting field controls
 * in step with validation state and external values. Create suspends layout and lets CreateUi walk
 * the elements, dispatching each child to CreateLabel, CreateGroupBox, CreateElement or
 * CreateNotebook; group boxes and tab pages recurse through CreateTable back into CreateUi.
 * CreateElement instantiates each field control by type name, registers it in layoutControls and
 * subscribes OnValueChanged. That handler revalidates, recomputes HasErrors, copies the new value
 * into the matching external and raises the form's ValueChanged. Externals and controls are paired
 * by the control's Tag, which holds the element's field name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using TordeLor.Common;
using TordeLor.Common.UI;

namespace TordeLor.Controls.WinForms.Layout
{
    public sealed partial class LayoutForm : TableLayoutPanel, ILayoutForm
    {
        /// <summary>
        /// Resolves "[[key]]" placeholders in the layout. Create clears it once building ends, so
        /// later calls return keyed text unchanged.
        /// </summary>
        LocalizedStrings        strings;
        /// <summary>
        /// Looked up by field name when a placeholder is the empty "[[]]".
        /// </summary>
        LocalizedStrings        externalStrings;
        SchemaExternals         externals;
        Hashtable               internalProperties;
        /// <summary>
        /// Every field control made by CreateElement, in creation order; UpdateControls,
        /// UpdateStatus and the Externals setter iterate it.
        /// </summary>
        List<ILayoutControl>    layoutControls;

        /// <summary> Raised if a form input field changed </summary>
        public event EventHandler<FormValueChangedEventArgs> ValueChanged;

        /// <summary> 
        /// Returns true if the user interface has unacceptable values 
        /// (Which would cause an error since they're not null)
        /// </summary>
        public bool HasErrors { get { return hasErrors; } private set { hasErrors = value; } }
        /// <summary>
        /// Backing field for HasErrors, recomputed by UpdateStatus from every field control's
        /// current ErrorText.
        /// </summary>
        bool        hasErrors = false;

        public LayoutForm(LocalizedStrings strings, LocalizedStrings externalStrings)
        {
            this.strings            = strings;
            this.externalStrings    = externalStrings;
            this.layoutControls     = new List<ILayoutControl>();
            // One ToolTip shared by all field controls for their help texts.
            this.tooltip            = new ToolTip();
            ColumnCount             = 1;
            // Single column that grows by rows: CreateUi adds one auto-sized row per child
            // element.
            GrowStyle               = TableLayoutPanelGrowStyle.AddRows;
            AutoSize                = true;
            AutoSizeMode            = AutoSizeMode.GrowAndShrink;
        }

        #region ILayoutForm implementation

        ToolTip tooltip;

        // Use for storing additional information which shouldn't be stored in controls
        public Hashtable InternalProperties
        {
            // Created lazily on first access; LayoutControl.GetInternalProperty reads it with
            // arbitrary objects as keys.
            get
            {
                if (internalProperties == null) 
                    internalProperties = new Hashtable();

                return internalProperties;
            }
        }

        /// <summary> 
        /// Property of each control that references to something formlike outside. 
        /// Mostly this is a key value that lets the content be updated (for example, 
        /// if the ui presents something like an ageinput field - it has to update 
        /// the age and date of birth property)
        /// </summary>
        public SchemaExternals Externals
        {
            get { return externals; }
            set
            {
                externals = value;
                // A null or empty set clears every field control. Because the Value setter raises
                // no ValueChanged, neither OnValueChanged nor the form event runs here.
                if (value == null || value.Count <= 0)
                {
                    // No externals
                    foreach(ILayoutControl control in layoutControls)
                        control.Value = null;

                    return;
                }

                // Update the controls from the externals
                foreach(ILayoutControl layoutControl in layoutControls)
                {
                    // Pairing uses the control's Tag, the field name set in CreateElement;
                    // controls without a matching external are left untouched.
                    SchemaExternals.External ext = value.Find((string)((Control)layoutControl).Tag);
                    if (ext == null)
                        continue;

                    // If an external has a null value, it is used for storage 
                    // and receives the layout controls value (Most probably
                    // a hidden field)
                    if (ext.Value == null)
                        ext.Value = layoutControl.Value;

                    // Otherwise, update the layout control
                    else
                        layoutControl.Value = ext.Value;
                    
                }
            }
        }

        #endregion

        public static LayoutForm Create(
            TordeLor.Common.UI.Layout  layout, 
            LocalizedStrings        localization, 
            LocalizedStrings        externalLocalization = null)
        {
            LayoutForm layoutForm = new LayoutForm(localization, externalLocalization);
            // Layout is suspended while the whole tree is built, so the panels lay out once on
            // ResumeLayout.
            layoutForm.SuspendLayout();
            // The form itself is the root table, so top-level elements become its rows.
            layoutForm.CreateUi(layout, layoutForm);
            layoutForm.strings = null;  // Just to protect the language couplets in the root layout from being misinterpreted
            layoutForm.ResumeLayout();

            return layoutForm;
        }

        public void UpdateControls()
        {
            // Update the layoutControls
            foreach (LayoutControl control in layoutControls)
                control.UpdateValue();

            UpdateStatus();
        }

        // Replaces a placeholder key (or an empty one) with its respective localized content or the content of 'field'
        public string GetLocalizedString(string str, string field)
        {
            // Only the first "[[...]]" pair is replaced. Example: "Name: [[lbl]]!" gives ofs 6,
            // ofs2 11, len 3, key "lbl"; the result is "Name: " plus the localized text plus "!",
            // since 11 is below 14 - 2. A missing closing pair or a null lookup leaves str
            // unchanged.
            int ofs = str.IndexOf("[[");
            if (ofs >= 0)
            {
                int ofs2 = str.IndexOf("]]", ofs + 2);
                if (ofs2 > 0)
                {
                    string newStr = null;
                    // len is the key length between the brackets; "[[]]" gives 0 and switches to
                    // the field-name lookup.
                    int len = ofs2 - ofs - 2;
                    if (len > 0)
                    {
                        if (strings != null)
                            newStr = strings.Get(str.Substring(ofs + 2, len));
                    }

                    // If the key was not found, use the text of the corresponding control
                    else if (field != null && externalStrings != null)
                        newStr = externalStrings.Get(field);

                    if (newStr != null)
                    {
                        newStr = str.Substring(0, ofs) + newStr;
                        // When "]]" ends the string (ofs2 equals Length - 2), there is no tail to
                        // append.
                        if (ofs2 < str.Length - 2)
                            newStr += str.Substring(ofs2 + 2);

                        str = newStr;
                    }
                }
            }

            return str;
        }

        // Iterate through all child controls and update the "hasErrors" property
        void UpdateStatus()
        {
            // True when any field control reports a non-null ErrorText; an empty list gives false.
            HasErrors = layoutControls.Exists(ValidateEmpty);
        }

        #region Create the user interface

        TableLayoutPanel CreateTable(LayoutElement element)
        {
            // Nested table used for each tab page and each group-box column; CreateUi then fills
            // it recursively.
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.ColumnCount       = 1;
            panel.Dock              = DockStyle.Fill;
            panel.GrowStyle         = TableLayoutPanelGrowStyle.AddRows;
            panel.AutoSize          = true;
            panel.AutoSizeMode      = AutoSizeMode.GrowAndShrink;

            CreateUi(element, panel);

            return panel;
        }

        void CreateUi(LayoutElement element, TableLayoutPanel root)
        {
            // Column setup depends on element being processed
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

            LayoutElement.Margins margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Margin);
            root.Margin = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);
            margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Padding);
            root.Padding = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);

            LayoutElement.Size size = element.GetProperty<LayoutElement.Size>(LayoutElement.PropertyId.MinimumSize);
            root.MinimumSize = new Size(size.Width, size.Height);

            // Process child elements
            for (int i = 0; i < element.Children.Count; i++)
            {
                LayoutElement newElement = element.Children[i];

                // Create user interface
                Control newControl;

                switch (newElement.Id)
                {
                    case LayoutElement.ElementId.Text        :      newControl = CreateLabel(newElement);                       break;
                    case LayoutElement.ElementId.Group       :      newControl = CreateGroupBox(newElement);                    break;
                    case LayoutElement.ElementId.Control     :      newControl = CreateElement(newElement);                     break;
                    // A splitter creates no control, but a row style is still appended for it.
                    case LayoutElement.ElementId.Splitter    :      newControl = null;                                          break;
                    case LayoutElement.ElementId.TabGroup    :      newControl = CreateNotebook(newElement);                    break;
                    // An unknown element kind aborts the whole build with an exception.
                    default                                  :      throw(new Exception("Invalid layout element: " + newElement.Id));
                }

                root.Controls.Add(newControl);
                root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
        }

        Control CreateLabel(LayoutElement element)
        {
            Label newControl = new Label();
            newControl.AutoSize     = true;
            newControl.TextAlign    = ContentAlignment.MiddleLeft;

            LayoutElement.Margins margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Margin);
            newControl.Margin = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);
            // Placeholders in label text resolve only against strings, since no field name is
            // given.
            newControl.Text = GetLocalizedString(element.Text, null);

            return newControl;
        }

        Control CreateNotebook(LayoutElement element)
        {
            TabControl newControl = new TabControl();
            newControl.Dock = DockStyle.Fill;

            LayoutElement.Margins margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Margin);
            newControl.Margin = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);

            margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Padding);

            // Create all child elements
            foreach (LayoutElement child in element.Children)
            {
                // Create tab page
                TabPage page = new TabPage(GetLocalizedString(child.GetProperty<string>(LayoutElement.PropertyId.Label), null));
                page.UseVisualStyleBackColor = true;

                // Create subpage
                TableLayoutPanel pageTable = CreateTable(child);
                page.Controls.Add(pageTable);

                newControl.TabPages.Add(page);
            }

            return newControl;
        }

        Control CreateElement(LayoutElement element)
        {
            // Wrapper starts as a fixed 1x1 table and gains a second row or column below when a
            // separate label is needed.
            TableLayoutPanel newControl = new TableLayoutPanel();
            newControl.RowCount = 1;
            newControl.ColumnCount = 1;
            newControl.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            newControl.Dock = DockStyle.Top;
            newControl.AutoSize = true;
            newControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            newControl.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            LayoutElement.Margins margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Margin);
            newControl.Margin = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);

            // Construct layout
            string[] text = (string[])element.Properties[LayoutElement.PropertyId.Type];
            Type layoutType;

            // Type holds one or two names. {"A"} resolves "TordeLor.Controls.WinForms.Layout.A" in
            // this assembly. {"A","B"} loads "TordeLor.Component.A.Controls.WinForms.dll" from the
            // product folder and resolves "TordeLor.Component.A.Controls.WinForms.B".
            if (text.Length > 1)
            {
                // A component's field control ("Outlook.FolderControl") is in the component's WinForms
                // control assembly, whose namespace is its name.
                string mixinName = "TordeLor.Component." + text[0] + ".Controls.WinForms";
                layoutType = Assembly.LoadFrom(Globals.ProductFolder + Path.DirectorySeparatorChar + mixinName + ".dll").GetType(mixinName + "." + text[1]);
            }
            else
                layoutType = Assembly.GetExecutingAssembly().GetType(this.GetType().Namespace + "." + text[0]);

            // The type needs a parameterless constructor, and the instance must be both an
            // ILayoutControl and a LayoutControl, or the casts throw.
            ILayoutControl layoutControl = (ILayoutControl)Activator.CreateInstance(layoutType);
            layoutControl.LayoutForm               = (ILayoutForm)this;
            LayoutControl control       = (LayoutControl)layoutControl;

            control.AllowEmpty = element.GetProperty<bool>(LayoutElement.PropertyId.AllowEmpty);
            // This field name is the key the Externals setter and OnValueChanged use to find the
            // control's external.
            control.Tag = element.GetProperty<string>(LayoutElement.PropertyId.FieldName);
            control.Margin = Padding.Empty;
            control.Dock = DockStyle.Top;

            // Set properties
            foreach (KeyValuePair<string, string> pair in element.CustomProperties)
            {
                // Every custom property must be accepted by SetProperty; one unsupported key
                // aborts building the form.
                if (!layoutControl.SetProperty(pair.Key, pair.Value))
                    throw new Exception(layoutControl.GetType().Name + " doesn't support property \"" + pair.Key);
            }

            // Attach after setting all the properties, otherwise they'd be overridden 
            // by the ui content combined with the first property
            layoutControl.ValueChanged += OnValueChanged;
            layoutControls.Add(layoutControl);

            // Help text
            if (!string.IsNullOrEmpty(element.Text))
                control.SetToolTip(tooltip, GetLocalizedString(element.Text, null));

            // Spacer
            margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Padding);

            // Label
            string str = GetLocalizedString(element.GetProperty<string>(LayoutElement.PropertyId.Label), element.GetProperty<string>(LayoutElement.PropertyId.FieldName));
            LayoutElement.Position labelPosition = element.GetProperty<LayoutElement.Position>(LayoutElement.PropertyId.LabelPosition);

            // The localized label, with an empty "[[]]" resolved through the field name, is
            // offered to the control as Text whether or not it draws its own label.
            layoutControl.SetProperty("Text", str);

            // Controls that draw their own label receive the position as a string and fill the
            // single cell. Otherwise a separate Label is placed beside, above or below the
            // control.
            if (layoutControl.HasLabel)
            {
                layoutControl.SetProperty(LayoutElement.PropertyId.LabelPosition.ToString(), labelPosition.ToString());
                newControl.Controls.Add(control, 0, 0);
            }

            // Label outside of control
            else
            {
                // Create label
                Label labelControl = new Label();
                labelControl.Text       = str;
                labelControl.AutoSize   = true;
                labelControl.Dock       = DockStyle.Fill;
                labelControl.TextAlign  = ContentAlignment.MiddleLeft;
                labelControl.Margin     = Padding.Empty;
                Label label = labelControl;

                // Create control
                if (labelPosition == LayoutElement.Position.Left || labelPosition == LayoutElement.Position.Right)
                {
                    // Add another column
                    newControl.ColumnCount++;
                    // The first column has no style yet, so this AutoSize style becomes index 0.
                    // For Left, the 100% style is appended, giving label (auto) at column 0 and
                    // control (fill) at column 1. For Right, it is inserted at index 0, giving
                    // control at 0 and label at 1.
                    newControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

                    ColumnStyle columnStyle = new ColumnStyle(SizeType.Percent, 100f);

                    if (labelPosition == LayoutElement.Position.Left)
                    {
                        newControl.ColumnStyles.Add(columnStyle);
                        newControl.Controls.Add(label);
                        newControl.Controls.Add(control, 1, 0);
                    }
                    else
                    {
                        newControl.ColumnStyles.Insert(0, columnStyle);
                        newControl.Controls.Add(control);
                        newControl.Controls.Add(label, 1, 0);
                    }
                }
                else
                {
                    // Add another row
                    newControl.RowCount++;
                    // Any position other than Left or Right stacks vertically: Top puts the label
                    // in row 0 and the control in row 1, and every other value puts the control
                    // first.
                    newControl.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                    newControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

                    if (labelPosition == LayoutElement.Position.Top)
                    {
                        newControl.Controls.Add(label);
                        newControl.Controls.Add(control, 0, 1);
                    }
                    else
                    {
                        newControl.Controls.Add(control);
                        newControl.Controls.Add(label, 0, 1);
                    }
                }
            }

            return newControl;
        }

        Control CreateGroupBox(LayoutElement element)
        {
            // Single row that grows by columns, so the group's children sit side by side, each in
            // its own nested table.
            TableLayoutPanel tableLayout = new TableLayoutPanel();
            tableLayout.RowCount = 1;
            tableLayout.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            tableLayout.Dock = DockStyle.Top;
            tableLayout.AutoSize = true;
            tableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayout.Margin = Padding.Empty;
            TableLayoutPanel panel = tableLayout;

            // If no text is supplied, we use a padding only TableLayout, otherwise create a GroupBox
            string str = element.GetProperty<string>(LayoutElement.PropertyId.Label);
            Control control;
            // Without a label the bare table is returned; with one, it is wrapped in a GroupBox
            // captioned with the localized label. In both cases margin goes on the outer control
            // and padding on the inner table.
            if (string.IsNullOrEmpty(str))
                control = panel;

            else
            {
                GroupBox box = new GroupBox();
                box.Text = GetLocalizedString(str, null);
                box.Dock = DockStyle.Top;
                box.AutoSize = true;
                box.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                control = box;
                control.Controls.Add(panel);
            }

            // Margin
            LayoutElement.Margins margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Margin);
            control.Margin = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);

            // Padding
            margins = element.GetProperty<LayoutElement.Margins>(LayoutElement.PropertyId.Padding);
            panel.Padding = new Padding(margins.Left, margins.Top, margins.Right, margins.Bottom);

            // Create child elements
            for (int index = 0; index < element.Children.Count; index++)
            {
                LayoutElement child = element.Children[index];

                ColumnStyle cs;
                // FixedWidth gives an absolute column in pixels; otherwise PercentWidth applies,
                // with a negative value meaning auto size. Example: widths 30 and 70 split the row
                // 30%/70%, while -1 sizes the column to its content.
                if (child.Properties.ContainsKey(LayoutElement.PropertyId.FixedWidth))
                    cs = new ColumnStyle(SizeType.Absolute, (int)child.Properties[LayoutElement.PropertyId.FixedWidth]);

                else
                {
                    int percent = child.GetProperty<int>(LayoutElement.PropertyId.PercentWidth);
                    cs = ((percent < 0) ? new ColumnStyle(SizeType.AutoSize, 0) : new ColumnStyle(SizeType.Percent, percent));
                }

                panel.Controls.Add(CreateTable(child));
                panel.ColumnStyles.Add(cs);
            }

            return control;
        }

        #endregion

        void OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            LayoutControl layoutControl = (LayoutControl)sender;
            // Only the sending control is revalidated, but HasErrors is recomputed over all
            // controls.
            layoutControl.ValidateControl();

            UpdateStatus();

            // If the control has an external, we have to update it
            string field = layoutControl.Tag as string;
            // The new text goes into the external with the same field name. The field passed on in
            // the form event is null when Tag holds no string.
            if (externals != null && !string.IsNullOrEmpty(field))
            {
                SchemaExternals.External external = externals.Find(field);
                if (external != null)
                    external.Value = e.NewValue;
            }

            // Fire event
            if (ValueChanged != null)
                ValueChanged(this, new FormValueChangedEventArgs(e, field));
        }

        // Empty but required string isn't allowed
        static bool ValidateEmpty(ILayoutControl c)
        {
            // Counts any non-null ErrorText, not only the empty case, since subclasses may
            // override ErrorText.
            return  c.ErrorText != null;
        }
    }
}
