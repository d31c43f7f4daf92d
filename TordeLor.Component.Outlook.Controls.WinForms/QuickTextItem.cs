using System;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

sealed class QuickTextItem : IOutlookPersist, IOutlookQuickTextItem
{
	/// <summary>
	/// Implement IOutlookPersist.
	/// </summary>
	public Guid Id
	{
		get { return id; }
		set { id = value; }
	}

	/// <summary>
	/// Implement IOutlookPersist.
	/// </summary>
	public String Name
	{
		get { return name; }
		set { name = value; }
	}


	/// <summary>
	/// Implement IOutlookQuickTextItem.
	/// </summary>
	public String Text
	{
		get { return text; }
		set { text = value; }
	}

	/// <summary>
	/// Implement IOutlookQuickTextItem.
	/// </summary>
	public int HotKey
	{
		get { return hotKey; }
		set { hotKey = value; }
	}

	/// <summary>
	/// Implement IOutlookQuickTextItem.
	/// </summary>
	public int HotKeyModifier
	{
		get { return hotKeyModifier; }
		set { hotKeyModifier = value; }
	}

	/// <summary>
	/// Implement IOutlookQuickTextItem.
	/// </summary>
	public bool IsFavorite
	{
		get { return isFavorite; }
		set { isFavorite = value; }
	}

	/// <summary>
	/// Implement IOutlookPersist.
	/// </summary>
	public void Save(String key)
	{
		string subKey;
		RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(key, out subKey);
		
		baseKey.DeleteSubKeyTree(subKey);
		
		RegistryHelper BaseKey = baseKey.CreateSubKey(subKey);
		if (BaseKey != null)
		{
			BaseKey.SetGuid(string.Empty, Id);
			BaseKey.SetString(nameof(Name), Name);
			BaseKey.SetString(nameof(Text), Text);
			BaseKey.SetBool(nameof(IsFavorite), IsFavorite);
			BaseKey.SetInt(nameof(HotKey), HotKey);
			BaseKey.SetInt(nameof(HotKeyModifier), HotKeyModifier);
			BaseKey.Close();
		}
		else
		{
			throw new Exception(ResourceStrings.GetString(-2085457349));
		}
	}

	/// <summary>
	/// Implement IOutlookPersist.
	/// </summary>
	public void Load(String key)
	{
		RegistryHelper baseKey = RegistryHelper.OpenReadKey(key);
		
		// If we succeeded in opening the key, we need to start loading the contents
		if (baseKey != null)
		{
			Id = baseKey.GetGuid(string.Empty);
			Name = baseKey.GetString(nameof(Name));
			Text = baseKey.GetString(nameof(Text));
			IsFavorite = baseKey.GetBool(nameof(IsFavorite));
			HotKey = baseKey.GetInt(nameof(HotKey));
			HotKeyModifier = baseKey.GetInt(nameof(HotKeyModifier));
		
			baseKey.Close();
		}
	}

	/// <summary>
	/// Implement IOutlookQuickTextItem.
	/// </summary>
	public IOutlookQuickTextItem Clone()
	{
		QuickTextItem item = new QuickTextItem();
		item.Id = Id;
		item.Name = Name;
		item.Text = Text;
		item.IsFavorite = IsFavorite;
		item.HotKey = HotKey;
		item.HotKeyModifier = HotKeyModifier;
		return item;
	}

	/// <summary>
	/// Quick text items have no logon.
	/// </summary>
	public IOutlookLogon Logon
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Id.
	/// </summary>
	Guid id;

	/// <summary>
	/// Display name of the quick text item.
	/// </summary>
	String name;


	/// <summary>
	/// Quick text.
	/// </summary>
	String text;

	/// <summary>
	/// Key to signal quick text insert.
	/// </summary>
	int hotKey;

	/// <summary>
	/// Modifier keys for signalling quick text insert (alt, ctrl, shift).
	/// </summary>
	int hotKeyModifier;

	/// <summary>
	/// Favorite indicator
	/// </summary>
	bool isFavorite;
}
