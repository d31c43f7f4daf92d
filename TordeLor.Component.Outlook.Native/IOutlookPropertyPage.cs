using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook property page object.
	/// </summary>
	[ComVisible(true)]
	[Guid("0006307E-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOutlookPropertyPage
	{
		/// <summary>
		/// Gets help information of property page.
		/// </summary>
		/// <param name="helpFile">Name of help file.</param>
		/// <param name="helpContext">Help context identifier.</param>
		[DispId(8448)]
		void GetPageInfo(ref string helpFile, ref int helpContext);

		/// <summary>
		/// Gets value indicating that property page was changed.
		/// </summary>
		[DispId(8449)]
		bool Dirty { get; }

		/// <summary>
		/// Gets caption of property page.
		/// </summary>
		[DispId(-518)]
		string Caption { get; }

		/// <summary>
		/// Applies changes of property page.
		/// </summary>
		[DispId(8450)]
		void Apply();
	}
}
