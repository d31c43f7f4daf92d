/*
 * Wraps a bool as an engine value: parses it from text, prints it culture-invariantly, converts it
 * to a string value and resolves it from a literal or a bound reference.
 */
using System;
using TordeLor.Common;
using System.Globalization;

namespace TordeLor.Engine
{
	/// <summary>
	/// Represents a boolean base-object.
	/// </summary>
	public class BooleanObject : BaseObject
	{
		private static object CreateNative(BaseObject obj)
		{
			// A null source yields false; otherwise the source's native value is cast to bool.
			return obj != null ? (bool)obj.Native : false;
		}

		#region BaseObject overrides

		/// <inheritdoc/>
		public override void Parse(string internalString)
		{
			Native = bool.Parse(internalString);
		}

		/// <inheritdoc/>
		public override bool TryParse(string anyString)
		{
			bool result;
			if (bool.TryParse(anyString, out result))
			{
				Native = result;
				return true;
			}
			else
			{
				// Besides the words bool.TryParse accepts, only the exact strings "0" and "1" are
				// taken; e.g. "1" sets true, while " 1" or "2" return false and leave Native
				// unchanged.
				if (anyString == "0")
				{
					Native = false;
					return true;
				}
				else if (anyString == "1")
				{
					Native = true;
					return true;
				}
			}

			return false;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return ((bool)Native).ToString(CultureInfo.InvariantCulture);
		}

		/// <inheritdoc/>
		public override BaseObject ConvertTo(Type type, object data)
		{
			if (type == typeof(StringObject))
				return new StringObject { Native = ToString() };

			return base.ConvertTo(type, data);
		}

		/// <inheritdoc/>
		public override string GetResolvableFormat(object native)
		{
			return ToString();
		}

		/// <inheritdoc/>
		public override bool Resolve(Resolvable resolvable)
		{
			if (!string.IsNullOrEmpty(resolvable.Format))
			{
				if (resolvable.Format[0] == Resolvable.ReferenceMarker)
				{
					Reference binding = resolvable.References[0];
					if (binding.IsRegistered)
					{
						Native = (bool)binding.Value.Native;
						return true;
					}
				}
				else
				{
					bool result;
					if (bool.TryParse(resolvable.Format, out result))
					{
						Native = result;
						return true;
					}
				}
			}

			return false;
		}

		#endregion
	}
}
