/*
 * Keeps a set of named objects, keyed by each object's Name, and for each one the list of
 * references currently resolved to it. Register(BaseObject) adds or replaces an entry.
 * Register(Reference) resolves a reference by walking its path through property collections and
 * binding any parameters, then records it on the target item; Unregister detaches it again.
 * XmlData flattens the set into name, encoded type, list and external markers, and rebuilds it
 * with fresh objects through EncodeType and DecodeType. Initialize walks the entries to clear or
 * rebuild their native values.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TordeLor.Common;
using System.ComponentModel;

namespace TordeLor.Engine
{
	/// <summary>
	/// Implementa un insieme di oggetti denominati e con eventuale nome automatico.
	/// </summary>
	/// <remarks>
	/// Per poter essere serializzabile, ogni oggetto all'interno di ObjectManager viene accompagnato da un 
	/// insieme di riferimenti che specificano dove l'oggetto è utilizzato. Questo permette di collegare ogni
	/// oggetto ad una funzione che ne elenca le compatibilità e di verificare se un oggetto venga utilizzato o
	/// meno dentro un ReferenceProperty.
	/// </remarks>
	public class ObjectManager : KeyedCollection<string, ObjectManager.Item>,
		ISupportXmlData
	{
		#region Item

		/// <summary>
		/// Elemento contenuto in ObjectManager.
		/// </summary>
		public class Item
		{
			/// <summary>
			/// Oggetto contenuto in ObjectManager.
			/// </summary>
			public readonly BaseObject Object;

			/// <summary>
			/// Insieme di riferimenti all'oggetto.
			/// </summary>
			public readonly List<Reference> References = new List<Reference>();

			/// <summary>
			/// Crea un elemento.
			/// </summary>
			/// <param name="obj">
			/// Oggetto contenuto in ObjectManager.
			/// </param>
			public Item(BaseObject obj)
			{
				Object = obj;
			}

			private Item() { }
		}

		#endregion

		#region XmlData

		/// <summary>
		/// Dati serializzati di ObjectManager.
		/// </summary>
		[XmlType("ObjectManager")]
		public class XmlData : List<XmlData.Value>, IXmlData
		{
			/// <summary>
			/// One saved entry per item. Type holds the EncodeType string; for a ListObject it is
			/// the element type, with List set so that loading can rebuild the list type.
			/// </summary>
			public struct Value
			{
				[XmlAttribute]
				public string Name;
				/// <summary>
				/// With DefaultValue(false), XmlSerializer leaves the attribute out when it is
				/// false, so only list and external entries carry it.
				/// </summary>
				[DefaultValue(false)]
				[XmlAttribute]
				public bool List;
				[XmlAttribute]
				public string Type;
				[DefaultValue(false)]
				[XmlAttribute]
				public bool External;
			}

			#region Serializzazione

			/// <summary>
			/// Crea un'istanza.
			/// </summary>
			public static XmlData Serialize(ObjectManager manager)
			{
				XmlData data = new XmlData();
				// A null excluded object means every item is written.
				data.Serialize(manager, null);

				return data;
			}

			/// <summary>
			/// Crea un oggetto ObjectManager a partire dalla sua serializzazione.
			/// </summary>
			/// <returns>
			/// Un oggetto ObjectManager.
			/// </returns>
			public virtual object Deserialize()
			{
				// Loading always fills a new, empty manager.
				return Deserialize(new ObjectManager());
			}

			#endregion

			#region Metodi di supporto

			/// <summary>
			/// Serializza un ObjectManager.
			/// </summary>
			/// <param name="manager">
			/// Oggetto da serializzare.
			/// </param>
			protected void Serialize(ObjectManager manager, BaseObject excluded)
			{
				// Entries are appended in the manager's own order, and Deserialize adds them back
				// in that same order.
				foreach (Item item in manager)
				{
					// Reference comparison: the one object passed as excluded is left out.
					if (item.Object == excluded)
						continue;
					
					string name = item.Object.Name;
					Value value = new Value();

					Type type;
					// A list is saved by its element type, because ListObject.CreateType rebuilds
					// the concrete list type from it on load.
					if (item.Object is ListObject)
					{
						type = ((ListObject)item.Object).ItemType;
						value.List = true;
					}
					else
						type = item.Object.GetType();

					value.Name = name;
					value.Type = EncodeType(type);

					// External is the only flag bit that is saved; all other flags are lost.
					if ((item.Object.Flags & ObjectFlags.External) != 0)
						value.External = true;

					Add(value);
				}
			}

			/// <summary>
			/// Each object is created with no parent and starts with an empty References list. A
			/// duplicate name makes KeyedCollection.Add throw.
			/// </summary>
			protected ObjectManager Deserialize(ObjectManager manager)
			{
				foreach (Value value in this)
				{
					Type itemType = DecodeType(value.Type);
					Type type;

					if (value.List)
						type = ListObject.CreateType(itemType);
					else
						type = itemType;

					BaseObject obj = BaseObject.Create(type, value.Name, null, null);
					
					if (value.External)
						obj.Flags |= ObjectFlags.External;

					manager.Add(new Item(obj));
				}

				return manager;
			}

			#endregion
		}

		#endregion

		#region Metodi statici

		/// <summary>
		/// Types from BaseObject's own assembly are written by their bare Name, with no namespace.
		/// Other types get their component Id and a dot in front, so type Foo in component X
		/// becomes "X.Foo". This round trip works only when the Id contains no dot, because
		/// DecodeType splits at the first one.
		/// </summary>
		public static string EncodeType(Type type)
		{
			// A list type is its element type's name and "[]", since all list types share one
			// generic name.
			if (type.IsGenericType && typeof(ListObject).IsAssignableFrom(type))
				return EncodeType(type.GetGenericArguments()[0]) + "[]";
			if (type.Assembly == typeof(BaseObject).Assembly)
				return type.Name;
			else
				return ComponentInfo.FindBy(type.Assembly).Id + '.' + type.Name;
		}

		/// <summary>
		/// Only types already registered in PropertyMetadata's table can be found, since the search
		/// runs over that table.
		/// </summary>
		public static Type DecodeType(string type)
		{
			if (type.EndsWith("[]"))
				return ListObject.CreateType(DecodeType(type.Substring(0, type.Length - 2)));
			int sep = type.IndexOf('.');
			// A dot after the first character marks a component prefix. "X.Foo" looks up Foo in
			// component X's assembly; a name without a prefix is searched with a null assembly.
			if (sep > 0)
				return PropertyMetadata.FindBy(type.Substring(sep+1), ComponentInfo.FindBy(type.Substring(0, sep)).Assembly);
			else
				return PropertyMetadata.FindBy(type, null);
		}

		#endregion

		#region Metodi

		#region IKeyedCollection Impl.

		/// <summary>
		/// The object's Name is the key, so an object must not be renamed while it is in the
		/// collection.
		/// </summary>
		protected override string GetKeyForItem(Item item)
		{
			return item.Object.Name;
		} 

		#endregion

		#region Find

		/// <summary>
		/// KeyedCollection builds its lookup dictionary only on the first add, so an empty manager
		/// reports "not found" here instead of throwing.
		/// </summary>
		private bool Find(string id, out Item item)
		{
			if (Dictionary == null)
			{
				item = null;
				return false;
			}

			return Dictionary.TryGetValue(id, out item);
		}

		/// <summary>
		/// External objects are skipped unless processExternals is true, and the object named
		/// "this" is always skipped. clearNatives drops each native value; otherwise each object
		/// rebuilds its own with Initialize(false).
		/// </summary>
		public void Initialize(bool clearNatives, bool processExternals = false)
		{
			foreach (Item item in this)
			{
				if ((item.Object.Flags & ObjectFlags.External) != 0 && !processExternals)
					continue;

				if (item.Object.Name == "this")
					continue;

				if (clearNatives)
					item.Object.Native = null;
				else
					item.Object.Initialize(false);
			}
		}

		/// <summary>
		/// Restituisce un oggetto ObjectManager denominato.
		/// </summary>
		/// <param name="id">
		/// Nome dell'oggetto.
		/// </param>
		/// <returns>
		/// Un oggetto o null se non è stato trovato.
		/// </returns>
		public BaseObject Find(string id, ObjectFlags flags = (ObjectFlags)0)
		{
			Item item;
			if (Find(id, out item))
			{
				// Every bit in flags must be set on the object. The default of 0 matches any
				// object; an object that is found but lacks a flag is reported as null, the same
				// as a missing one.
				if ((item.Object.Flags & flags) == flags)
					return item.Object;
			}

			return null;
		}

		#endregion

		#region GetReferences

		/// <summary>
		/// Restituisce l'insieme dei riferimenti di un oggetto.
		/// </summary>
		/// <param name="id">
		/// Nome dell'oggetto.
		/// </param>
		/// <returns>
		/// null se l'oggetto non esiste, altrimenti l'insieme dei riferimenti.
		/// </returns>
		public List<Reference> GetReferences(string id)
		{
			Item item;

			if (!Find(id, out item))
				return null;

			// This is the item's own list, not a copy, so callers that change it change the
			// registry.
			return item.References;
		}

		#endregion

		#region Register / Remove

		/// <summary>
		/// Registra un oggetto BaseObject.
		/// </summary>
		/// <param name="obj">Oggetto da registrare.</param>
		public void Register(BaseObject obj)
		{
			// Removing by name first lets a second registration replace the earlier object instead
			// of throwing on the duplicate key. Its recorded references are dropped with it.
			Remove(obj.Name);
			Add(new Item(obj));
		}

		/// <summary>
		/// Registra un riferimento.
		/// </summary>
		/// <param name="reference">Riferimento.</param>
		/// <returns>True se il riferimento esiste ed è stato registrato, false altrimenti.</returns>
		public bool Register(Reference reference)
		{
			Item item;

			// For an unknown name the reference is left untouched, and its current IsRegistered is
			// returned.
			if (Find(reference.Name, out item))
			{
				BaseObject obj = item.Object;

				// The root object's parameters are cleared before each walk.
				obj.Parameters = null;
				if (reference.Path != null)
				{
					// Each step goes through the Properties indexer, which creates the property on
					// demand and returns null for an unknown key, and that null ends the walk. For
					// a path a.b, the result is root.Properties["a"].Properties["b"].
					BaseObject[] owners = new BaseObject[reference.Path.Length];
					for (int l = 0; l < reference.Path.Length && obj != null; ++l)
					{
						obj = obj.Properties[reference.Path[l].ToString()];
						if (obj != null)
						{
							owners[l] = obj;
							Reference.Parameter[] parameters = reference.Path[l].Parameters;
							if (parameters != null)
							{
								// The array size comes from the last parameter's Index, so the
								// parameters must be sorted by Index. Indices 0 and 2 give a
								// length of 3, and slot 1 stays null.
								obj.Parameters = new object[parameters[parameters.Length - 1].Index + 1];
								foreach (Reference.Parameter p in parameters)
								{
									if (p.Reference != null)
									{
										// A nested reference is stored as the Reference itself and
										// registered recursively. When that succeeds, the resolved
										// object records obj as one of its parameter owners, at
										// most once.
										obj.Parameters[p.Index] = p.Reference;
										obj.Flags |= ObjectFlags.HasReferenceParameter;

										if (p.Reference.Register())
										{
											if (p.Reference.Value.ParameterOwners == null)
												p.Reference.Value.ParameterOwners = new List<BaseObject>();

											if (!p.Reference.Value.ParameterOwners.Contains(obj))
												p.Reference.Value.ParameterOwners.Add(obj);
										}
										else
										{
											// A nested reference that fails, or a literal that
											// cannot be parsed, sets obj to null. This ends both
											// loops and makes the whole registration fail.
											obj = null;
											break;
										}
									}
									else if (p.Value != null)
									{
										// A literal is parsed through a temporary object of the
										// parameter's Type, and only its Native value is kept.
										BaseObject newObj = BaseObject.Create(p.Type, null, null, null);
										if (newObj.TryParse(p.Value))
											obj.Parameters[p.Index] = newObj.Native;
										else
										{
											obj = null;
											break;
										}
									}
								}

								// Rollback: nested references registered so far are unregistered
								// in order, stopping at the first one that is not registered.
								if (obj == null)
								{
									foreach (Reference.Parameter p in parameters)
									{
										if (p.Reference != null)
										{
											if (!p.Reference.IsRegistered)
												break;

											p.Reference.Unregister();
										}
									}
								}
							}
						}
						if (obj == null)
							RollbackSteps(reference, owners, l);
					}
				}
				// Only a full success records the reference, with no duplicate check. Value
				// becomes the last object on the path, or the root object when there is no path.
				if (obj != null)
				{
					item.References.Add(reference);
					reference.Value = obj;
					reference.IsRegistered = true;
				}
			}

			return reference.IsRegistered;
		}

		/// <summary>
		/// Unregisters the nested references of the first count path steps and removes each
		/// step's object from their parameter owners.
		/// </summary>
		private static void RollbackSteps(Reference reference, BaseObject[] owners, int count)
		{
			for (int s = 0; s < count; ++s)
			{
				Reference.Parameter[] parameters = reference.Path[s].Parameters;
				if (parameters == null)
					continue;

				foreach (Reference.Parameter p in parameters)
				{
					if (p.Reference != null && p.Reference.IsRegistered)
					{
						if (p.Reference.Value != null && p.Reference.Value.ParameterOwners != null)
							p.Reference.Value.ParameterOwners.Remove(owners[s]);

						p.Reference.Unregister();
					}
				}
			}
		}

		/// <summary>
		/// Rimuove un riferimento a questo insieme di oggetti.
		/// </summary>
		/// <param name="reference">Riferimento da rimuovere.</param>
		/// <returns>True se il riferimento è stato rimosso.</returns>
		/// <remarks>
		/// Il riferimento deve essere già stato effettivamente registrato.
		/// </remarks>
		public bool Unregister(Reference reference)
		{
			Item item;

			// For an unknown name nothing changes, and the result is true only if the reference
			// was already unregistered.
			if (Find(reference.Name, out item))
			{
				item.References.Remove(reference);

				reference.Value = null;
				reference.IsRegistered = false;
			}

			return !reference.IsRegistered;
		}

		#endregion

		#region ISupportXmlData

		/// <summary>
		/// Serializza un ObjectManager.
		/// </summary>
		/// <returns>XMLData che contiene la serializzazione.</returns>
		public virtual IXmlData Serialize()
		{
			// Same as XmlData.Serialize(this): every item is written, with no exclusion.
			return ObjectManager.XmlData.Serialize(this);
		}

		#endregion

		#endregion
	}
}
