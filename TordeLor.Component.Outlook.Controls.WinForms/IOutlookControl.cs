/*
 * Contract for Outlook property controls that are given an Outlook logon session to work with.
 */
using System.Windows.Forms;
using TordeLor.Common.UI;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    public interface IOutlookControl : IComponentPropertiesControl
    {
        /// <summary>
        /// Session the control uses to list profiles, test the connection and resolve stored
        /// selections into items.
        /// </summary>
        IOutlookLogon Logon { get; set; }
    }
}
