/*
 * Declares two empty public classes that carry no members or behaviour.
 */
namespace TordeLor.Component.Outlook.Native
{
	public class PlaceholderClass
	{
	}

	public class EntryUtils
	{
	}
}
