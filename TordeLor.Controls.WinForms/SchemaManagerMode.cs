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
        SelectOne = 2,

        /// <summary>
        /// Picks the favorite schemas of a menu (as <see cref="Favorites"/>).
        /// </summary>
        Select = Favorites,

        /// <summary>
        /// Picks the one schema to run (as <see cref="SelectOne"/>).
        /// </summary>
        Run = SelectOne,

        /// <summary>
        /// Picks the schemas to add (as <see cref="Favorites"/>).
        /// </summary>
        Add = Favorites
    }
}
