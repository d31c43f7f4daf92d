/*
 * The list type of each object type: ListObject.CreateType(typeof(T)) gives TypedList<T>, whose
 * items are read through objects of T.
 */
using System;

namespace TordeLor.Engine
{
	public abstract partial class ListObject
	{
		protected ListObject(Type itemType)
		{
			ItemType = itemType;
		}

		/// <summary>
		/// The items' text, one per line.
		/// </summary>
		public override string ToString()
		{
			System.Collections.IList list = (System.Collections.IList)Native;
			BaseObject item = BaseObject.Create(ItemType, null, null, null);
			string[] items = new string[list.Count];
			for (int i = 0; i < items.Length; i++)
			{
				item.Native = list[i];
				items[i] = item.ToString();
			}
			return string.Join(Environment.NewLine, items);
		}
	}

	internal sealed class TypedList<T> : ListObject
		where T : BaseObject
	{
		public TypedList() : base(typeof(T))
		{
		}
	}
}
