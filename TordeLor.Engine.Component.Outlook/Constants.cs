using TordeLor.Common.Files;

namespace TordeLor.Engine.Component.Outlook
{
    /// <summary>
    /// Value names of a rule's registry key (OutlookRule.Save/Load).
    /// </summary>
    public static class RegName
    {
        public const string Name = "Name";
        public const string IsEnabled = "Enabled";
        public const string IsIgnoreErrors = "IgnoreErrors";
        public const string IsExpandGroups = "ExpandGroups";
        public const string IsAllowSecureChange = "AllowSecureChange";
        public const string LoggingLevel = "LoggingLevel";
        public const string Index = "Index";
        public const string Schema = "Schema";
        public const string Folders = "Folders";
        public const string Emails = "Emails";
        public const string Externals = "Externals";
        public const string Count = "Count";
        public const string Externalname = "ExternalName";
        public const string Externalvalue = "ExternalValue";
    }

    /// <summary>
    /// Names a schema gives its custom properties and externals that rules read: the property
    /// listing a rule's restrictions and placement ("ReceivedDate, ReceivedDateEnd", "hidden"...),
    /// and the externals those restrictions take their dates from.
    /// </summary>
    public static class ConstNames
    {
        public const string CustomPropertiesRuleRestrictions = "RuleRestrictions";
        public const string ExternalReceivedDate = "ReceivedDate";
        public const string ExternalReceivedDateEnd = "ReceivedDateEnd";
        public const string ExternalDefaultFilter = "DefaultFilter";
    }

    /// <summary>
    /// Keys of a schema package's metadata that rules read.
    /// </summary>
    public static class SchemaTagConst
    {
        public const string Name = StorageFile.DataName;
        public const string Description = StorageFile.DataDescription;
        public const string Version = StorageFile.DataVersion;
        public const string Input = SchemaFile.DataInput;
        public const string InputDescription = SchemaFile.DataInputDescription;
        /// <summary>
        /// The schema's custom properties.
        /// </summary>
        public const string Externals = StorageFile.DataProperties;
    }

    /// <summary>
    /// Keys of any package's metadata: the version it was saved with and the culture of its texts.
    /// </summary>
    public static class CommonMetadata
    {
        public const string SchemaVersion = StorageFile.DataVersion;
        public const string UserCulture = StorageFile.DataCulture;
    }

    /// <summary>
    /// Keys of the block data a folder is restored from (OutlookFolderObject.Restore): the folder's
    /// type and the name of the folder to open under the parent.
    /// </summary>
    internal static class Res
    {
        public const string TYPE = "Type";
        public const string PARENT = "Parent";
    }
}
