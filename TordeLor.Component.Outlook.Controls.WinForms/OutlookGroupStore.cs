using System;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

/// <remarks>
/// Groups are named after their first rule.
/// </remarks>
sealed partial class OutlookGroupStore
{
	public OutlookGroupStore(IOutlookLogon logon, OutlookGroupStore pendingChanges)
		: this(logon)
	{
		// Clone.
		foreach (IOutlookGroup ioGroup in pendingChanges.GetGroups())
			this.GetGroups().Add(ioGroup.Clone());
	}

	public IOutlookLogon GetLogon()
	{
		return _logon;
	}

	void SetLogon(IOutlookLogon value)
	{
		_logon = value;
	}

	public IOutlookGroupList GetGroups()
	{
		return _groups;
	}

	public void SetGroups(IOutlookGroupList value)
	{
		_groups = value;
	}

	public IOutlookGroupList GetPendingGroups()
	{
		return _pendingGroups;
	}

	public void SetPendingGroups(IOutlookGroupList value)
	{
		_pendingGroups = value;
	}

	public IOutlookGroup FindGroup(Guid groupId)
	{
		return GetGroups().GetGroup(groupId);
	}

	public IOutlookGroup FindPendingGroup(Guid groupId)
	{
		return GetPendingGroups().GetGroup(groupId);
	}


	public void SaveGroups(string parentKey)
	{
		SaveGroupList(GetPendingGroups(), parentKey);
		PersistGroupList(GetGroups(), parentKey);
	}


	public void RefreshGroups(string parentKey)
	{
		LoadGroups(parentKey);
		ReloadGroups(parentKey);
	}


	public void SaveGroupList(IOutlookGroupList list, string parentKey)
	{
		SetPendingGroups(list);
		DeleteAllGroupsHelper(parentKey, PendingListKeyName, list);
	}


	public void LoadGroups(string parentKey)
	{
		ReadGroupList(parentKey, PendingListKeyName, GetPendingGroups());

		bool changed = false;

		// Rename each group whose name does not match
		// the name of its first rule.
		foreach (IOutlookGroup ioGroup in GetPendingGroups())
		{
			if (ioGroup.Rules.Count > 0)
			{
				if (ioGroup.Name != ioGroup.Rules[0].Name)
				{
					ioGroup.Name = ioGroup.Rules[0].Name;
					changed = true;
				}
			}
		}

		if (changed)
			foreach (IOutlookGroup ioGroup in GetPendingGroups())
				SaveGroupUnder(ioGroup, PendingListKeyName, parentKey);
	}


	public void PersistGroupList(IOutlookGroupList list, string parentKey)
	{
		SetGroups(list);
		DeleteAllGroupsHelper(parentKey, GroupListKeyName, list);
	}


	public void SaveGroupUnder(IOutlookGroup ioGroup, string listKeyName, string parentKey)
	{
		SaveGroup(parentKey + "\\" + listKeyName, ioGroup);
	}

	public void ReloadGroups(string parentKey)
	{
		ReadGroupList(parentKey, GroupListKeyName, GetGroups());
	}

	public void SaveAllGroups(string parentKey)
	{
		SaveManualFlagsHelper(parentKey, GroupListKeyName, GetGroups());
		SaveManualFlagsHelper(parentKey, PendingListKeyName, GetPendingGroups());
	}


	/// <summary>
	/// Writes the manual flags in the specified list.
	/// </summary>
	void SaveManualFlagsHelper(string parentKey, string listKeyName, IOutlookGroupList list)
	{
		parentKey = parentKey + "\\" + listKeyName;

		foreach (IOutlookGroup ioGroup in list)
		{
			string groupKeyName = parentKey + "\\" + ioGroup.Id.ToString("B");
			string subKey;
			RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(groupKeyName, out subKey);
			
			RegistryHelper groupKey = baseKey.OpenSubKey(subKey, true);
			if (groupKey == null)
				// Sequence broken with an earlier version.  Skip.
				continue;

			groupKey.SetEnum<OutlookManualFlags>(nameof(IOutlookGroup.ManualFlags), ioGroup.ManualFlags);
			groupKey.Close();
		}
	}


	/// <summary>
	/// Replaces a list in the registry with the specified list.
	/// </summary>
	void DeleteAllGroupsHelper(string parentKey, string listKeyName, IOutlookGroupList list)
	{
		string keyName = parentKey + "\\" + listKeyName;
		string subKey;
		RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(keyName, out subKey);
		baseKey.DeleteSubKeyTree(subKey);
		
		// Save the groups in the list to the registry.
		foreach (IOutlookGroup ioGroup in list)
			SaveGroup(keyName, ioGroup);
	}


	void ReadGroupList(string parentKey, string listKeyName, IOutlookGroupList list)
	{
		string keyName = parentKey + "\\" + listKeyName;

		list.Clear();
		
		// Read the groups from the registry and create new objects for the list.
		string subKey;
		RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(keyName, out subKey);
		RegistryHelper BaseKey = baseKey.OpenSubKey(subKey);
		if (BaseKey != null)
		{
			foreach (string subKeyName in BaseKey.GetSubKeyNames())
			{
				try
				{
					OutlookGroup ioGroup = new OutlookGroup(GetLogon());
					LoadGroup(
						keyName 
						+ "\\" 
						+ subKeyName, 
						ioGroup);

					if (ioGroup.Rules.Count > 0)
						list.Add(ioGroup);
				}
				catch
				{
					// Skip groups that fail to load.
					continue;
				}
			}

			// Close the open key.
			BaseKey.Close();
		}
	}


	void SaveGroup(string parentKey, IOutlookGroup ioGroup)
	{
		string keyName = parentKey + "\\" + ioGroup.Id.ToString("B");
		((IOutlookPersist)ioGroup).Save(keyName);
	}


	void LoadGroup(string keyName, IOutlookGroup ioGroup)
	{
		((IOutlookPersist)ioGroup).Load(keyName);
	}

	/// <summary>
	/// Registry key name of the pending group list.
	/// </summary>
	static string PendingListKeyName
	{
		get
		{
			return ResourceStrings.GetString(-2085456781);
		}
	}

	/// <summary>
	/// Registry key name of the group list.
	/// </summary>
	static string GroupListKeyName
	{
		get
		{
			return ResourceStrings.GetString(-2085456785);
		}
	}

	/// <summary>
	/// The pending groups.
	/// </summary>
	IOutlookGroupList _pendingGroups;

	/// <summary>
	/// The current group list.
	/// </summary>
	IOutlookGroupList _groups;

	/// <summary>
	/// The logon.
	/// </summary>
	IOutlookLogon _logon;
}
