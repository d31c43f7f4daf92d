using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Structure that represent One-Off entry identifier parsed from generic Outlook entry identifier.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	public struct OneOffEntryIdInfo
	{
	}
}
