namespace TordeLor.Common
{
	/// <summary>
	/// The names of the executor's command line parameters, given as Name=value (a flag by its name alone).
	/// </summary>
	public static class CliTag
	{
		public const string SchemaFilePath = "SchemaFilePath";
		public const string Schema = "Schema";
		public const string UtilityId = "UtilityId";
		public const string Object = "Object";
		public const string ObjectId = "ObjectId";
		public const string Log = "Log";
	}
}
