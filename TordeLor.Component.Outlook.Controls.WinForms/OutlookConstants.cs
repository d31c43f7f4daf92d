using TordeLor.Engine.Component.Outlook;

/// <summary>
/// Texts the add-in's screens share: the address that stands for the whole address book (as the
/// converters write it), the separators of descriptions and folder paths.
/// </summary>
internal static class OutlookConstants
{
	public const string AllAddressBookAddress = "*";

	public const string EmailsSeparator = "; ";

	public const string FolderSeparator = "\\";
}

/// <summary>
/// An Internet (SMTP) address as MAPI types it.
/// </summary>
internal static class OutlookSmtpAddress
{
	public const string AddressType = "SMTP";
}

/// <summary>
/// How a group's registry key is named below the settings key: a backslash, then its id in braces.
/// </summary>
internal static class OutlookPath
{
	public const string Separator = "\\";

	public const string GuidFormat = "B";
}

/// <summary>
/// The keys of the rule dialog's selections in the properties of the folder and address pages
/// (SelectProfileFoldersCtrl, SelectProfileAddressesCtrl).
/// </summary>
internal static class OutlookMenu
{
	public static readonly string RuleDialogFoldersProperty = ResourceStrings.GetString(-2085462440);

	public static readonly string RuleDialogEmailsProperty = ResourceStrings.GetString(-2085464685);
}

/// <summary>
/// The key of the profile in the properties of the profile pages (OutlookProfileCtrl).
/// </summary>
internal static class OutlookManager
{
	public const string CurrentProfileProperty = OutlookExecutor.PropertyProfileName;
}
