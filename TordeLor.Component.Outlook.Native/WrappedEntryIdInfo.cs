using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Structure that represent Wrapped entry identifier object.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	public struct WrappedEntryIdInfo
	{
	}
}
