/*
 * Carries the kind of change and the affected item strings, both fixed at construction.
 */
using System;

namespace TordeLor.Controls.WinForms
{
	public class ItemsChangedEventArgs : EventArgs
	{
		public readonly ItemsChangedType ChangeType;

		public readonly string[] Items;

		public ItemsChangedEventArgs(ItemsChangedType changeType, string[] items)
		{
			ChangeType = changeType;
			Items = items;
		}
	}
}
