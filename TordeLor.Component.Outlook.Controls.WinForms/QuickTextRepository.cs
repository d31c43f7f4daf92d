using System;
using System.Collections.Generic;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

/// <summary>
/// The add-in's quick texts, kept in the registry under the settings root: one key per item,
/// named by its id, below the QuickTexts key.
/// </summary>
internal sealed class QuickTextRepository
{
	private const string KeyName = "QuickTexts";

	private List<IOutlookQuickTextItem> items = new List<IOutlookQuickTextItem>();

	private int left;

	private int top;

	/// <summary>
	/// Where the execution dialog was last closed.
	/// </summary>
	public void SetLeftCoordinate(int value)
	{
		this.left = value;
	}

	public void SetTopCoordinate(int value)
	{
		this.top = value;
	}

	public List<IOutlookQuickTextItem> GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// Takes the given items as the quick texts and saves them.
	/// </summary>
	public void SetItems(List<IOutlookQuickTextItem> value, string root)
	{
		this.items = new List<IOutlookQuickTextItem>(value);
		Save(root);
	}

	public void Load(string root)
	{
		this.items.Clear();

		RegistryHelper key = RegistryHelper.OpenReadKey(root + "\\" + KeyName);
		if (key == null)
			return;

		foreach (string name in key.GetSubKeyNames())
		{
			QuickTextItem item = new QuickTextItem();
			item.Load(root + "\\" + KeyName + "\\" + name);
			this.items.Add(item);
		}
		key.Close();
	}

	public void Save(string root)
	{
		string subKey;
		RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(root + "\\" + KeyName, out subKey);
		baseKey.DeleteSubKeyTree(subKey);
		baseKey.CreateSubKey(subKey).Close();

		foreach (IOutlookQuickTextItem item in this.items)
			item.Save(root + "\\" + KeyName + "\\" + item.Id.ToString("B"));
	}

	/// <summary>
	/// Writes the quick texts when none were saved yet, so that the key exists from the first start.
	/// </summary>
	public void SaveDefaults(string root)
	{
		RegistryHelper key = RegistryHelper.OpenReadKey(root + "\\" + KeyName);
		if (key != null)
			key.Close();
		else
			Save(root);
	}
}
