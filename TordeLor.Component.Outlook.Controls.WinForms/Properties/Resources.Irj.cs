namespace TordeLor.Component.Outlook.Controls.WinForms.Properties {

    /// <summary>
    ///   The priority folders dialog's texts (SelectFoldersPriorityForm).
    /// </summary>
    internal partial class Resources {

        internal static string LocRoot() => ResourceManager.GetString("LocRoot", resourceCulture);

        internal static string LocTipAddFolderToPriorityList() => ResourceManager.GetString("LocTipAddFolderToPriorityList", resourceCulture);

        internal static string LocTipRemoveFolderFromPriorityList() => ResourceManager.GetString("LocTipRemoveFolderFromPriorityList", resourceCulture);
    }
}
