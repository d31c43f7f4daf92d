using System.Globalization;

/// <summary>
/// Stand-in for the code's hidden-string lookup. The real one decodes a string that the product
/// keeps hidden; this one decodes nothing and returns the id as invariant decimal text.
/// </summary>
internal static class StringStore
{
	internal static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);

	internal static string Get(int id) => GetString(id);
}
