/*
 * Exposes a progress display to scripts as four readable and writable properties: Value, Maximum,
 * Header and Footer. The object's Native must be an IProgressControl. PropertyMetadata finds the
 * four tagged constants by reflection and binds the Get/Set pairs by name. Getters reach the
 * control through the property's Parent, while setters receive the ProgressObject itself. Restore
 * copies resolved values into these properties.
 */
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class ProgressObject : BaseObject
	{
		#region Proprietà

		[PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyValue = "Value";
		[PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyMaximum = "Maximum";
		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyHeader = "Header";
		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyFooter = "Footer";

		#endregion

		#region Gestori proprietà

		/// <summary>
		/// Returns the existing native value unchanged, so the control must already be set before
		/// it is read.
		/// </summary>
		private static object CreateNative(BaseObject obj)
		{
			return obj.Native;
		}

		private static object GetValue(BaseObject objProp)
		{
			return ((IProgressControl)objProp.Parent.Native).Value;
		}

		/// <summary>
		/// newValue.Native must hold a boxed decimal; an int or a double would make the unboxing
		/// cast throw.
		/// </summary>
		private static void SetValue(BaseObject objParent, BaseObject newValue)
		{
			((IProgressControl)objParent.Native).Value = (decimal)newValue.Native;
		}

		private static object GetMaximum(BaseObject objProp)
		{
			return ((IProgressControl)objProp.Parent.Native).Maximum;
		}

		private static void SetMaximum(BaseObject objParent, BaseObject newValue)
		{
			((IProgressControl)objParent.Native).Maximum = (decimal)newValue.Native;
		}

		private static object GetHeader(BaseObject objProp)
		{
			return ((IProgressControl)objProp.Parent.Native).Header;
		}

		/// <summary>
		/// Any native value is accepted here, because it is turned into text with ToString.
		/// </summary>
		private static void SetHeader(BaseObject objParent, BaseObject newValue)
		{
			((IProgressControl)objParent.Native).Header = newValue.Native.ToString();
		}

		private static object GetFooter(BaseObject objProp)
		{
			return ((IProgressControl)objProp.Parent.Native).Footer;
		}

		private static void SetFooter(BaseObject objParent, BaseObject newValue)
		{
			((IProgressControl)objParent.Native).Footer = newValue.Native.ToString();
		}

		#endregion

		#region Metodi

		#region Restore

		/// <summary>
		/// Each entry's key names a property and its value is a Resolvable. The resolved native
		/// value is written into the property object that the indexer creates on demand.
		/// </summary>
		public override void Restore(BlockDataCollection data)
		{
			foreach (KeyValuePair<string, object> def in data)
				Properties[def.Key].Native = ((Resolvable)def.Value).Resolve().Native;
		}

		#endregion

		#endregion
	}
}
