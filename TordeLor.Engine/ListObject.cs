/*
 * Gives list values their readable and writable properties: item by index, last item, size,
 * sublist, joined text and sorted copy, plus adding, removing and searching items. The native
 * value is a list of raw items. Each item is read through a temporary object of ItemType, so that
 * comparing and string conversion follow the item type's own rules. When the list belongs to a
 * parent object, every insert, replace and delete is first passed to the parent's update handler
 * for this property, and only then applied to the native list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace TordeLor.Engine
{
	public abstract partial class ListObject : BaseObject
	{
		[PropertyParameter(0, PropertyIndex, typeof(NumericObject), true)]
		[PropertyMetadata(null, PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyIndex = "Index";

		[PropertyMetadata(null, PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyLast = "Last";

		[PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead)]
		public const string PropertySize = "Size";

		[PropertyParameter(0, PropertyIndex, typeof(NumericObject), true)]
		[PropertyParameter(1, "Length", typeof(NumericObject), false)]
		[PropertyMetadata(null, PropertyFlags.CanRead | PropertyFlags.List)]
		public const string PropertySublist = "Sublist";

		[PropertyParameter(0, "Separator", typeof(StringObject), false)]
		[PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead)]
		public const string PropertyJoined = "Joined";

		[PropertyMetadata(null, PropertyFlags.CanRead | PropertyFlags.List)]
		public const string PropertySorted = "Sorted";

		/// <summary>
		/// Always returns a new list, either empty or copied from the object's native list, so that
		/// changing the result leaves the source untouched.
		/// </summary>
		public static object CreateNative(BaseObject obj)
		{
			if (obj == null)
				return new List<object>();
			return new List<object>((List<object>)obj.Native);
		}

		/// <summary>
		/// The Index parameter arrives as a decimal and is truncated to an int position.
		/// </summary>
		static object GetIndex(BaseObject objProp) { return ((IList)objProp.Parent.Native)[(int)GetParameter<decimal>(objProp, 0)]; }

		static void SetIndex(BaseObject objParent, BaseObject newValue)
		{
			int index = (int)GetParameter<decimal>(newValue, 0);
			object native = newValue.Native;
			if (objParent.Parent != null)
				PropertyMetadata.FindBy(objParent.Parent.GetType(), objParent.PropName).UpdateHandler(objParent, UpdatePropertyAction.Replace, index, ref native);
			if (!objParent.IsNativeNull)
				((IList)objParent.Native)[index] = native;
		}

		/// <summary>
		/// On an empty list this indexes position -1 and throws.
		/// </summary>
		static object GetLast(BaseObject objProp)
		{
			IList list = (IList)objProp.Parent.Native;
			return list[list.Count - 1];
		}

		static void SetLast(BaseObject objParent, BaseObject newValue)
		{
			object native = newValue.Native;
			if (objParent.Parent != null)
				PropertyMetadata.FindBy(objParent.Parent.GetType(), objParent.PropName).UpdateHandler(objParent, UpdatePropertyAction.Replace, null, ref native);
			if (!objParent.IsNativeNull) {
				IList list = (IList)objParent.Native;
				list[list.Count - 1] = native;
			}
		}

		static object GetSize(BaseObject objProp) { return (decimal)((IList)objProp.Parent.Native).Count; }

		static object GetSublist(BaseObject objProp)
		{
			List<object> nativeList = (List<object>)objProp.Parent.Native;
			int index = (int)GetParameter<decimal>(objProp, 0);
			// Leaving Length out takes everything to the end: on 5 items with Index 2 this gives
			// GetRange(2, 3).
			int count = objProp.IsParameterEmpty(1) ? nativeList.Count - index : (int)GetParameter<decimal>(objProp, 1);
			try {
				return nativeList.GetRange(index, count);
			} catch (ArgumentException e) {
				throw new ErrorObject.Exception(e);
			}
		}

		static object GetJoined(BaseObject objProp)
		{
			IList nativeList = (IList)objProp.Parent.Native;
			if (nativeList.Count > 0) {
				string separator = GetParameter<string>(objProp, 0);
				if (separator == null)
					separator = Environment.NewLine;
				// A single item object is reused for every element, and each element is converted
				// to a string through the item type.
				BaseObject itemObj = BaseObject.Create(((ListObject)objProp.Parent).ItemType, null, null, null);
				itemObj.Native = nativeList[0];

				StringBuilder sb = new StringBuilder(itemObj.ConvertTo(typeof(StringObject), null).ToString());
				for (int i = 1; i < nativeList.Count; i++) {
					itemObj.Native = nativeList[i];
					sb.Append(separator).Append(itemObj.ConvertTo(typeof(StringObject), null).ToString());
				}

				return sb.ToString();
			} else
				return string.Empty;
		}

		static object GetSorted(BaseObject objProp)
		{
			List<object> nativeList = (List<object>)objProp.Parent.Native;
			// Lists of zero or one item need no sorting and come back as a plain copy.
			if (nativeList.Count <= 1)
				return CreateNative(objProp.Parent);

			BaseObject obj = BaseObject.Create(((ListObject)objProp.Parent).ItemType, null, null, null);
			BaseObject obj2 = BaseObject.Create(obj.GetType(), null, null, null);

			// Sorts a copy so that the parent list keeps its order. Items are ranked by the item
			// type's own Equal and Less comparisons.
			nativeList = new List<object>(nativeList);
			nativeList.Sort((o1, o2) => {
				obj.Native = o1;
				obj2.Native = o2;
				return obj.CompareTo(obj2, BlockCondition.Equal) ? 0 : (obj.CompareTo(obj2, BlockCondition.Less) ? -1 : 1);
			});
			return nativeList;
		}

		Type itemType;
		public Type ItemType { get { return itemType; } private set { itemType = value; } }

		public override bool IsEmpty { get { return ((IList)Native).Count == 0; } }

		/// <summary>
		/// Builds the closed TypedList type for the given item type.
		/// </summary>
		public static Type CreateType(Type subType) { return typeof(TypedList<>).MakeGenericType(new Type[] { subType }); }

		public override void Parse(String internalString)
		{
			BaseObject item = BaseObject.Create(ItemType, null, null, null);
			IList list = (IList)Native;
			list.Clear();
			// The list is emptied first, and the item type then parses the text into it.
			item.Parse(list, internalString);
		}

		/// <summary>
		/// Lists only support the Contains test, which holds when at least one item equals the
		/// given object.
		/// </summary>
		public override bool CompareTo(BaseObject obj, BlockCondition condition)
		{
			switch (condition) {
				case BlockCondition.Contains:
					return Find(obj).Length > 0;
				default:
					throw new NotSupportedException(condition + " not supported.");
			}
		}

		internal object New(BaseObject obj)
		{
			object nativeObj = null;
			// A list without a parent simply adds the value.
			if (Parent == null) {
				IList list = (IList)Native;
				list.Add(obj.Native);
				Native = list;
			} else {
				// Under a parent, the value goes to the update handler by reference, and whatever
				// the handler leaves is stored. When the native list is null, the value becomes
				// the Native property instead.
				if (obj != null && (obj.Parent != null || !obj.IsNativeNull))
					nativeObj = obj.Native;
				PropertyMetadata.FindBy(Parent.GetType(), PropName).UpdateHandler(this, UpdatePropertyAction.Insert, null, ref nativeObj);
				if (!IsNativeNull) {
					IList list = (IList)Native;
					list.Add(nativeObj);
					Native = list;
				} else
					Properties[PropertyMetadata.PropertyNative].Native = nativeObj;
			}
			return nativeObj;
		}

		internal void Delete(object obj)
		{
			int[] indices;
			// A null argument means clear everything, marked by index -1. A decimal is a position.
			// Any other object removes every item equal to it.
			if (obj == null)
				indices = new int[] { -1 };
			else if (obj is decimal)
				indices = new int[] { (int)(decimal)obj };
			else
				indices = Find((BaseObject)obj, true);

			// Positions are removed from last to first so that earlier positions stay valid: for
			// matches at 1 and 3, item 3 goes first.
			for (int i = indices.Length - 1; i >= 0; i--) {
				if (Parent != null) {
					object native = null;
					PropertyMetadata.FindBy(Parent.GetType(), PropName).UpdateHandler(this, UpdatePropertyAction.Delete, indices[i] < 0 ? null : (object)indices[i], ref native);
				}
				if (!IsNativeNull) {
					IList list = (IList)Native;
					if (indices[i] < 0)
						list.Clear();
					else
						list.RemoveAt(indices[i]);
				}
			}

			// After a full clear the native value is set to null; otherwise it is cleared, and in
			// both cases any cached Native property is reset.
			if (indices.Length > 0 && !IsNativeNull) {
				if (indices[0] < 0)
					Native = null;
				else
					ClearNative();
				BaseObject nativeProp = Properties._Find(PropertyMetadata.PropertyNative);
				if (nativeProp != null)
					nativeProp.Native = null;
			}
		}

		/// <summary>
		/// Returns the first matching position only, unless all is set.
		/// </summary>
		private int[] Find(BaseObject obj, bool all = false)
		{
			BaseObject item = BaseObject.Create(ItemType, null, null, null);
			IList list = (IList)Native;
			List<int> indices = new List<int>();
			for (int i = 0; i < list.Count; i++) {
				item.Native = list[i];
				if (item.CompareTo(obj, BlockCondition.Equal)) {
					indices.Add(i);
					if (!all)
						break;
				}
			}
			return indices.ToArray();
		}
	}
}
