namespace TordeLor.Controls.WinForms.Common
{
	/// <summary>
	/// How a list of categories is written in one string: the names separated by semicolons.
	/// </summary>
	internal static class CategoryListControl
	{
		public const char Separator = ';';
	}
}
