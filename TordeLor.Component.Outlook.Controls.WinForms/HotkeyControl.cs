/*
 * A text box that captures a key combination instead of typed text: key presses are stored as
 * Hotkey and HotkeyModifiers, and the shown text is set only through base.Text in UpdateText,
 * since the public Text, Multiline and ContextMenu setters discard their values. Keys typed by the
 * user go through UpdateText(false), which may add Ctrl+Alt or Shift+Alt, or refuse the
 * combination, using two sorted key lists built once in the static constructor. Values set through
 * the properties skip those rules. Delete and Backspace clear the value, and Shift+Insert is
 * swallowed so nothing is pasted.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    /// <summary>
    /// User control for editing hotkeys.
    /// </summary>
    public class HotkeyControl : TextBox
    {
        #region Private data members

        /// <summary>
        /// Keys accepted as a main key; kept sorted so UpdateText can use BinarySearch on it.
        /// </summary>
        private readonly static List<Keys> validKeys;
        /// <summary>
        /// The digit keys D0 to D9, which get Shift+Alt instead of Ctrl+Alt and are refused when
        /// typed with Ctrl+Alt.
        /// </summary>
        private readonly static List<Keys> validKeysWithAlt;
        private Keys hotKeyValue;
        private Keys hotKeyModifierValue;

        #endregion

        #region CLR functions

        /// <summary>
        /// Construct a static instance of HotkeyControl class.
        /// </summary>
        static HotkeyControl()
        {
            validKeys = new List<Keys>();
            validKeysWithAlt = new List<Keys>();
            // These loops step through the underlying integer values, so each range also takes in
            // any values lying between its two ends.
            for (Keys key = Keys.D0; key <= Keys.Z; key++)
            {
                validKeys.Add(key);
            }
            for (Keys key = Keys.NumPad0; key <= Keys.NumPad9; key++)
            {
                validKeys.Add(key);
            }
            for (Keys key = Keys.OemSemicolon; key <= Keys.OemBackslash; key++)
            {
                validKeys.Add(key);
            }
            for (Keys key = Keys.Space; key <= Keys.Home; key++)
            {
                validKeys.Add(key);
            }
            validKeys.AddRange(new Keys[]{
                Keys.Insert, Keys.Help,
                Keys.Multiply, Keys.Add, Keys.Subtract, Keys.Divide, Keys.Decimal, Keys.Return, Keys.Escape, Keys.NumLock, Keys.Scroll, Keys.Pause});
            for (Keys key = Keys.D0; key <= Keys.D9; key++)
            {
                validKeysWithAlt.Add(key);
            }
            // BinarySearch on List<T> needs a sorted list, and the ranges above were added out of
            // order, e.g. NumPad0 after Z and Space after the Oem keys.
            validKeys.Sort();
            validKeysWithAlt.Sort();
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets or sets the context menu. This operation is not supported.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether the control is multiline. This operation is not supported.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Multiline
        {
            get
            {
                return base.Multiline;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this control. This operation is not supported.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            // Assignments are discarded; the shown text comes only from UpdateText.
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets hotkey.
        /// </summary>
        [System.ComponentModel.DefaultValue(Keys.None)]
        public Keys Hotkey
        {
            get
            {
                return hotKeyValue;
            }
            set
            {
                // Property setters pass true so the value is shown as given, without the defaults
                // and refusals applied to typed keys.
                hotKeyValue = value;
                UpdateText(true);
            }
        }

        /// <summary>
        /// Gets or sets hotkey modifier.
        /// </summary>
        [System.ComponentModel.DefaultValue(Keys.None)]
        public Keys HotkeyModifiers
        {
            get
            {
                return hotKeyModifierValue;
            }
            set
            {
                hotKeyModifierValue = value;
                UpdateText(true);
            }
        }
        #endregion

        /// <summary>
        /// Resets hotkeys.
        /// </summary>
        public void Reset()
        {
            hotKeyValue = Keys.None;
            hotKeyModifierValue = Keys.None;
            // With hotKeyValue None, UpdateText shows the placeholder text.
            UpdateText(false);
        }

        #region Internal functions

        /// <summary>
        /// Processes a command key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key handled, so the TextBox itself never deletes or pastes;
            // Shift+Insert is consumed with no other effect.
            if (keyData == Keys.Delete || keyData == (Keys.Control | Keys.Delete))
            {
                Reset();
                return true;
            }
            if (keyData == (Keys.Shift | Keys.Insert))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Handles key events.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                Reset();
            }
            else
            {
                // Every other key, including a lone Shift or Control, is stored with the modifiers
                // held at that moment, so each press replaces the stored value.
                hotKeyModifierValue = e.Modifiers;
                hotKeyValue = e.KeyCode;
                UpdateText(false);
            }
            // SuppressKeyPress keeps the character from being typed into the box.
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Handles key up.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // A modifier pressed alone leaves hotKeyValue cleared by UpdateText; once all keys are
            // released the box returns to the placeholder.
            if (hotKeyValue == Keys.None && Control.ModifierKeys == Keys.None)
            {
                Reset();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Updates shortcut text.
        /// </summary>
        private void UpdateText(bool fromProperty)
        {
            // Windows keys are never accepted as the main key; they show the placeholder and leave
            // the stored values as they are.
            if (hotKeyValue == Keys.None || hotKeyValue == Keys.LWin || hotKeyValue == Keys.RWin)
            {
                base.Text = Resources2.TextResource61;
                return;
            }

            if (!fromProperty)
            {
                // Example: pressing A alone makes the modifiers Control | Alt and shows "Control,
                // Alt + A"; pressing 5 alone gives Shift | Alt and "Shift, Alt + D5"; Shift+A is
                // refused, so the key is cleared and the text shows "Shift + " followed by a
                // resource message. Keys outside validKeys, such as F5, keep their modifiers as
                // typed.
                if (hotKeyModifierValue == Keys.Shift || hotKeyModifierValue == Keys.None)
                {
                    if (validKeys.BinarySearch(hotKeyValue) >= 0)
                    {
                        if (hotKeyModifierValue != Keys.None)
                        {
                            hotKeyValue = Keys.None;
                            base.Text = hotKeyModifierValue.ToString() + " + " + Resources2.TextResource45;
                            return;
                        }
                        else if (validKeysWithAlt.BinarySearch(hotKeyValue) >= 0)
                        {
                            hotKeyModifierValue = (Keys.Shift | Keys.Alt);
                        }
                        else
                        {
                            hotKeyModifierValue = (Keys.Control | Keys.Alt);
                        }
                    }
                }

                // Reached both for a typed Ctrl+Alt and for one added just above; digits typed
                // alone were given Shift+Alt above and so do not reach this refusal.
                if (hotKeyModifierValue == (Keys.Control | Keys.Alt))
                {
                    if (validKeysWithAlt.BinarySearch(hotKeyValue) >= 0)
                    {
                        hotKeyValue = Keys.None;
                        base.Text = hotKeyModifierValue.ToString() + " + " + Resources2.TextResource45;
                        return;
                    }
                }
            }

            if (hotKeyModifierValue != Keys.None)
            {
                // When the pressed key is itself a modifier key, only the modifier is kept and the
                // key is cleared, which lets OnKeyUp reset once everything is released.
                if (hotKeyValue == Keys.Menu || hotKeyValue == Keys.ShiftKey || hotKeyValue == Keys.ControlKey)
                {
                    hotKeyValue = Keys.None;
                }
                // Keys is a flags enum, so combined modifiers print as, for example, "Control,
                // Alt".
                base.Text = hotKeyModifierValue.ToString() + " + " + hotKeyValue.ToString();
            }
            else
            {
                base.Text = hotKeyValue == Keys.None ? Resources2.TextResource61 : hotKeyValue.ToString();
            }
            // Moves the caret to the end of the text; the early returns above skip this step.
            Select(this.Text.Length, 0);
        }

        #endregion
    }
}
