/*
 * Keeps block groups in insertion order while indexing them by their Guid Id, so a group can be
 * found by key or replaced in place. Update relies on the null-tolerant TryGetValue to choose
 * between replacing and appending.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Engine
{
	/// <summary>
	/// Provides a collection that provides fast access to a <see cref="BlockGroup"/>.
	/// </summary>
	public class BlockGroupCollection : KeyedCollection<Guid, BlockGroup>
	{
		/// <summary>
		/// Attempts to locate a <see cref="BlockGroup"/> with a specified <see cref="Guid"/>.
		/// </summary>
		/// <param name="id">The identifier for the <see cref="BlockGroup"/> that should be located.</param>
		/// <param name="group">Returns the <see cref="BlockGroup"/> that was identified by the Guid; null if the <see cref="BlockGroupCollection"/> doesn't contain such a group.</param>
		/// <returns>Returns true if the group was successfully located; false if it wasn't contained in the collection</returns>
		public new bool TryGetValue(Guid id, out BlockGroup group)
		{
			// KeyedCollection leaves Dictionary null until an item is added, so an empty
			// collection falls through to the false result.
			if (Dictionary != null)
				return Dictionary.TryGetValue(id, out group);

			group = null;
			return false;
		}

		/// <summary>
		/// Updates an existing block-group instance or adds a new one to the group collection.
		/// </summary>
		/// <param name="group">The group instance that should be added or updated.</param>
		public void Update(BlockGroup group)
		{
			BlockGroup oldGroup;
			// Replacing at the old index keeps the group's position; a group with an unknown Id is
			// appended instead.
			if (TryGetValue(group.Id, out oldGroup))
				this[IndexOf(oldGroup)] = group;
			else
				Add(group);
		}

		/// <inheritdoc/>
		protected override Guid GetKeyForItem(BlockGroup item)
		{
			return item.Id;
		}
	}
}
