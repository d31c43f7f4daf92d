using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	using TordeLor.Common.UI;

	/// <summary>
	/// Control interface for address selection.
	/// </summary>
	public interface IOutlookAddressControl : IComponentPropertiesControl, IOutlookControl
	{
		/// <summary>
		/// Initialize control.
		/// </summary>
		void Initialize(bool showProfiles);
	}

	/// <summary>
	/// Control interface for storage selection.
	/// </summary>
	public interface IOutlookItemControl : IComponentPropertiesControl, IOutlookControl
	{
		/// <summary>
		/// Initialize control.
		/// </summary>
		void Initialize(bool showProfiles, bool showFolders, Native.OutlookItemType filterType);
	}
}
