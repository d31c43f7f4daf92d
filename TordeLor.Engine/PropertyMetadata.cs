/*
 * Builds and keeps a static table that maps each object type to its properties, keyed by a type
 * key. Initialize scans an assembly's exported, non-abstract BaseObject subclasses and registers
 * each type together with its list type. CreateTypes reads the public static string fields tagged
 * with PropertyMetadataAttribute; each field's value is the type key. Get, Set, Update and
 * Initialize handlers are bound to static methods found by name. The entry under the empty key
 * describes the type itself, with CreateNative as its getter. A type that has any static property
 * also gets one instance registered with RootContext.StaticManager.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	/// <summary>
	/// System Properties definition for output serialization.
	/// </summary>
	public class PropertyMetadata
	{
		#region Proprietà

		/// <summary>
		/// The type of object created for this property; when the List flag is set, it is already
		/// the list type.
		/// </summary>
		public readonly Type Type;

		public GetPropertyHandler GetHandler
		{
			get { return mHandlerGet; }
			set { mHandlerGet = value; }
		}
		public SetPropertyHandler SetHandler
		{
			get { return mHandlerSet; }
			set { mHandlerSet = value; }
		}
		public UpdatePropertyHandler UpdateHandler
		{
			get { return mUpdateHandler; }
			set { mUpdateHandler = value; }
		}
		public PropertyInitializer Initializer
		{
			get { return mInitializer; }
			set { mInitializer = value; }
		}
		public readonly PropertyFlags Flags;
		public readonly PropertyParameter[] Parameters;

		#endregion

		/// <summary>
		/// The key of the entry that describes the type itself; as a property it is a copy of the
		/// parent's native value.
		/// </summary>
		public const string PropertyNative = "";

		#region Dati

		private GetPropertyHandler mHandlerGet;
		private SetPropertyHandler mHandlerSet;
		private UpdatePropertyHandler mUpdateHandler;
		private PropertyInitializer mInitializer;

		/// <summary>
		/// Only CreateTypes creates instances.
		/// </summary>
		private PropertyMetadata(Type type, PropertyFlags flags = PropertyFlags.None, PropertyParameter[] parameters = null)
		{
			this.Type = type;
			this.Flags = flags;
			this.Parameters = parameters;
		}

		#endregion

		#region Metodi statici

		#region Initialize / Uninitialize assembly

		/// <summary>
		/// The outer key is a concrete type, generic list types included. Every registered type has
		/// an entry under the empty key.
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<string, PropertyMetadata>> dict = new Dictionary<Type, Dictionary<string, PropertyMetadata>>();

		public static ICollection<Type> Types
		{
			get { return dict.Keys; }
		}

		/// <summary>
		/// Inizializza la matrice di dictionary per le proprietà di tutti gli oggetti.
		/// </summary>
		public static void Initialize(Assembly assembly = null)
		{
			if (assembly == null) assembly = typeof(BaseObject).Assembly; // come Assembly.GetExecutingAssembly()

			foreach (Type type in assembly.GetExportedTypes())
			{
				if (type.IsAbstract || !type.IsSubclassOf(typeof(BaseObject)))
					continue;

				CreateTypes(type, type);
				// The list type is reflected against ListObject, so its handlers and CreateNative
				// come from ListObject and not from the element type.
				CreateTypes(ListObject.CreateType(type), typeof(ListObject));
			}
		}

		public static void Uninitialize(Assembly assembly)
		{
		}

		public static Dictionary<string, PropertyMetadata> GetProperties(Type type)
		{
			return dict[type];
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unregistered type or key; PropertyCollection's getter
		/// turns that into null.
		/// </summary>
		internal static PropertyMetadata FindBy(Type type, string typeKey)
		{
			return dict[type][typeKey];
		}

		internal static bool TryGetProperties(Type type, out Dictionary<string, PropertyMetadata> properties)
		{
			return dict.TryGetValue(type, out properties);
		}

		internal static Type FindBy(string typeName, System.Reflection.Assembly assembly)
		{
			// Searches only registered types, matching both the name and the assembly; a null
			// assembly stands for the engine's own.
			if (assembly == null) assembly = typeof(BaseObject).Assembly;
			return Utilities.Find<Type>(dict.Keys, delegate (Type t) { return t.Name == typeName && t.Assembly == assembly; });
		}

		private static void CreateTypes(Type type, Type reflected)
		{
			// Tabella delle proprietà.
			Type baseType = type;
			Type itemType = null;
			// For a generic list type, the fields come from its base type, and the element type is
			// kept as the default for attributes that give no Type.
			if (type.IsGenericType)
			{
				baseType = type.BaseType;
				itemType = type.GetGenericArguments()[0];
			}

			// FlattenHierarchy also returns public static fields declared in base classes, so
			// derived types inherit their parents' properties. A field qualifies only if it has
			// exactly one PropertyMetadataAttribute.
			MemberInfo[] meta = baseType.FindMembers(MemberTypes.Field, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, delegate (MemberInfo o, object obj) { return o.GetCustomAttributes(typeof(PropertyMetadataAttribute), false).Length == 1; }, null);

			Dictionary<string, PropertyMetadata> dict;
			// On a repeated call for the same type the existing table is reused. Existing keys
			// keep their metadata, and only their handlers are bound again.
			if (!PropertyMetadata.dict.TryGetValue(type, out dict))
			{
				dict = new Dictionary<string, PropertyMetadata>();
				dict.Add(string.Empty, new PropertyMetadata(type));
				PropertyMetadata.dict.Add(type, dict);
			}

			// Every reflected type must have a static CreateNative(BaseObject) somewhere in its
			// hierarchy; without it, GetMethod returns null and CreateDelegate throws.
			MethodInfo createNative = reflected.GetMethod("CreateNative", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, new Type[] { typeof(BaseObject) }, null);
			dict[string.Empty].GetHandler = (GetPropertyHandler)Delegate.CreateDelegate(typeof(GetPropertyHandler), createNative);

			bool hasStatic = false;
			foreach (MemberInfo info in meta)
			{
				FieldInfo field = (FieldInfo)info;
				string typeKey = (string)field.GetValue(null);
				PropertyMetadataAttribute attr = (PropertyMetadataAttribute)field.GetCustomAttributes(typeof(PropertyMetadataAttribute), false)[0];
				// A null attribute Type means the element type, so a property of ListObject<Foo>
				// declared with no Type is typed Foo.
				Type metaType = attr.Type ?? itemType;

				PropertyMetadata prop;
				if (!dict.TryGetValue(typeKey, out prop))
				{
					if ((attr.Flags & PropertyFlags.List) != 0)
						metaType = ListObject.CreateType(metaType);

					PropertyParameterAttribute[] parmAttrs = (PropertyParameterAttribute[])field.GetCustomAttributes(typeof(PropertyParameterAttribute), false);
					PropertyParameter[] parms = null;
					if (parmAttrs.Length > 0)
					{
						// Sorting by Index makes Parameters come out in index order, whatever
						// order the attributes were declared in.
						Array.Sort(parmAttrs, delegate (PropertyParameterAttribute x, PropertyParameterAttribute y) { return x.Index.CompareTo(y.Index); });
						parms = Array.ConvertAll(parmAttrs, delegate (PropertyParameterAttribute attrs) { return new PropertyParameter(attrs.Index, attrs.Id, attrs.Type, attrs.IsMandatory); });
					}

					prop = new PropertyMetadata(metaType, attr.Flags, parms);
					dict.Add(typeKey, prop);
				}

				// The first 8 characters are dropped, so "PropertyHeader" gives "Header" and binds
				// GetHeader and SetHeader.
				string propName = field.Name.Substring(8);
				// Handlers are searched as non-public statics only, so a public SetX would not be
				// found.
				if ((prop.Flags & PropertyFlags.CanWrite) != 0)
				{
					// Imposta il delegato della proprietà.
					prop.SetHandler = (SetPropertyHandler)Delegate.CreateDelegate(typeof(SetPropertyHandler), reflected.GetMethod("Set" + propName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy));

					// Writable list or DictionaryObject properties also need an UpdateX method.
					if ((prop.Flags & PropertyFlags.List) != 0 || attr.Type == typeof(DictionaryObject))
					{
						MethodInfo updateMethod = reflected.GetMethod("Update" + propName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
						prop.UpdateHandler = (UpdatePropertyHandler)Delegate.CreateDelegate(typeof(UpdatePropertyHandler), updateMethod);
					}
				}
				if ((prop.Flags & PropertyFlags.CanRead) != 0)
				{
					// Imposta il delegato della proprietà.
					prop.GetHandler = (GetPropertyHandler)Delegate.CreateDelegate(typeof(GetPropertyHandler), reflected.GetMethod("Get" + propName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy));
				}
				// PropertyCollection calls this initializer each time it creates the property.
				if ((prop.Flags & PropertyFlags.HasInitializer) != 0)
				{
					MethodInfo initializeMethod = reflected.GetMethod("Initialize" + propName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
					prop.Initializer = (PropertyInitializer)Delegate.CreateDelegate(typeof(PropertyInitializer), initializeMethod);
				}

				if ((prop.Flags & PropertyFlags.Static) != 0)
					hasStatic = true;
			}

			// A single instance named after the type is registered. Register replaces any entry of
			// the same name, so repeated calls do not add duplicates.
			if (hasStatic)
				RootContext.StaticManager.Register(BaseObject.Create(type, type.Name, null, null));
		}

		#endregion

		#endregion
	}

	#region Definizioni per serializzazione output

	/// <summary>
	/// System Properties attributes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class PropertyMetadataAttribute : Attribute
	{
		/// <summary>
		/// Type may be null, which means the element type of a list.
		/// </summary>
		public readonly Type Type;
		public readonly PropertyFlags Flags;

		public PropertyMetadataAttribute(Type type, PropertyFlags flags)
		{
			this.Type = type;
			this.Flags = flags;
		}
	}

	/// <summary>
	/// System Properties parameter definition for output serialization.
	/// </summary>
	public class PropertyParameter
	{
		public readonly int Index;
		public readonly string Id;
		public readonly Type Type;
		public readonly bool IsMandatory;

		public PropertyParameter(int index, string id, Type type, bool mandatory)
		{
			this.Index = index;
			this.Id = id;
			this.Type = type;
			this.IsMandatory = mandatory;
		}
	}

	/// <summary>
	/// System Properties parameter attributes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class PropertyParameterAttribute : Attribute
	{
		public readonly int Index;
		public readonly string Id;
		public readonly Type Type;
		public readonly bool IsMandatory;

		public PropertyParameterAttribute(int index, string id, Type type, bool mandatory)
		{
			this.Index = index;
			this.Id = id;
			this.Type = type;
			this.IsMandatory = mandatory;
		}
	}

	#endregion
}
