namespace TordeLor.Controls.WinForms
{
	/// <summary>
    /// Defines the operational mode of the SchemaManager control.
    /// </summary>
    public enum SchemaManagerMode
    {
        /// <summary>
        /// Allows normal operation. All operational controls are available.
        /// </summary>
        Manager = 0,

        /// <summary>
        /// Allows managing favorites. The "Select Favorites" button is replaced with a "Use Favorites" button,
        /// and all dependent columns are disabled until the button is pressed. 
        /// </summary>
        Favorites = 1,

        /// <summary>
        /// Allows selecting a single schema. The mechanism for selecting is completely up to the host
        /// application. The "Select Favorites" button is replaced with a "Use Schema" button,
        /// and the drag-n-drop behaviors are disabled.
        /// </summary>
        SelectOne = 2
    }
}
