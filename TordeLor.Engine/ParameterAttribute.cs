/*
 * Tags a method with one parameter descriptor per attribute, since several are allowed on the same
 * method. CompareTo orders the attributes by Index, so sorting a method's attributes gives its
 * parameter order. One constructor takes parameter flags and accepted types; the other takes a
 * default native value and a single type.
 */
using System;
using TordeLor.Common;

namespace TordeLor.Engine
{
	/// <summary>
	/// Attributo per marcare i metodi che implementano una funzione e i paramtri.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
	public sealed class ParameterAttribute : Attribute, IComparable<ParameterAttribute>
	{
		public readonly int Index;
		public readonly Function.Parameter Param;

		public ParameterAttribute(int index, string name, ParameterFlags flags, params Type[] types)
		{
			Index = index;
			Param = new Function.Parameter(name, flags, types);
		}

		/// <summary>
		/// The only parameter of a function.
		/// </summary>
		public ParameterAttribute(string name, ParameterFlags flags, params Type[] types)
			: this(0, name, flags, types)
		{
		}

		public ParameterAttribute(int index, string name, object defaultNative, Type type)
		{
			Index = index;
			Param = new Function.Parameter(name, defaultNative, type);
		}

		#region IComparable<ParameterAttribute> Members

		public int CompareTo(ParameterAttribute other)
		{
			return Index.CompareTo(other.Index);
		}

		#endregion
	}
}
