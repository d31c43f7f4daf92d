using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook quick text item object.
	/// </summary>
	[Guid("606B802C-2EA6-4622-AC87-2CDA31670725")]
	public interface IOutlookQuickTextItem: IOutlookPersist
	{
		/// <summary>
		/// Gets or sets the text of quick text item.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Gets or sets the hot key associated with quick text item.
		/// </summary>
		int HotKey { get; set; }

		/// <summary>
		/// Gets or sets the hot key modifier associated with quick text item.
		/// </summary>
		int HotKeyModifier { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this quick text item is marked as favorite.
		/// </summary>
		bool IsFavorite { get; set; }

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookQuickTextItem Clone();
	}
}
