/*
 * Contract for a Windows Forms control that edits component properties as a DataCollection array.
 * It reports validity through Invalid and signals edits through PropertiesChanged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using TordeLor.Common;

namespace TordeLor.Common.UI
{
	public interface IComponentPropertiesControl
	{
		event EventHandler PropertiesChanged;

		String DisplayName { get; }
		String Description { get; }

		String InputDescription { get; set; }

		Boolean Invalid { get; }

		DataCollection[] Properties { get; set; }

		String GetPropertiesDescription(DataCollection properties);

		void UpdateLayoutProperties(Hashtable properties);
		void InitializeUI();
	}
}
