/*
 * The base of every script value. An object either stands alone (no Parent) and owns its native
 * value, created on first read through the type's CreateNative, or it is a property of a Parent
 * and reads its native through the parent type's GetX handler, keeping it until the parent, or an
 * object bound to one of its parameters, changes (its Age moves). Writing the native of a writable
 * property hands the object to the parent type's SetX handler. Age grows with every change, so
 * Resolvable can tell when a referenced value must be resolved again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public abstract class BaseObject
	{
		private object native;
		private ulong age;
		/// <summary>
		/// For a property: the inputs' age when the native was read, to tell a stale copy.
		/// </summary>
		private ulong inputsAge;
		private BaseObject parent;
		private string name;
		private string propName;
		private ObjectFlags flags;
		private PropertyCollection properties;
		private PropertyMetadata metadata;
		private object[] parameters;
		private List<BaseObject> parameterOwners;
		/// <summary>
		/// Set while the default Parse or TryParse runs, so that each may call the other once.
		/// </summary>
		private bool parsing;
		/// <summary>
		/// Set while the parent's set handler takes this property's new value.
		/// </summary>
		private bool setting;

		#region Creation

		/// <summary>
		/// Builds an object of the given type; a parent makes it the parent's property propName.
		/// </summary>
		public static BaseObject Create(Type type, string name, string propName, BaseObject parent)
		{
			BaseObject obj = (BaseObject)Activator.CreateInstance(type);
			obj.name = name;
			obj.propName = propName;
			obj.parent = parent;
			return obj;
		}

		/// <summary>
		/// Calls the type's CreateNative: a copy of source's native, or a new one for null.
		/// </summary>
		private static object CreateNative(Type type, BaseObject source)
		{
			Dictionary<string, PropertyMetadata> props;
			PropertyMetadata meta;
			if (PropertyMetadata.TryGetProperties(type, out props) && props.TryGetValue(string.Empty, out meta) && meta.GetHandler != null)
				return meta.GetHandler(source);

			Type reflected = typeof(ListObject).IsAssignableFrom(type) ? typeof(ListObject) : type;
			System.Reflection.MethodInfo method = reflected.GetMethod("CreateNative",
				System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy,
				null, new Type[] { typeof(BaseObject) }, null);
			try
			{
				return method.Invoke(null, new object[] { source });
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		#endregion

		#region Properties

		public BaseObject Parent { get { return parent; } }

		public string Name { get { return name; } }

		/// <summary>
		/// The parent type's property key (the part of Name before its parameters).
		/// </summary>
		public string PropName { get { return propName; } }

		public ObjectFlags Flags
		{
			get { return flags; }
			set { flags = value; }
		}

		public PropertyCollection Properties
		{
			get
			{
				if (properties == null)
					properties = new PropertyCollection(this);
				return properties;
			}
		}

		/// <summary>
		/// Parameter values by index: a native value, or a Reference bound to another object.
		/// </summary>
		public object[] Parameters
		{
			get { return parameters; }
			set { parameters = value; }
		}

		/// <summary>
		/// Objects that take this object as a parameter.
		/// </summary>
		public List<BaseObject> ParameterOwners
		{
			get { return parameterOwners; }
			set { parameterOwners = value; }
		}

		/// <summary>
		/// Grows whenever the value may have changed, its parent's and bound parameters' changes
		/// included.
		/// </summary>
		public ulong Age
		{
			get
			{
				if (IsNoCache)
					age++;
				return age + InputsAge();
			}
		}

		private PropertyMetadata Metadata
		{
			get
			{
				if (metadata == null && parent != null)
					metadata = PropertyMetadata.FindBy(parent.GetType(), propName);
				return metadata;
			}
		}

		private bool IsNoCache
		{
			get { return parent != null && (Metadata.Flags & PropertyFlags.NoCache) != 0; }
		}

		public object Native
		{
			get
			{
				if (parent == null)
				{
					if (native == null)
						native = CreateNative(GetType(), null);
				}
				else if (!setting && (native == null || IsNoCache || inputsAge != InputsAge()))
				{
					PropertyMetadata meta = Metadata;
					// The empty key is the type itself: its handler is CreateNative, copying the
					// parent's native.
					native = string.IsNullOrEmpty(propName) ? meta.GetHandler(parent) : meta.GetHandler(this);
					inputsAge = InputsAge();
					age++;
				}
				return native;
			}
			set
			{
				if (value == null)
				{
					if (native != null)
						ClearNative();
					native = null;
					age++;
					return;
				}

				native = value;
				age++;
				if (parent != null)
				{
					inputsAge = InputsAge();
					PropertyMetadata meta = Metadata;
					if ((meta.Flags & PropertyFlags.CanWrite) != 0 && meta.SetHandler != null)
					{
						// The handler reads the value just set, even when reading the parent makes
						// it look stale.
						setting = true;
						try
						{
							meta.SetHandler(parent, this);
						}
						finally
						{
							setting = false;
						}
						// The handler changed the parent, so its other properties read again.
						parent.age++;
					}
				}
			}
		}

		/// <summary>
		/// True when no native value is held (for a property: none read, or a stale one).
		/// </summary>
		public bool IsNativeNull
		{
			get { return native == null || (parent != null && (IsNoCache || inputsAge != InputsAge())); }
		}

		public virtual bool IsEmpty
		{
			get { return Native == null; }
		}

		private ulong InputsAge()
		{
			ulong result = 0;
			if (parent != null)
				result += parent.Age;
			if (parameters != null)
			{
				foreach (object p in parameters)
				{
					Reference reference = p as Reference;
					if (reference != null && reference.IsRegistered)
						result += reference.Value.Age;
				}
			}
			return result;
		}

		#endregion

		#region Parameters

		/// <summary>
		/// A missing parameter gives default(T); a bound reference gives its object when T is a
		/// BaseObject, else its native.
		/// </summary>
		public static T GetParameter<T>(BaseObject obj, int index)
		{
			if (obj.IsParameterEmpty(index))
				return default(T);

			object value = obj.parameters[index];
			Reference reference = value as Reference;
			if (reference != null)
			{
				if (typeof(BaseObject).IsAssignableFrom(typeof(T)))
					return (T)(object)reference.Value;
				value = reference.Value.Native;
			}
			return (T)value;
		}

		public bool IsParameterEmpty(int index)
		{
			return parameters == null || index >= parameters.Length || parameters[index] == null;
		}

		#endregion

		#region Life cycle

		/// <summary>
		/// Drops the native value (releasing it) so that the next read builds it again.
		/// </summary>
		public virtual void Initialize(bool clear)
		{
			Native = null;
		}

		/// <summary>
		/// Called when the native value is released or changed in place; derived types free what
		/// the native holds.
		/// </summary>
		protected virtual void ClearNative()
		{
			age++;
		}

		public object CloneNative()
		{
			return CreateNative(GetType(), this);
		}

		/// <summary>
		/// Sets the object up from block data; by default nothing is stored.
		/// </summary>
		public virtual void Restore(BlockDataCollection data)
		{
		}

		#endregion

		#region Text

		/// <summary>
		/// By default parses through TryParse; a type that overrides neither can't be parsed.
		/// </summary>
		public virtual void Parse(string internalString)
		{
			if (parsing)
				throw new NotSupportedException(GetType().Name + " can't be parsed.");
			parsing = true;
			try
			{
				if (!TryParse(internalString))
					throw new FormatException("Can't parse \"" + internalString + "\" as " + GetType().Name);
			}
			finally
			{
				parsing = false;
			}
		}

		/// <summary>
		/// Parses text holding items of this type into a list; by default one item per line, as
		/// a list's ToString writes them.
		/// </summary>
		public virtual void Parse(IList list, string internalString)
		{
			using (System.IO.StringReader reader = new System.IO.StringReader(internalString))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					Parse(line);
					list.Add(Native);
				}
			}
		}

		public virtual bool TryParse(string anyString)
		{
			if (parsing)
				return false;
			parsing = true;
			try
			{
				Parse(anyString);
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				parsing = false;
			}
		}

		public override string ToString()
		{
			object value = Native;
			return value == null ? string.Empty : value.ToString();
		}

		public virtual string GetResolvableFormat(object native)
		{
			BaseObject obj = Create(GetType(), null, null, null);
			obj.Native = native;
			return obj.ToString();
		}

		/// <summary>
		/// Puts the text of each reference in place of its marker and parses the result.
		/// </summary>
		public virtual bool Resolve(Resolvable resolvable)
		{
			if (resolvable.Format == null)
				return false;

			System.Text.StringBuilder text = new System.Text.StringBuilder();
			int j = 0;
			foreach (char c in resolvable.Format)
			{
				if (c == Resolvable.ReferenceMarker)
				{
					Reference r = resolvable.References[j++];
					if (!r.IsRegistered)
						return false;
					text.Append(r.Value.ConvertTo(typeof(StringObject), null).ToString());
				}
				else
					text.Append(c);
			}
			return TryParse(text.ToString());
		}

		#endregion

		#region Conversion and comparison

		/// <summary>
		/// Gives a copy for the same type, the text for a string, otherwise null.
		/// </summary>
		public virtual BaseObject ConvertTo(Type type, object data)
		{
			if (type == GetType())
			{
				BaseObject obj = Create(type, null, null, null);
				obj.Native = CloneNative();
				return obj;
			}
			if (type == typeof(StringObject))
				return new StringObject() { Native = ToString() };
			return null;
		}

		public virtual bool CompareTo(BaseObject obj, BlockCondition condition)
		{
			if (condition == BlockCondition.Equal)
				return object.Equals(Native, obj.Native);
			throw new NotSupportedException(condition + " not supported by " + GetType().Name);
		}

		#endregion
	}
}
