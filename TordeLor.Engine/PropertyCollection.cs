/*
 * Holds the properties of one parent object and creates each one the first time it is read. The
 * part of the name before "(" selects the metadata, so "Items(2)" and "Items(3)" are separate
 * objects that share the metadata of "Items". A new property gets the External bit from its
 * parent. The setter keeps a readable property's stored value up to date and then calls the type's
 * set handler.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using TordeLor.Common;

namespace TordeLor.Engine
{
	/// <summary>
	/// Implementa la collezione delle proprietà di un oggetto.
	/// </summary>
	public class PropertyCollection : KeyedCollection<string, BaseObject>
	{
		#region Dati

		/// <summary>
		/// Proprietario delle proprietà.
		/// </summary>
		private BaseObject objParent;

		#endregion

		#region Indicizzatore

		/// <summary>
		/// Restituisce o imposta una proprietà esistente o nuova.
		/// </summary>
		public new BaseObject this[string key]
		{
			get
			{
				// Any failure here, such as an unregistered type or key, returns null instead of
				// throwing. ObjectManager.Register relies on that null to end a path.
				if (!Contains(key))
				{
					string typeKey = GetTypeKeyFromKey(key);

					try
					{
						PropertyMetadata meta = PropertyMetadata.FindBy(objParent.GetType(), typeKey);
						BaseObject obj = BaseObject.Create(meta.Type, key, typeKey, objParent);
						if ((meta.Flags & PropertyFlags.HasInitializer) != 0)
							meta.Initializer(obj);
						// Only the External bit is inherited; no other flags are copied.
						obj.Flags |= objParent.Flags & ObjectFlags.External;

						this.Add(obj);
					}
					catch
					{
						return null;
					}
				}

				return base[key];
			}
			set
			{
				// This lookup is not guarded, so an unknown key throws here.
				PropertyMetadata meta = PropertyMetadata.FindBy(objParent.GetType(), GetTypeKeyFromKey(key));

				// Imposta il valore della proprietà.
				if ((meta.Flags & PropertyFlags.CanRead) != 0)
				{
					// The read through the indexer creates the property if it is missing, so the
					// stored copy exists before the handler runs.
					BaseObject obj = this[key];
					obj.Native = value.Native;
				}
				meta.SetHandler(objParent, value);
			}
		}

		#endregion

		#region Metodi

		/// <summary>
		/// Crea una collezione di proprietà.
		/// </summary>
		/// <param name="parent">L'oggetto parent.</param>
		public PropertyCollection(BaseObject parent)
		{
			objParent = parent;
		}

		/// <summary>
		/// Looks up a property without creating it.
		/// </summary>
		internal BaseObject _Find(string key)
		{
			if (!Contains(key))
				return null;

			return base[key];
		}

		/// <summary>
		/// Restituisce la chiave di tipo data una chiave.
		/// </summary>
		/// <param name="key">chiave.</param>
		/// <returns>chiave di tipo.</returns>
		private static string GetTypeKeyFromKey(string key)
		{
			// "Items(2)" gives "Items", and a key with no parenthesis is returned whole.
			int idxOpen = key.IndexOf('(');
			if (idxOpen >= 0)
				return key.Substring(0, idxOpen);
			else
				return key;
		}

		#region IKeyedCollection Impl.

		protected override string GetKeyForItem(BaseObject item)
		{
			return item.Name;
		}

		#endregion

		#endregion
	}
}
