namespace TordeLor.Component.Outlook.Properties
{
	/// <summary>
	/// Value names of the execution settings' registry key.
	/// </summary>
	internal static class Tag
	{
		public const string LogFolder = "LogFolder";
		public const string LogSize = "LogSize";
		public const string LogMode = "LogMode";
		public const string LastGroupId = "LastGroupId";
		public const string LastUtilityId = "LastUtilityId";
		public const string SchemaFolders = "SchemaFolders";
		public const string LibraryFolders = "LibraryFolders";
	}
}
