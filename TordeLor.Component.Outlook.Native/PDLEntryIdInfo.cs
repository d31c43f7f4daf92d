using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Structure that represent Personal Distribution list object inside one-off entry container.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	public struct PDLEntryIdInfo
	{
	}
}
