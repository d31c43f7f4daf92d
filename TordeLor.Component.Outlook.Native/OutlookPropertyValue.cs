using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Property value
	/// </summary>
	public class OutlookPropertyValue : IOutlookPropertyValue
	{
		#region Private Members

		/// <summary>
		/// Tag ID
		/// </summary>
		private uint _Tag;

		/// <summary>
		/// Data for the tag
		/// </summary>
		private byte[] _DataValue;

		#endregion Private Members

		#region IOutlookPropertyValue Members

		/// <summary>
		/// Tag ID
		/// </summary>
		public virtual  uint Tag
		{
			get
			{
				return _Tag;
			}
			set
			{
				_Tag = value;
			}
		}

		/// <summary>
		/// Binary data for the tag value
		/// </summary>
		public virtual  byte[] DataValue
		{
			get
			{
				return _DataValue;
			}
			set
			{
				_DataValue = value;
			}
		}

		#endregion IOutlookPropertyValue Members
	}
}
