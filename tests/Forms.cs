global using static TordeLor.Tests.Forms;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TordeLor.Tests
{
	/// <summary>
	/// What the tests that work the screens share: the open dialogs, and the forms' own fields and methods.
	/// </summary>
	internal static class Forms
	{
		/// <summary>The last opened visible form of the type (by name), or null.</summary>
		public static Form Dialog(string typeName)
		{
			return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == typeName);
		}

		public static T Field<T>(object obj, string name)
		{
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return (T)field.GetValue(obj);
			}
			throw new MissingFieldException(obj.GetType().Name, name);
		}

		public static object Call(object obj, string method, params object[] args)
		{
			return obj.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(obj, args);
		}

		public static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}
	}
}
