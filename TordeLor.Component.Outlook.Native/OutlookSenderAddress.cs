/*
 * Specializes OutlookAddress for a message's sender: it hands the parent message's logon and the
 * message itself to the base with true, fixes the recipient type to Sender, and supplies its own
 * property tags.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represents and Outlook Address
	/// </summary>
	public class OutlookSenderAddress : OutlookAddress
	{
		#region Constructor

		/// <summary>
		/// Unique Constructor
		/// </summary>
		/// <param name="parent">Parent message</param>
		public OutlookSenderAddress(OutlookMessage parent)
			: base(parent._Logon, parent, true)
		{ }

		#endregion Constructor

		#region Protected Members

		public override OutlookAddressType RecipientType
		{
			get{ return OutlookAddressType.Sender; }
			// The setter discards assigned values, so RecipientType always reads Sender.
			set{}
		}

		public override string Email
		{
			// With no stored email, falls back to OriginalAddress only when Type equals SMTP
			// ignoring case; otherwise yields null.
			get{ return _Email ?? (string.Compare(Type, "SMTP", System.StringComparison.OrdinalIgnoreCase) == 0 ? OriginalAddress : null); }
			set{ base.Email = value; }
		}

		/// <summary>
		/// Base Property Tag
		/// </summary>
		public override uint TypeTag
		{
			get{ return 203292703U; }
		}

		public override uint OriginalAddressTag
		{
			get{ return 203358239U; }
		}

		public override uint EntryIdTag
		{
			get{ return 202965250U; }
		}

		public override uint DisplayNameTag
		{
			get{ return 203030559U; }
		}

		/// <summary>
		/// Releases
		/// </summary>
		/// <param name="saveChanges"></param>
		/// <param name="releaseNative"></param>
		public override unsafe void ReleaseInternalObject([MarshalAs(UnmanagedType.U1)] bool saveChanges, [MarshalAs(UnmanagedType.U1)] bool releaseNative)
		{
			// ask for updating
			if (_Logon != null)
				saveChanges = _Logon.IsConnected ? saveChanges : false;

			if (_Properties != null)
			{
				// saveChanges was forced false above when the logon is disconnected.
				if (saveChanges)
					_Properties.Update();

				if (releaseNative)
				{
					_Properties.ReleaseNative();
					// Clearing the field stops a later call from updating or releasing the already
					// released property set.
					_Properties = null;
				}
			}

			if (_NativeObject.interface_ptr != null)
				_NativeObject.Release();

		}

		#endregion Protected Members
	}
}
