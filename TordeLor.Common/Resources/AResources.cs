using System;
using System.Globalization;
using System.Resources;

namespace TordeLor.Common.Resources
{
	/// <summary>
	/// The product's own strings, looked up by id in the embedded AResources table.
	/// </summary>
	public static class AResources
	{
		public enum Id
		{
			ProductName
		}

		internal static readonly ResourceManager ResourceManager = new ResourceManager("TordeLor.Common.Resources.AResources", typeof(AResources).Assembly);
	}

	public static class Utils
	{
		public static String GetString(AResources.Id id)
		{
			return AResources.ResourceManager.GetString(id.ToString(), CultureInfo.CurrentUICulture);
		}
	}
}
