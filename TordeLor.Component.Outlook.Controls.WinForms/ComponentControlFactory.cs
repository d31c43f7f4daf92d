/*
 * Maps the simple name of an engine object type to the properties control that edits it. The
 * control is created by reflection and then initialized through whichever Outlook interface it
 * implements. A null name gives the profile selection control, and an unknown name gives null. The
 * table is static and read-only and is shared by every factory instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TordeLor.Common.UI;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Class that supports creation of component UI control.
	/// </summary>
	public class ComponentControlFactory : IComponentControlFactory
	{
		/// <summary>
		/// Keys are Type.Name, not full names, so lookups match on the simple class name only. Each
		/// item-kind entry uses the folder selector with folders shown, except storage, which hides
		/// them. The address entry uses the one-argument constructor.
		/// </summary>
		private static readonly Dictionary<string, ComponentControlData> componentControls =
			new Dictionary<string, ComponentControlData>() {
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookItemObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.Item)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookMessageObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.Message)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookContactObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.Contact)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookAppointmentObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.Appointment)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookTaskObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.Task)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookJournalObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.JournalEntry)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookNoteObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.Note)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookFolderObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), true, OutlookItemType.None)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookStorageObject).Name,
				new ComponentControlData(typeof(SelectProfileFoldersCtrl), false, OutlookItemType.None)
			},
			{
				typeof(TordeLor.Engine.Component.Outlook.OutlookAddressObject).Name,
				new ComponentControlData(typeof(SelectProfileAddressesCtrl))
			}
		};

		private sealed class ComponentControlData
		{
			public readonly Type controlType;
			public readonly OutlookItemType itemType;
			public readonly bool showFolders;

			/// <summary>
			/// Leaves showFolders false and itemType at its default value; the address path in
			/// CreateControl reads neither.
			/// </summary>
			public ComponentControlData(Type type)
			{
				this.controlType = type;
			}

			public ComponentControlData(Type type, bool showFolders, OutlookItemType itemType)
			{
				this.controlType = type;
				this.showFolders = showFolders;
				this.itemType = itemType;
			}
		}

		/// <inheritdoc/>
		public IComponentPropertiesControl CreateControl(string name, bool combined)
		{
			if (name == null) {
				return new SelectProfileCtrl();
			}
			ComponentControlData data;
			if (componentControls.TryGetValue(name, out data)) {
				// The table's type needs a public parameterless constructor and must implement
				// IComponentPropertiesControl, or creation or the cast throws.
				IComponentPropertiesControl control = (IComponentPropertiesControl)Activator.CreateInstance(data.controlType);
				// Item controls get the combined flag, the folder flag and the item kind. Address
				// controls get only the combined flag. A control that implements neither interface
				// is returned uninitialized.
				if (control is IOutlookItemControl) {
					((IOutlookItemControl)control).Initialize(combined, data.showFolders, data.itemType);
				}
				else if (control is IOutlookAddressControl) {
					((IOutlookAddressControl)control).Initialize(combined);
				}
				return control;
			}
			return null;
		}
	}
}
