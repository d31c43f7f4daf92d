/*
 * Defines four change kinds for items: changed, added, deleted and moved.
 */
namespace TordeLor.Controls.WinForms
{
	public enum ItemsChangedType
	{
		
		Changed,
		
		Added,
		
		Deleted,
		
		Moved
	}
}
