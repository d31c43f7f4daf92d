/*
 * Multi-select version of the address book picker, where Native holds a string listing several
 * items. GetFolderObjects parses that string into COM items tracked by a ComCleaner, and
 * SetFolderDescitpion turns the list into one summary for the read-only text box. The button
 * handler opens a multi-select dialog and stores its result back as a string. Each call runs its
 * COM work inside one ComCleaner using block, and the lists are only used within that scope.
 */
namespace TordeLor.Component.Outlook.Controls.WinForms
{
	using System;
	using System.Windows.Forms;
	using System.Collections.Generic;

	using TordeLor.Common;
	using TordeLor.Controls.WinForms;
	using TordeLor.Controls.WinForms.Layout;
	using static TordeLor.Engine.Component.Outlook.StaticLoaders;
	using TordeLor.Engine.Component.Outlook;
	using TordeLor.Component.Outlook.Native;
	using TordeLor.Component.Outlook.Properties;

	public partial class AddressBooksControl : LayoutControl
    {
        /// <summary>
        /// The base is given a StringObject, which matches the string reads of Native in IsEmpty
        /// and GetFolderObjects.
        /// </summary>
        public AddressBooksControl()
            : base(new TordeLor.Engine.StringObject())
        {
            InitializeComponent();
        }

        #region Services

        #region ErrorText

        public override string ErrorText
        {
            get
            {
                // With AllowEmpty set, an empty selection is not an error. Otherwise text such as
                // " " trims to length 0 and yields the resource message.
                return (!this.AllowEmpty && this.textFolders.Text.Trim().Length == 0) ? Resources2.TextResource60 : base.ErrorText;
            }
        }

        #endregion

        #region IsEmpty

        protected override bool IsEmpty
        {
            get
            {
                // Null and "" both count as empty.
                return string.IsNullOrEmpty(this.Native as string);
            }
        }

        #endregion

        #region UpdateValue

        public override void UpdateValue()
        {
            using (ComCleaner lcoComTracker = new ComCleaner())
            {
                IList<IRJCheckItem> loData = this.GetFolderObjects(lcoComTracker);

                this.SetFolderDescitpion(loData);

                base.UpdateValue();
            }
        }

        #endregion

        #endregion

        #region Processing

        #region SetFolderDescritpion

        private void SetFolderDescitpion(IList<IRJCheckItem> psFolders)
        {
            string lsDescription = string.Empty;
            bool lbConnected = false;

            if (Manager.IsConnected)
            {
                if (psFolders != null)
                {
                    // These combined flags are passed to the helper to shape the description built
                    // from the list.
                    DescriptionMode loModes = DescriptionMode.Empty | DescriptionMode.Single | DescriptionMode.Storages;
                    
                    lsDescription = ComplexControlHelpers.GetFolderDescription(null, psFolders, loModes);
                }

                // A connection alone enables the button, even when the list is null and the text
                // stays empty.
                lbConnected = true;
            }

            this.buttonFolders.Enabled = lbConnected;
            this.textFolders.Text = lsDescription;
        }

        #endregion

        #region OnButtonFoldersClick

        private void OnButtonFoldersClick(object sender, EventArgs e)
        {
            using (ComCleaner lcoComTracker = new ComCleaner())
            {
                // Without a LayoutForm host the click does nothing, though the tracker scope is
                // still created and disposed.
                if (base.LayoutForm as LayoutForm != null)
                {
                    AddressBooksControlForm lcoForm = new AddressBooksControlForm(lcoComTracker);
                    lcoForm.MultiSelect = true;
                    lcoForm.Data = this.GetFolderObjects(lcoComTracker);

                    if (lcoForm.ShowDialog(this) == DialogResult.OK)
                    {
                        // The dialog result is wrapped in the same tracker, so its items share the
                        // scope of the initial list.
                        IList<IRJCheckItem> loData = lcoComTracker.Items<IRJCheckItem>(lcoForm.Result);

                        this.SetFolderDescitpion(loData);

                        this.Native = OutlookAddressConverter.CreateStringFromItems(loData);
                    }

                    // The form is disposed here, still inside the tracker scope, once its result
                    // has been read.
                    lcoForm.Dispose();
                }
            }
        }

        #endregion

        #region Folders

        #region GetFolderObjects

        private IList<IRJCheckItem> GetFolderObjects(ComCleaner comCleaner)
        {
            IList<IRJCheckItem> loData = null;

            if (Manager.IsConnected)
            {
                loData = comCleaner.Items<IRJCheckItem>(OutlookAddressConverter.CreateItemsFromString(this.Native as string, true));

                // Unlike the single-item control, a false result does not clear Native. It
                // rewrites the string from the list returned by Items, so later calls parse that
                // list.
                if (!ComplexControlHelpers.Cleanup(comCleaner, loData))
                {
                    this.Native = OutlookAddressConverter.CreateStringFromItems(loData);
                }
            }

            return (loData);
        }

        #endregion
        #endregion

        #endregion

        #region Overridden

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #endregion
    }
}
