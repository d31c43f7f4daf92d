using System;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookLogon
	{
		static readonly byte[] ExchangeAddressBookUid = { 0xDC, 0xA7, 0x40, 0xC8, 0xC0, 0x42, 0x10, 0x1A, 0xB4, 0xB9, 0x08, 0x00, 0x2B, 0x2F, 0xE1, 0x82 };

		/// <summary>
		/// The display type an Exchange address book entry id carries (after its flags, provider
		/// uid and version); Unknown for any other entry id.
		/// </summary>
		public static ExchangeABInfoType GetABInfoType(byte[] entryId)
		{
			if (entryId == null || entryId.Length < 28)
			{
				return ExchangeABInfoType.Unknown;
			}
			for (int i = 0; i < ExchangeAddressBookUid.Length; i++)
			{
				if (entryId[4 + i] != ExchangeAddressBookUid[i])
				{
					return ExchangeABInfoType.Unknown;
				}
			}
			return (ExchangeABInfoType)BitConverter.ToInt32(entryId, 24);
		}
	}
}
