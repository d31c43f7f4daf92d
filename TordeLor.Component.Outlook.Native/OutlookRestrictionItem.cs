using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represents a filter item for Outlook message service provider
	/// </summary>
	public class OutlookRestrictionItem : IOutlookRestrictionItem
	{
		#region Private Members

		/// <summary>
		/// Property Restriction Type
		/// </summary>
		private OutlookRestrictionType _Type;

		/// <summary>
		/// Restriction Relational Operator
		/// </summary>
		private OutlookRestrictionRelop _Relop;

		/// <summary>
		/// Restrction Value
		/// </summary>
		private object _Value;

		#endregion Private Members

		#region IOutlookRestrictionItem Members

		/// <summary>
		/// Property Restriction Type
		/// </summary>
		public virtual  OutlookRestrictionType Type
		{ 
			get { return _Type; }
			set { _Type = value; }
		}

		/// <summary>
		/// Restriction Relational Operator
		/// </summary>
		public virtual  OutlookRestrictionRelop Relop
		{
			get { return _Relop; }
			set { _Relop = value; }
		}
		
		/// <summary>
		/// Filter Value
		/// </summary>
		public virtual  object Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		/// <summary>
		/// Clones this object and obtains a unique instance
		/// </summary>
		/// <returns></returns>
		public virtual  IOutlookRestrictionItem Clone()
		{
			return new OutlookRestrictionItem(Type, Relop, Value);
		}

		#endregion IOutlookRestrictionItem Members

		#region Constructor

		/// <summary>
		/// Parametrized ctor
		/// </summary>
		/// <param name="type"></param>
		/// <param name="relop"></param>
		/// <param name="obj"></param>
		public OutlookRestrictionItem(OutlookRestrictionType type, OutlookRestrictionRelop relop, object obj)
		{
			Type = type;
			Relop = relop;
			Value = obj;
		}

		/// <summary>
		/// Default ctor
		/// </summary>
		public OutlookRestrictionItem()
		{ ; }

		#endregion Constructor
	}
}
