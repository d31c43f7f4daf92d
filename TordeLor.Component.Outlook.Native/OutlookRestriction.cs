/*
 * A filter for listing a folder's items: a list of simple conditions (received from or up to a
 * date, has attachments) that all must hold; others (none, all items) filter nothing. Build
 * turns it into a MAPI restriction tree in one MAPI buffer, which the caller frees with
 * MAPIFreeBuffer.
 */
using System;
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Native
{
	public class OutlookRestriction : IOutlookRestriction
	{
		const uint PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
		const uint PR_MESSAGE_FLAGS = 0x0E070003;
		const uint MSGFLAG_HASATTACH = 0x00000010;
		const uint RES_AND = 0;
		const uint RES_PROPERTY = 4;
		const uint RES_BITMASK = 6;
		const uint BMR_NEZ = 1;

		private List<IOutlookRestrictionItem> _Items = new List<IOutlookRestrictionItem>();

		public virtual List<IOutlookRestrictionItem> Items
		{
			get { return _Items; }
		}

		public virtual void Add(OutlookRestrictionType type, OutlookRestrictionRelop relop, object obj)
		{
			_Items.Add(new OutlookRestrictionItem(type, relop, obj));
		}

		public virtual void Add(IOutlookRestrictionItem restriction)
		{
			_Items.Add(restriction);
		}

		/// <summary>
		/// An AND of the conditions, or null when none restricts (None items are skipped). A date
		/// is a DateTime or a local OLE Automation date; relop is MAPI's own relational operator.
		/// </summary>
		internal unsafe _SRestriction* Build()
		{
			List<IOutlookRestrictionItem> items = _Items.FindAll(i => i.Type == OutlookRestrictionType.DateFrom || i.Type == OutlookRestrictionType.DateTo || i.Type == OutlookRestrictionType.HasAttachments);
			if (items.Count == 0)
			{
				return null;
			}
			void* block;
			Mapi32.MAPIAllocateBuffer((uint)(sizeof(_SRestriction) * (items.Count + 1) + sizeof(_SPropValue) * items.Count), &block);
			_SRestriction* root = (_SRestriction*)block;
			_SRestriction* children = root + 1;
			_SPropValue* values = (_SPropValue*)(children + items.Count);
			root->rt = RES_AND;
			root->res.resAnd.cRes = (uint)items.Count;
			root->res.resAnd.lpRes = children;
			for (int i = 0; i < items.Count; i++)
			{
				IOutlookRestrictionItem item = items[i];
				if (item.Type == OutlookRestrictionType.HasAttachments)
				{
					children[i].rt = RES_BITMASK;
					children[i].res.resBitMask.relBMR = BMR_NEZ;
					children[i].res.resBitMask.ulPropTag = PR_MESSAGE_FLAGS;
					children[i].res.resBitMask.ulMask = MSGFLAG_HASATTACH;
					continue;
				}
				DateTime date = item.Value is DateTime ? (DateTime)item.Value : DateTime.FromOADate(Convert.ToDouble(item.Value));
				long fileTime = (date.Kind == DateTimeKind.Utc ? date : DateTime.SpecifyKind(date, DateTimeKind.Local)).ToFileTimeUtc();
				values[i].ulPropTag = PR_MESSAGE_DELIVERY_TIME;
				values[i].Value.ft.dwLowDateTime = (uint)fileTime;
				values[i].Value.ft.dwHighDateTime = (uint)(fileTime >> 32);
				children[i].rt = RES_PROPERTY;
				children[i].res.resProperty.relop = (uint)item.Relop;
				children[i].res.resProperty.ulPropTag = PR_MESSAGE_DELIVERY_TIME;
				children[i].res.resProperty.lpProp = values + i;
			}
			return root;
		}
	}
}
