/*
 * Base WinForms control for a single layout field. It keeps the field's text in Value, hands
 * parsing and conversion to a BaseObject, and reports problems by drawing a dotted red border. A
 * hosting form sets LayoutForm, subscribes to ValueChanged and calls UpdateValue or
 * ValidateControl. ValidateControl reads ErrorText, which combines AllowEmpty with the overridable
 * IsEmpty, and the BorderColor setter repaints so OnPaint shows or hides the border. Subclasses
 * push converted data through Native, which rewrites Value from the BaseObject and raises
 * ValueChanged only when the text differs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using TordeLor.Common.UI;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
    public class LayoutControl : UserControl, ILayoutControl
    {
        /// <summary>
        /// Transparent means no border; any other colour gets a 2-pixel dotted frame in OnPaint.
        /// </summary>
        Color               borderColor;
        IContainer          components;
        bool                allowEmpty;
        ILayoutForm         layoutForm;
        string              value;
        BaseObject          baseObject;
        /// <summary>
        /// Backing delegate for ValueChanged, kept as a field so the Native setter can invoke it
        /// directly.
        /// </summary>
        EventHandler<ValueChangedEventArgs> valueChanged;

        public LayoutControl(BaseObject baseObject)
        {
            InitializeComponent();
            DoubleBuffered = true;
            borderColor = Color.Transparent;

            this.baseObject = baseObject;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LayoutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "LayoutControl";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(200, 24);
            this.ResumeLayout(false);
        }

        #endregion

        #region ILayoutControl impelemntation

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add     { valueChanged += value; }
            remove  { valueChanged -= value; }
        }

        #region Browsable Properties

        [Category("Appearance"),
         DefaultValue(typeof(Color), "Transparent")]
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        [Category("Behaviour"),
         DefaultValue(false)]
        public virtual bool AllowEmpty
        {
            get { return allowEmpty; }
            set { allowEmpty = value; }
        }

        [Browsable(false)]
        public ILayoutForm LayoutForm
        {
            get{ return layoutForm; }
            set{ layoutForm = value; }
        }
        #endregion

        [Browsable(false)]
        public string Value 
        {
            get { return value; }
            // Without a BaseObject the assignment is dropped and Value keeps its previous text.
            // Otherwise the text goes to TryParse and is stored as given. Setting Value never
            // raises ValueChanged.
            set
            {
                if (baseObject != null)
                {
                    baseObject.TryParse(value);
                    this.value = value;
                }
            }
        }
    
        [Browsable(false)]
        public virtual bool HasLabel
        { 
            get { return false; }
        }

        [Browsable(false)]
        public virtual string ErrorText
        {
            // Non-null only when empty input is forbidden and IsEmpty is true. With the base
            // IsEmpty, which is always true, AllowEmpty false means a permanent error until a
            // subclass overrides IsEmpty.
            get { return !AllowEmpty && IsEmpty ? Resources2.Empty : null; }
        }

        protected object Native
        {
            get { return baseObject.Native; }
            set
            {
                baseObject.Native = value;

                // If the typeconversion invalidated the input, notify the 
                // user by sending a ValueChanged event with the corrected 
                // content
                string oldValue = Value;
                // Reading back through ToString shows the text the conversion kept. For example,
                // old text "abc" converted to a value printing "0" fires ValueChanged("abc", "0");
                // equal strings fire nothing.
                Value = baseObject.ToString();

                if (valueChanged != null && oldValue != Value)
                    valueChanged(this, new ValueChangedEventArgs(oldValue, Value));
            }
        }

        protected virtual bool IsEmpty
        {
            get { return true; }
        }

        public virtual void SetToolTip(ToolTip toolTip, string text)
        {
            toolTip.SetToolTip(this, text);
        }

        public virtual void UpdateValue()
        {
            ValidateControl();
        }

        public void ValidateControl()
        {
            // Assigning BorderColor invalidates the control, so the red border appears or vanishes
            // on the next paint.
            BorderColor = ErrorText != null ? Color.Red : Color.Transparent;
        }

        public virtual bool SetProperty(string id, string value)
        {
            return false;
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (borderColor != Color.Transparent)
                ControlPaint.DrawBorder(e.Graphics, 
                        this.ClientRectangle, 
                        borderColor, 2, ButtonBorderStyle.Dotted,
                        borderColor, 2, ButtonBorderStyle.Dotted, 
                        borderColor, 2, ButtonBorderStyle.Dotted, 
                        borderColor, 2, ButtonBorderStyle.Dotted);
        }

        protected T GetInternalProperty<T>(object obj)
        {
            // Reads per-object data the form keeps outside the control; a missing key yields
            // default(T). LayoutForm must be set before calling.
            return (LayoutForm.InternalProperties.ContainsKey(obj)) ? (T)LayoutForm.InternalProperties[obj] : default(T);
        }
    }
}
